/*
 * Raises the forge level of equipment in the hero's bag in exchange for money. open takes the hero
 * from the current stage's main object and hides the default window. update then lists every
 * equipment slot in the bag, marks worn ones, and shows the money, name, +level and next cost for
 * the highlighted slot. Confirm calls forge, and work redraws after every confirm whether it
 * succeeded or not. Closing returns to the blacksmith talk menu when the window was opened from
 * it.
 */
using System.Collections.Generic;
using TMPro;
using Talribex.GUI;
using Talribex.Item;
using Talribex.SideScroller;

namespace Night
{
    // 強化: 選背包裡的裝備, 付 FormulaTable 的強化費用升一級 (最多 ItemNight.MAX_FORGE_LEVEL)
    public class ForgeWnd : PrefabWnd
    {
        const int W_COUNT = 5;
        const int H_COUNT = 5;

        Hero hero;
        NPC npc;
        TalkMenuWnd.MODE talkMode;
        ItemListUI itemListUI;
        SliderH slider;
        List<ItemSlot> vSlot = new List<ItemSlot>();
        List<ItemSlot> vAll = new List<ItemSlot>();
        TextMeshPro tmMoney;
        TextMeshPro tmName;
        TextMeshPro tmLevel;
        TextMeshPro tmCost;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Forge", "UI/UI_FULL/UI_FORGE", 6, 0, 4, 8);
            itemListUI = new ItemListUI(goUI, "ITEM_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, H_COUNT, true);
            slider = new SliderH(SubUI.FindChild(goUI, "Slider_HERO"));
            tmMoney = SubUI.FindChild(goUI, "HERO_MONEY").GetComponent<TextMeshPro>();
            tmName = SubUI.FindChild(goUI, "ITEM_NAME").GetComponent<TextMeshPro>();
            tmLevel = SubUI.FindChild(goUI, "LEVEL").GetComponent<TextMeshPro>();
            tmCost = SubUI.FindChild(goUI, "COST").GetComponent<TextMeshPro>();
            show(false);
        }

        public void open(TalkMenuWnd.MODE _talkMode, NPC _npc)
        {
            talkMode = _talkMode;
            npc = _npc;
            hero = (Hero)Game.theOne.curStage.getMainObj();
            show(true);
            GameUI.theOne.showDefaultWnd(false);
            itemListUI.setView(0, 0, 0);
            update();
        }

        static int GetLevel(ItemSlot slot)
        {
            // The cast requires the slot's itemExt to be an ItemExt.
            return ((ItemExt)slot.itemExt).level;
        }

        // 下一級的費用; 已滿級傳回 -1
        static int GetCost(ItemSlot slot)
        {
            // For example, level 2 gives next 3, and the cost is read from vWeaponUpgradeCost[3].
            // The table is indexed up to MAX_FORGE_LEVEL.
            int next = GetLevel(slot) + 1;
            if (next > ItemNight.MAX_FORGE_LEVEL)
                return -1;
            return FormulaTable.theOne.vWeaponUpgradeCost[next];
        }

        void update()
        {
            hero.itemBag.getItemAll(vAll);
            vSlot.Clear();
            ItemBag.filterEquipment(vAll, vSlot);
            itemListUI.set(vSlot, null);
            itemListUI.update(true);
            itemListUI.showEquipMark(hero.equipments);
            slider.update(itemListUI.getScrollYRate());
            tmMoney.text = hero.unitAttr.money.ToString();
            ItemSlot slot = itemListUI.getCurSlot();
            tmName.text = slot != null ? ItemInfoUI.TransItemName(slot.baseItem) : "";
            tmLevel.text = slot != null ? "+" + GetLevel(slot) : "";
            int cost = slot != null ? GetCost(slot) : -1;
            // A cost of -1, meaning max level or no selection, shows an empty cost.
            tmCost.text = cost >= 0 ? cost.ToString() : "";
        }

        bool forge(ItemSlot slot)
        {
            int cost = GetCost(slot);
            // On failure, money and level stay unchanged. Money equal to the cost is enough: 500
            // money against a cost of 500 leaves 0.
            if (cost < 0 || hero.unitAttr.money < cost)
                return false;
            hero.unitAttr.money -= cost;
            ((ItemExt)slot.itemExt).addLevel();
            // The new level can change the hero's stats, so max HP/SP/MP are rebuilt.
            hero.buildMaxHP_SP_MP();
            return true;
        }

        void doClose()
        {
            show(false);
            // talkMode, saved in open, decides where control goes on close.
            if (talkMode == TalkMenuWnd.MODE.BLACK_SMITH)
                GameUI.theOne.openTalkMenuBlackSmith(hero, npc, false);
            else
                GameUI.theOne.showDefaultWnd(true);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || hero == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            if (keyMan.isPressConfirm())
            {
                ItemSlot slot = itemListUI.getCurSlot();
                // An empty cell plays ERROR without calling forge.
                bool bOk = slot != null && forge(slot);
                GameUI.PlaySound(bOk ? GameUI.SOUND.CONFIRM : GameUI.SOUND.ERROR);
                update();
                return;
            }
            // Only a selection change or an edge trigger from the grid causes a redraw.
            if (itemListUI.work(keyMan))
                update();
        }
    }
}
