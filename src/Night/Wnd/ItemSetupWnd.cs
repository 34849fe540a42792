/*
 * Assigns consumables and spells from the hero's bag to the quick bar. In ITEM mode the grid of
 * candidates takes input: confirm moves to QUICK mode and special attack removes the item from the
 * bar. In QUICK mode left and right pick one of the quick-bar cells, confirm places the item
 * there, and either confirm or cancel returns to ITEM mode. Every handled key ends in update,
 * which re-reads both lists from the bag.
 */
using System.Collections.Generic;
using TMPro;
using Talribex.GUI;
using Talribex.Item;
using Talribex.SideScroller;

namespace Night
{
    // 快捷物品設定: 從消耗品與法術裡選一個, 再左右選八個快捷欄之一放進去; 特攻鍵把物品移出快捷欄
    public class ItemSetupWnd : PrefabWnd
    {
        enum MODE
        {
            ITEM,
            QUICK,
        };

        const int W_COUNT = 5;
        const int H_COUNT = 5;
        /// <summary>
        /// Only these two item sub-types are offered for the quick bar.
        /// </summary>
        static readonly ItemNight.SUB[] vSetupSub = { ItemNight.SUB.COMSUME, ItemNight.SUB.SPELL };

        Hero hero;
        MODE mode;
        ItemListUI itemListUI;
        ItemListUI quickListUI;
        List<ItemSlot> vItem = new List<ItemSlot>();
        List<ItemSlot> vQuick = new List<ItemSlot>();
        int curQuick;
        TextMeshPro tmName;
        TextMeshPro tmInfo;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "ItemSetup", "UI/UI_FULL/UI_ITEM_SETUP", 6, 0, 4, 8);
            itemListUI = new ItemListUI(goUI, "ITEM_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, H_COUNT, true);
            // The quick bar is drawn as a single row with one cell per quick item.
            quickListUI = new ItemListUI(goUI, "QUICK_LIST", "BASE_ICON", 1.61f, 0, ItemBag.MAX_QUICK_ITEM_COUNT, 1, true);
            tmName = SubUI.FindChild(goUI, "ITEM_NAME").GetComponent<TextMeshPro>();
            tmInfo = SubUI.FindChild(goUI, "ITEM_INFO").GetComponent<TextMeshPro>();
            show(false);
        }

        public void open(Hero _hero)
        {
            hero = _hero;
            mode = MODE.ITEM;
            show(true);
            itemListUI.setView(0, 0, 0);
            update();
        }

        void update()
        {
            hero.itemBag.getItemSub(vItem, vSetupSub);
            itemListUI.set(vItem, null);
            itemListUI.update(mode == MODE.ITEM);
            vQuick.Clear();
            for (int i = 0; i < ItemBag.MAX_QUICK_ITEM_COUNT; i++)
                vQuick.Add(hero.itemBag.getQuickItem(i));
            quickListUI.set(vQuick, null);
            // The quick bar highlight follows curQuick, since quickListUI.work is never called.
            quickListUI.setCurSelect(curQuick);
            quickListUI.update(mode == MODE.QUICK);
            // Even in QUICK mode the name and info describe the item being placed, because the
            // item grid keeps its selection.
            ItemSlot slot = itemListUI.getCurSlot();
            tmName.text = slot != null ? ItemInfoUI.TransItemName(slot.baseItem) : "";
            tmInfo.text = slot != null ? ItemInfoUI.TransItemInfo(slot.baseItem) : "";
        }

        // 同一個物品只放一格
        void setQuick(ItemSlot slot, int quickID)
        {
            // Clearing first keeps an item ID in at most one cell; for example, an item in cell 2
            // placed into cell 5 leaves cell 2 empty.
            hero.itemBag.clearQuickItem(slot.baseItem.ID);
            hero.itemBag.setQuickItem(quickID, slot.baseItem.ID);
            hero.itemBag.bUpdateUI = true;
        }

        void doClose()
        {
            show(false);
            // Always returns to the side menu when closing.
            GameUI.theOne.openSideMenuWnd();
            GameUI.theOne.showDefaultWnd(true);
        }

        void workItem(KeyMan keyMan)
        {
            ItemSlot slot = itemListUI.getCurSlot();
            if (keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            if (keyMan.isPressConfirm() && slot != null)
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                mode = MODE.QUICK;
                int offset = hero.itemBag.getQuickItemOffset(slot.baseItem.ID);
                // QUICK mode starts on the cell the item already occupies, or on cell 0 if it has
                // none.
                curQuick = offset >= 0 ? offset : 0;
            }
            else if (keyMan.isPress(KeyMan.CMD.SPECIAL_ATTACK) && slot != null && hero.itemBag.hasQuickItem(slot.baseItem.ID))
            {
                GameUI.PlaySound(GameUI.SOUND.DEL_QUICK_ITEM);
                hero.itemBag.clearQuickItem(slot.baseItem.ID);
                hero.itemBag.bUpdateUI = true;
            }
            else if (!itemListUI.work(keyMan))
            {
                return;
            }
            update();
        }

        void workQuick(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.SET_QUICK_ITEM);
                // The item grid takes no input in QUICK mode, so this is the item that was
                // confirmed in workItem.
                setQuick(itemListUI.getCurSlot(), curQuick);
            }
            else
            {
                // The cursor moves within the bar without wrapping; at either end the key is
                // ignored.
                if (keyMan.isBufferMenuLeft() && curQuick > 0)
                    curQuick--;
                else if (keyMan.isBufferMenuRight() && curQuick < ItemBag.MAX_QUICK_ITEM_COUNT - 1)
                    curQuick++;
                else
                    return;
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                update();
                return;
            }
            // Reached by both cancel and confirm, returning to the item grid.
            mode = MODE.ITEM;
            update();
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || hero == null || bInWaitKeyNotePress)
                return;
            if (mode == MODE.ITEM)
                workItem(keyMan);
            else
                workQuick(keyMan);
        }
    }
}
