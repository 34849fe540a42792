/*
 * Enchanting window driven by a three-step mode. ITEM picks equipment from the bag, GEM picks a
 * gem, and ENCHANT toggles between enchant A and B while previewing the resulting prefix name.
 * Confirming in ENCHANT applies the gem's element and the chosen enchant to the equipment slot,
 * takes one gem from the bag and rebuilds the hero's max HP, SP and MP. update refreshes both
 * lists and texts from the bag after each change. Closing returns to the blacksmith talk menu or
 * the default windows.
 */
using System.Collections.Generic;
using TMPro;
using Talribex.GUI;
using Talribex.Item;
using Talribex.SideScroller;

namespace Night
{
    // 鑲嵌: 選裝備, 選寶石, 左右選寶石的兩種附魔之一; 確定後裝備得到寶石的屬性, 寶石用掉一個
    public class EnchantWnd : PrefabWnd
    {
        enum MODE
        {
            ITEM,
            GEM,
            ENCHANT,
        };

        /// <summary>
        /// The equipment list is 5 by 4 slots; the gem list uses the same width with one row.
        /// </summary>
        const int W_COUNT = 5;
        const int H_COUNT = 4;

        Hero hero;
        NPC npc;
        /// <summary>
        /// Remembers which talk menu opened the window, so doClose can return to it.
        /// </summary>
        TalkMenuWnd.MODE talkMode;
        MODE mode;
        ItemListUI itemListUI;
        ItemListUI gemListUI;
        /// <summary>
        /// vAll is scratch space: it receives every bag item, and filterEquipment copies the
        /// equipment into vItem.
        /// </summary>
        List<ItemSlot> vAll = new List<ItemSlot>();
        List<ItemSlot> vItem = new List<ItemSlot>();
        List<ItemSlot> vGem = new List<ItemSlot>();
        /// <summary>
        /// Chosen in ENCHANT mode and reset to A each time a gem is confirmed.
        /// </summary>
        ItemExt.ENCHANT curEnchant;
        TextMeshPro tmName;
        TextMeshPro tmEnchant;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Enchant", "UI/UI_FULL/UI_ENCHANT", 6, 0, 4, 8);
            itemListUI = new ItemListUI(goUI, "ITEM_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, H_COUNT, true);
            gemListUI = new ItemListUI(goUI, "GEM_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, 1, true);
            tmName = SubUI.FindChild(goUI, "ITEM_NAME").GetComponent<TextMeshPro>();
            tmEnchant = SubUI.FindChild(goUI, "ENCHANT").GetComponent<TextMeshPro>();
            show(false);
        }

        public void open(TalkMenuWnd.MODE _talkMode, NPC _npc)
        {
            talkMode = _talkMode;
            npc = _npc;
            hero = (Hero)Game.theOne.curStage.getMainObj();
            mode = MODE.ITEM;
            show(true);
            GameUI.theOne.showDefaultWnd(false);
            // Both lists go back to their first position on every open.
            itemListUI.setView(0, 0, 0);
            gemListUI.setView(0, 0, 0);
            update();
        }

        void update()
        {
            // Lists are rebuilt from the bag on every update, so a gem whose last copy was used
            // disappears from the gem list.
            hero.itemBag.getItemAll(vAll);
            vItem.Clear();
            ItemBag.filterEquipment(vAll, vItem);
            hero.itemBag.getItemGem(vGem);
            itemListUI.set(vItem, null);
            itemListUI.update(mode == MODE.ITEM);
            itemListUI.showEquipMark(hero.equipments);
            gemListUI.set(vGem, null);
            gemListUI.update(mode == MODE.GEM);

            ItemSlot slot = itemListUI.getCurSlot();
            // With no equipment selected the name is blank.
            tmName.text = slot != null ? slot.getPreName() + ItemInfoUI.TransItemName(slot.baseItem) : "";
            tmEnchant.text = mode == MODE.ENCHANT ? previewName() : "";
        }

        // 選中的附魔加在這件裝備上的名字
        string previewName()
        {
            // Builds a throwaway ItemSlot from the same base ID and enchants that, so the real
            // item is untouched. It is reached only after workItem has checked that an item is
            // selected and that there is at least one gem.
            ItemSlot slot = itemListUI.getCurSlot();
            ItemSlot preview = new ItemSlot();
            preview.createID(slot.baseItem.ID);
            preview.applyEnchant(gemListUI.getCurSlot().getGemElement(), curEnchant);
            return preview.getPreName();
        }

        void enchant()
        {
            ItemSlot slot = itemListUI.getCurSlot();
            ItemSlot gem = gemListUI.getCurSlot();
            slot.applyEnchant(gem.getGemElement(), curEnchant);
            int offset = 0;
            // When the gem's bag slot is removed entirely, the equipment is told the removed
            // slot's offset.
            if (hero.itemBag.decItemForHero(gem.baseItem.ID, ref offset) == ItemBag.DEL_RESULT.SUCCESS_REMOVE_SLOT)
                hero.equipments.onItemSlotForward(offset);
            // The enchant changes the item's attributes, so max stats are rebuilt and the bag is
            // flagged for a UI refresh.
            hero.buildMaxHP_SP_MP();
            hero.itemBag.bUpdateUI = true;
        }

        void doClose()
        {
            show(false);
            if (talkMode == TalkMenuWnd.MODE.BLACK_SMITH)
                GameUI.theOne.openTalkMenuBlackSmith(hero, npc, false);
            else
                GameUI.theOne.showDefaultWnd(true);
        }

        void workItem(KeyMan keyMan)
        {
            if (keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                // Closing is deferred through beginWaitKeyNotPress until keys are released, and
                // the hero's noJumpClock is restarted at the same time.
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            if (keyMan.isPressConfirm())
            {
                // Entering GEM needs a selected equipment and at least one gem; otherwise an error
                // sound plays and the mode stays ITEM.
                if (itemListUI.getCurSlot() == null || vGem.Count == 0)
                {
                    GameUI.PlaySound(GameUI.SOUND.ERROR);
                    return;
                }
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                mode = MODE.GEM;
                update();
                return;
            }
            // update runs only when itemListUI.work returns true.
            if (itemListUI.work(keyMan))
                update();
        }

        void workGem(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                mode = MODE.ITEM;
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                // Each gem confirm starts on enchant A.
                curEnchant = ItemExt.ENCHANT.A;
                mode = MODE.ENCHANT;
            }
            else if (!gemListUI.work(keyMan))
            {
                // No key was handled, so update is skipped this frame.
                return;
            }
            update();
        }

        void workEnchant(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                mode = MODE.GEM;
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                enchant();
                // After enchanting, the mode returns to ITEM instead of closing, so several items
                // can be enchanted in one visit.
                mode = MODE.ITEM;
            }
            else if (keyMan.isBufferMenuLeft() || keyMan.isBufferMenuRight())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                // Left and right both toggle between A and B, and both play the left-move sound.
                curEnchant = curEnchant == ItemExt.ENCHANT.A ? ItemExt.ENCHANT.B : ItemExt.ENCHANT.A;
            }
            else
            {
                return;
            }
            update();
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            // Input is ignored while waiting for keys to be released, or before open has set hero.
            if (keyMan == null || hero == null || bInWaitKeyNotePress)
                return;
            if (mode == MODE.ITEM)
                workItem(keyMan);
            else if (mode == MODE.GEM)
                workGem(keyMan);
            else
                workEnchant(keyMan);
        }
    }
}
