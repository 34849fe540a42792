/*
 * HUD element for the hero's current weapon icon and total arrow count. `updateIcon` and
 * `updateArrow` read from the stage's main object when it is a Hero and do nothing otherwise.
 * `work` only runs the icon fade, and the current alpha is kept in a public field.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.GUI;
using Talribex.Item;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 主武器: 目前武器的圖示, 與背包裡的箭數
    public class MainWeaponWnd : PrefabWnd
    {
        const float FADE_TIME = 0.3f;

        /// <summary>
        /// -1 means no weapon; updateIcon hides the icon for any negative ID.
        /// </summary>
        public int curWeaponID = -1;
        public int arrowCount;
        public float alpha = 1;

        Stage stage;
        SpriteRenderer srIcon;
        TMPro.TextMeshPro tmArrow;
        List<ItemSlot> vArrow = new List<ItemSlot>();
        Clock fadeClock = new Clock(FADE_TIME);
        bool bFadeOut;

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "MainWeapon", "UI/UI_FULL/UI_MAIN_WEAPON", 0, 0, 4, 8);
            srIcon = SubUI.FindChild(goUI, "ICON").GetComponent<SpriteRenderer>();
            tmArrow = SubUI.FindChild(goUI, "ARROW_COUNT").GetComponent<TMPro.TextMeshPro>();
            // Starts finished so that no fade runs until beginFadeIn or beginFadeOut restarts it.
            fadeClock.setEnd();
            bBlockInput = false;
            show(false);
        }

        public void updateIcon()
        {
            Hero hero = stage.getMainObj() as Hero;
            if (hero == null)
                return;
            curWeaponID = hero.getCurWeaponItemID();
            srIcon.gameObject.SetActive(curWeaponID >= 0);
            if (curWeaponID >= 0)
                srIcon.sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.ITEMICON, ItemSlot.GetIconPathNameB(curWeaponID));
        }

        public void updateArrow()
        {
            Hero hero = stage.getMainObj() as Hero;
            if (hero == null)
                return;
            // Collects the bag's arrow-subtype slots into the reused vArrow list, then sums their
            // stacks; for example, slots of 20 and 5 give 25.
            hero.itemBag.getItemSub(vArrow, ItemNight.SUB.ARROW);
            arrowCount = 0;
            foreach (ItemSlot slot in vArrow)
                arrowCount += slot.curStack;
            // The counter is hidden when there is no arrow slot, though its text is still set.
            tmArrow.gameObject.SetActive(vArrow.Count > 0);
            tmArrow.text = arrowCount.ToString();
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

        public override void work(WndInfo info)
        {
            base.work(info);
            if (!fadeClock.bEnd)
            {
                fadeClock.work(info.timePass);
                // Fading out uses rateR and fading in uses rate. Only the icon's alpha changes;
                // the arrow text keeps its color.
                alpha = bFadeOut ? fadeClock.rateR : fadeClock.rate;
                srIcon.color = new Color(1, 1, 1, alpha);
            }
        }
    }
}
