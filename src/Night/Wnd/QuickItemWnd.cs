/*
 * HUD for the hero's quick items. In FOLD mode it shows the current item and its count. `work`
 * uses that item on USE_ITEM once both lockout clocks have ended, and holdClock tells a tap of
 * SWITCH_ITEM from a hold. A release before 0.4 s steps to the next item, and holding past 0.4 s
 * switches to UNFOLD. UNFOLD shows every quick slot, left and right move the selection, and
 * releasing the switch key folds back. The bag's bUpdateUI flag triggers a full redraw.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;
using Talribex.Item;
using Talribex.SideScroller;

namespace Night
{
    // 快捷物品: 目前的物品與數量; 按切換換下一個, 按住時展開全部, 左右選; 按使用鍵用目前的物品
    public class QuickItemWnd : PrefabWnd
    {
        public enum MODE
        {
            FOLD,
            UNFOLD,
        }

        // 收起時的樣子: 目前的物品
        public class FoldWnd
        {
            public Clock waitUseItemClock = new Clock(0.3f);   // 關掉對話後, 一小段時間不能用物品
            public GameObject goGroup;
            public SpriteRenderer srIcon;
            public TMPro.TextMeshPro tmCount;

            public FoldWnd(GameObject goUI)
            {
                goGroup = SubUI.FindChild(goUI, "FOLD");
                srIcon = SubUI.FindChild(goGroup, "ICON").GetComponent<SpriteRenderer>();
                tmCount = SubUI.FindChild(goGroup, "COUNT").GetComponent<TMPro.TextMeshPro>();
                waitUseItemClock.setEnd();
            }
        }

        const float UNFOLD_HOLD_TIME = 0.4f;
        const float FADE_TIME = 0.3f;

        public MODE mode = MODE.FOLD;
        public FoldWnd foldWnd;
        /// <summary>
        /// Finished at init, and restarted when the movie text window closes. Together with
        /// waitUseItemClock it gates bCanUseItem.
        /// </summary>
        public Clock noUseItemClock = new Clock(0.2f);
        public bool bCanUseItem { get { return noUseItemClock.bEnd && foldWnd.waitUseItemClock.bEnd; } }

        Stage stage;
        GameObject goUnfold;
        /// <summary>
        /// One icon per quick slot, found as children ICON_0 upward under UNFOLD.
        /// </summary>
        SpriteRenderer[] vsrUnfoldIcon = new SpriteRenderer[ItemBag.MAX_QUICK_ITEM_COUNT];
        Clock holdClock = new Clock(UNFOLD_HOLD_TIME);
        Clock fadeClock = new Clock(FADE_TIME);
        bool bFadeOut;
        public float alpha = 1;

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "QuickItem", "UI/UI_FULL/UI_QUICK_ITEM", 0, 0, 4, 8);
            foldWnd = new FoldWnd(goUI);
            goUnfold = SubUI.FindChild(goUI, "UNFOLD");
            for (int i = 0; i < vsrUnfoldIcon.Length; i++)
                vsrUnfoldIcon[i] = SubUI.FindChild(goUnfold, "ICON_" + i).GetComponent<SpriteRenderer>();
            noUseItemClock.setEnd();
            fadeClock.setEnd();
            goUnfold.SetActive(false);
            bBlockInput = false;
            show(false);
        }

        Hero getHero()
        {
            return stage.getMainObj() as Hero;
        }

        // 目前的物品
        public void _update()
        {
            Hero hero = getHero();
            if (hero == null)
                return;
            ItemSlot slot = hero.itemBag.getCurQuickItem(0);
            // A missing or empty slot hides the icon and blanks the count.
            bool bItem = slot != null && !slot.bEmpty;
            foldWnd.srIcon.gameObject.SetActive(bItem);
            foldWnd.tmCount.text = bItem ? slot.curStack.ToString() : "";
            if (bItem)
                foldWnd.srIcon.sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.ITEMICON, slot.getIconPathName());
        }

        // 收起與展開的都更新
        public void updateBoth()
        {
            _update();
            Hero hero = getHero();
            if (hero == null)
                return;
            // The unfold icons are filled from getCurQuickItem(0) through the last index, and
            // empty slots are hidden.
            for (int i = 0; i < vsrUnfoldIcon.Length; i++)
            {
                ItemSlot slot = hero.itemBag.getCurQuickItem(i);
                bool bItem = slot != null && !slot.bEmpty;
                vsrUnfoldIcon[i].gameObject.SetActive(bItem);
                if (bItem)
                    vsrUnfoldIcon[i].sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.ITEMICON, slot.getIconPathName());
            }
        }

        public void beginFadeOut()
        {
            bFadeOut = true;
            fadeClock.restart();
        }

        public void beginFadeIn()
        {
            bFadeOut = false;
            fadeClock.restart();
        }

        void setMode(MODE _mode)
        {
            mode = _mode;
            goUnfold.SetActive(mode == MODE.UNFOLD);
            if (mode == MODE.UNFOLD)
                updateBoth();
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            noUseItemClock.work(info.timePass);
            foldWnd.waitUseItemClock.work(info.timePass);
            // Only the folded icon fades; once the clock ends, alpha keeps its last value.
            if (!fadeClock.bEnd)
            {
                fadeClock.work(info.timePass);
                alpha = bFadeOut ? fadeClock.rateR : fadeClock.rate;
                foldWnd.srIcon.color = new Color(1, 1, 1, alpha);
            }
            Hero hero = getHero();
            KeyMan keyMan = info.keyMan as KeyMan;
            // No input is handled while the game UI blocks input, but the clocks and the fade
            // above still advance.
            if (hero == null || keyMan == null || GameUI.theOne.isBlockInput())
                return;
            // Items are used only while folded and after both lockout clocks have ended.
            if (mode == MODE.FOLD && bCanUseItem && keyMan.isPress(KeyMan.CMD.USE_ITEM))
                hero.beginUseItem(hero.itemBag.getCurQuickItem());
            if (hero.itemBag.bUpdateUI)
            {
                hero.itemBag.bUpdateUI = false;
                updateBoth();
            }
            if (mode == MODE.FOLD)
            {
                // The press frame restarts the hold timer, and each held frame advances it. For
                // example, holding 0.3 s and then releasing counts as a tap and steps to the next
                // item.
                if (keyMan.isPress(KeyMan.CMD.SWITCH_ITEM))
                    holdClock.restart();
                else if (keyMan.isDown(KeyMan.CMD.SWITCH_ITEM))
                {
                    holdClock.work(info.timePass);
                    if (holdClock.bEnd)
                        setMode(MODE.UNFOLD);
                }
                else if (keyMan.isRelease(KeyMan.CMD.SWITCH_ITEM))
                {
                    // holdClock is left finished after every release, so a release without a
                    // tracked press does not step.
                    if (!holdClock.bEnd)
                    {
                        hero.itemBag.nextQuickItem();
                        GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                        _update();
                    }
                    holdClock.setEnd();
                }
            }
            else
            {
                // Releasing the switch key folds back; ending holdClock keeps the next folded
                // release from being taken as a tap.
                if (!keyMan.isDown(KeyMan.CMD.SWITCH_ITEM))
                {
                    holdClock.setEnd();
                    setMode(MODE.FOLD);
                }
                else if (keyMan.isBufferMenuLeft())
                {
                    // Left and right step the quick selection and redraw both the folded and the
                    // unfolded views.
                    hero.itemBag.preQuickItem();
                    GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                    updateBoth();
                }
                else if (keyMan.isBufferMenuRight())
                {
                    hero.itemBag.nextQuickItem();
                    GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                    updateBoth();
                }
            }
        }
    }
}
