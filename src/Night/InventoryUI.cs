/*
 * Draws an inventory page with a 4×5 item grid filtered by category, a detail area for the
 * selected item and a row of four quick-item slots. The constructor lays out all the slot widgets
 * from the spacing between three template children. open resets the mode and category and takes
 * the hero from the current stage. updateCategory refills vItem from the hero's bag for the active
 * category and then calls updateSelect, which redraws the grid and the detail texts. work routes
 * KeyMan input by mode: SELECT moves the cursor and switches category, and SET_KEY moves a hot-key
 * cursor across the quick slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Item;

namespace Night
{
    public class InventoryUI : SubUI
    {
        /// <summary>
        /// Position in this enum selects both the highlighted tab in vCategorySR and the
        /// ItemNight.SUB entry in updateCategory's table. COUNT sizes the tab array and is the wrap
        /// bound.
        /// </summary>
        enum CATEGORY
        {
            CONSUME,
            POTION,
            _A,
            _B,
            _C,
            QUEST,
            COUNT
        }

        TextMesh tmName;
        TextMesh tmInfo;
        TextMesh tmCount;
        Color colorGray = new Color(143f / 255, 143f / 255, 143f / 255);
        Color colorWhite = new Color(255f / 255, 255f / 255, 255f / 255);
        SpriteRenderer[] vCategorySR = new SpriteRenderer[(int)CATEGORY.COUNT];
        CATEGORY curCategory;

        /// <summary>
        /// Items of the current category, filled by hero.itemBag.getItemSub. The grid shows entries
        /// 0 to 19 by index.
        /// </summary>
        List<Talribex.Item.ItemSlot> vItem = new List<Talribex.Item.ItemSlot>();
        const int W_COUNT = 4;
        const int H_COUNT = 5;

        ItemSlotUI[] vItemSlotUI = new ItemSlotUI[W_COUNT * H_COUNT];

        ItemSlotUI[] vQuickItemSlotUI = new ItemSlotUI[W_COUNT];

        /// <summary>
        /// Grid index of the selected item. Its column is curItemOffset % W_COUNT and its row is
        /// curItemOffset / W_COUNT.
        /// </summary>
        int curItemOffset = 0;


        enum MODE
        {
            SELECT,
            SET_KEY,
        }
        MODE mode = MODE.SELECT;

        /// <summary>
        /// Selected quick slot in SET_KEY, kept between 0 and W_COUNT - 1.
        /// </summary>
        int curHotKeyOffset = 0;

        Hero hero;


        public InventoryUI(GameObject goParent, string prefabName) :
            base(goParent, prefabName)
        {
            GameObject goItemSlot0 = getChild("1-1");
            GameObject goItemSlot1 = getChild("1-2");
            GameObject goItemSlot2 = getChild("2-1");

            // Column spacing is measured from "1-1" to "1-2" and row spacing from "1-1" to "2-1".
            float offsetX = goItemSlot1.transform.position.x - goItemSlot0.transform.position.x;
            float offsetY = goItemSlot0.transform.position.y - goItemSlot2.transform.position.y;

            for (int i = 0; i < vItemSlotUI.Length; ++i)
            {

                // For example, slot 6 sits at column 6 % 4 = 2 and row 6 / 4 = 1, which gives (2 ×
                // offsetX, −offsetY).
                Vector3 pos = new Vector3(offsetX * (i % W_COUNT), -offsetY * (i / W_COUNT), 0);
                vItemSlotUI[i] = new ItemSlotUI(goItemSlot0, pos, true);
            }

            for (int i = 0; i < vQuickItemSlotUI.Length; ++i)
            {
                // Quick slots continue the numbering after the 20 grid slots, so indices 20 to 23
                // land on row 5 at columns 0 to 3. They are then dropped a further 0.54 units.
                int offsetI = i + vItemSlotUI.Length;
                Vector3 pos = new Vector3(offsetX * (offsetI % W_COUNT), -offsetY * (offsetI / W_COUNT), 0);
                pos.y += -0.54f;
                vQuickItemSlotUI[i] = new ItemSlotUI(goItemSlot0, pos, true);
            }

            // After measuring, only the first template stays visible, since the slot widgets are
            // built from goItemSlot0.
            goItemSlot1.SetActive(false);
            goItemSlot2.SetActive(false);

            tmName = getChild("ItemName").GetComponent<TextMesh>();
            tmInfo = getChild("ItemDescription").GetComponent<TextMesh>();
            tmCount = getChild("CurItemAmount").GetComponent<TextMesh>();
            // Index 0 is the CONSUME tab, bound to the child named "All".
            vCategorySR[0] = getChild("All").GetComponent<SpriteRenderer>();
            vCategorySR[(int)CATEGORY.POTION] = getChild("General").GetComponent<SpriteRenderer>();
            vCategorySR[(int)CATEGORY._A] = getChild("Gem").GetComponent<SpriteRenderer>();
            vCategorySR[(int)CATEGORY._B] = getChild("Forge").GetComponent<SpriteRenderer>();
            vCategorySR[(int)CATEGORY._C] = getChild("Key").GetComponent<SpriteRenderer>();
            vCategorySR[(int)CATEGORY.QUEST] = getChild("Quest").GetComponent<SpriteRenderer>();
            updateSelect();
        }
        public override void open()
        {
            base.open();
            mode = MODE.SELECT;
            // The hero is read with a direct cast each time the page opens. updateCategory needs
            // it right away to read the item bag.
            hero = (Hero)Game.theOne.curStage.getMainObj();
            curCategory = CATEGORY.CONSUME;
            updateCategory();
            updateSelect();
        }

        void _updateQuickItem()
        {
            

            if (hero == null)
            {
                return;
            }


            switch (mode)
            {
                case MODE.SELECT:
                    break;

                case MODE.SET_KEY:
                    break;
            }

        }

        void updateCategory()
        {
            // The active tab is drawn white and every other tab gray.
            for (int i = 0; i < vCategorySR.Length; ++i)
            {
                if (i == (int)curCategory)
                {
                    vCategorySR[i].color = colorWhite;
                }
                else
                {
                    vCategorySR[i].color = colorGray;
                }
            }

            // The table is ordered to match CATEGORY, so CONSUME uses COMSUME, POTION uses SPELL,
            // _A uses GEM, _B uses MATERIAL, _C uses KEY and QUEST uses QUEST.
            ItemNight.SUB[] rCategory =
                {
                ItemNight.SUB.COMSUME,
                ItemNight.SUB.SPELL,
                ItemNight.SUB.GEM,
                ItemNight.SUB.MATERIAL,
                ItemNight.SUB.KEY,
                ItemNight.SUB.QUEST
                };

            hero.itemBag.getItemSub(vItem, rCategory[(int)curCategory]);

            updateSelect();

        }

        void updateSelect()
        {
            switch (mode)
            {
                case MODE.SELECT:
                    if (Game.theOne.curStage != null)
                    {
                        // The main icon is cleared first, so an empty category or a cursor past
                        // the last item shows no icon.
                        setChildIcon("MainIcon", "");

                        for (int i = 0; i < vItemSlotUI.Length; ++i)
                        {
                            // Slots with an item are shown and updated, with the selected flag on
                            // the cursor's slot. The remaining slots are hidden.
                            if (i < vItem.Count)
                            {
                                var itemInfo = vItem[i].baseItem;
                                vItemSlotUI[i].show(true);
                                vItemSlotUI[i].update(
                                    i == curItemOffset, //bSelect
                                    vItem[i]
                                    );

                                if (i == curItemOffset)
                                {
                                    tmName.text = itemInfo.name;
                                    tmInfo.text = itemInfo.info;
                                    tmCount.text = vItem[i].curStack.ToString();
                                    // The large icon uses the item's icon path with "B" appended.
                                    setChildIcon("MainIcon", vItem[i].getIconPathName() + "B");
                                }
                            }
                            else
                            {
                                vItemSlotUI[i].show(false);
                            }

                        }

                    }
                    break;

                case MODE.SET_KEY:
                    break;
            }

            _updateQuickItem();
        }

        void workSelect(KeyMan keyMan)
        {
            if (keyMan.isPress(KeyMan.CMD.JUMP))    // 確定使用
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                // Entering SET_KEY needs the cursor to be on an actual item, and the hot-key
                // cursor always starts at the first quick slot.
                if (curItemOffset < vItem.Count)
                {
                    mode = MODE.SET_KEY;
                    curHotKeyOffset = 0;
                    updateSelect();
                }
            }
            else if (keyMan.isPressCancel())    // 取消
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                show(false);
            }
            else if (keyMan.isPress(KeyMan.CMD.MOVE_LEFT))
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                // Left stops at column 0. Right stops at column 3 or at the last item.
                if ((curItemOffset % W_COUNT) > 0)
                {
                    --curItemOffset;
                }
                updateSelect();
            }
            else if (keyMan.isPress(KeyMan.CMD.MOVE_RIGHT))
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                if ((curItemOffset % W_COUNT) < (W_COUNT - 1) && (curItemOffset + 1) < vItem.Count)
                {
                    ++curItemOffset;
                }
                updateSelect();
            }
            else if (keyMan.isPress(KeyMan.CMD.UP))     // 向上移動
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Up only moves when the cursor is below the first row. Down only moves when an
                // item exists four places ahead. For example, with 6 items, offset 1 can go down
                // to 5, but offset 2 stays put.
                if (curItemOffset > (W_COUNT - 1))
                {
                    curItemOffset -= W_COUNT;
                }
                updateSelect();
            }
            else if (keyMan.isPress(KeyMan.CMD.DOWN))   // 向下移動
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                if ((curItemOffset + W_COUNT) < vItem.Count)
                {
                    curItemOffset += W_COUNT;
                }
                updateSelect();
            }
            else if (keyMan.isPress(KeyMan.CMD.SWITCH_WEAPON))  // 轉換類別
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
                // Stepping back from CONSUME gives a negative value that wraps to QUEST. Stepping
                // forward from QUEST hits COUNT and wraps to CONSUME. Both directions reset the
                // cursor to the first item.
                --curCategory;
                if (curCategory < 0)
                {
                    curCategory = CATEGORY.QUEST;
                }
                curItemOffset = 0;
                updateCategory();
            }
            else if (keyMan.isPress(KeyMan.CMD.SWITCH_ITEM))    // 轉換類別
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
                ++curCategory;
                if (curCategory >= CATEGORY.COUNT)
                {
                    curCategory = CATEGORY.CONSUME;
                }
                curItemOffset = 0;
                updateCategory();
            }

        }
        void workSetKey(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                mode = MODE.SELECT;
                updateSelect();
            }

            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                // Confirm returns to SELECT only while the selected item still exists. Cancel
                // returns unconditionally.
                if (curItemOffset < vItem.Count)
                {
                    mode = MODE.SELECT;
                    updateSelect();
                }
            }
            else if (keyMan.isPress(KeyMan.CMD.MOVE_LEFT))
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                // The hot-key cursor clamps at both ends instead of wrapping, so it stays within 0
                // to 3.
                --curHotKeyOffset;
                if (curHotKeyOffset < 0)
                {
                    curHotKeyOffset = 0;
                }

                updateSelect();
            }
            else if (keyMan.isPress(KeyMan.CMD.MOVE_RIGHT))
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                ++curHotKeyOffset;
                if (curHotKeyOffset >= vQuickItemSlotUI.Length)
                {
                    curHotKeyOffset = vQuickItemSlotUI.Length - 1;
                }

                updateSelect();
            }
        }

        /// <summary>
        /// Dispatches each frame's input to the handler for the current mode.
        /// </summary>
        public override void work(KeyMan keyMan)
        {
            switch (mode)
            {
                case MODE.SELECT:
                    workSelect(keyMan);
                    break;

                case MODE.SET_KEY:
                    workSetKey(keyMan);
                    break;
            }
        }

        
    }
}
