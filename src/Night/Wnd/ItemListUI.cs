/*
 * Shows a list of item slots in a grid of wCount by hCount cells that scrolls vertically one row
 * at a time. curSelect indexes the whole list, and viewY is the first visible row. clampSelect
 * keeps both in range after any change. The owner calls set with new contents, then update, and
 * optionally showEquipMark. work moves the selection and raises bTriggerXMin or bTriggerXMax when
 * left or right is pushed past the grid edge, so the owner can hand focus to another list.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.Item;
using Talribex.UnitAttrib;

namespace Night
{
    // 物品格子清單: wCount x hCount 格的視野, 上下捲動, 左右走到邊界時通知視窗換到旁邊的清單
    public class ItemListUI
    {
        ItemSlotUI[] vSlotUI;
        TextMesh[] vPriceText;
        List<ItemSlot> vSlot = new List<ItemSlot>();
        int[] vPrice;
        int wCount;
        int hCount;
        int curSelect;
        int viewY;
        bool bFocus;
        public bool bTriggerXMax;
        public bool bTriggerXMin;

        public ItemListUI(GameObject goParent, string listName, string iconName, float gapX, float gapY, int _wCount, int _hCount, bool bClone)
        {
            wCount = _wCount;
            hCount = _hCount;
            GameObject goList = SubUI.FindChild(goParent, listName);
            GameObject goIcon = SubUI.FindChild(goList, iconName);
            vSlotUI = new ItemSlotUI[wCount * hCount];
            vPriceText = new TextMesh[vSlotUI.Length];
            for (int i = 0; i < vSlotUI.Length; i++)
            {
                // For example, with wCount 5, gapX 1.61 and gapY 0, cell 7 is at column 2, row 1,
                // giving (3.22, -1.61, 0). A gapY of 0 spaces the rows like the columns.
                Vector3 pos = new Vector3(gapX * (i % wCount), -(gapY != 0 ? gapY : gapX) * (i / wCount), 0);
                vSlotUI[i] = new ItemSlotUI(goIcon, pos, bClone);
                // The list object needs children named PRICE_0 up to PRICE_(cell count - 1).
                vPriceText[i] = SubUI.FindChild(goList, "PRICE_" + i).GetComponent<TextMesh>();
            }
            if (bClone)
                goIcon.SetActive(false);
        }

        int maxViewY
        {
            get
            {
                // For example, 23 slots with wCount 5 make 5 rows; with hCount 4 the view can
                // scroll down by 1.
                int rowCount = (vSlot.Count + wCount - 1) / wCount;
                return rowCount > hCount ? rowCount - hCount : 0;
            }
        }

        // 第二個參數是每格的價錢, 沒有就不顯示
        public void set(List<ItemSlot> _vSlot, int[] _vPrice)
        {
            vSlot.Clear();
            // The entries are copied, so the caller may clear and reuse its own list.
            vSlot.AddRange(_vSlot);
            vPrice = _vPrice;
            clampSelect();
        }

        void clampSelect()
        {
            // With an empty list curSelect becomes -1 and then 0, and getCurSlot returns null.
            if (curSelect >= vSlot.Count)
                curSelect = vSlot.Count - 1;
            if (curSelect < 0)
                curSelect = 0;
            // Scrolls by the fewest rows needed to bring the selected row into view.
            int curY = curSelect / wCount;
            if (curY < viewY)
                viewY = curY;
            if (curY >= viewY + hCount)
                viewY = curY - hCount + 1;
            if (viewY > maxViewY)
                viewY = maxViewY;
        }

        public void update(bool _bFocus)
        {
            bFocus = _bFocus;
            for (int i = 0; i < vSlotUI.Length; i++)
            {
                // Cell i shows vSlot[viewY * wCount + i]; cells past the end of the list get null.
                int offset = viewY * wCount + i;
                ItemSlot slot = offset < vSlot.Count ? vSlot[offset] : null;
                vSlotUI[i].update(bFocus && offset == curSelect, slot);
                // Marks are cleared here, so showEquipMark must be called after update.
                vSlotUI[i].showEquip(false);
                bool bPrice = vPrice != null && slot != null && offset < vPrice.Length;
                vPriceText[i].text = bPrice ? vPrice[offset].ToString() : "";
            }
        }

        public void showEquipMark(Equipments equipments)
        {
            for (int i = 0; i < vSlotUI.Length; i++)
            {
                ItemSlot slot = vSlotUI[i].slot;
                bool bEquip = false;
                for (int p = 0; p < (int)EQUIP_POS.COUNT && slot != null; p++)
                {
                    // A cell is marked when its slot is the same object as the one worn at any
                    // equip position.
                    if (equipments.get((EQUIP_POS)p, true) == slot)
                        bEquip = true;
                }
                vSlotUI[i].showEquip(bEquip);
            }
        }

        public ItemSlot getCurSlot()
        {
            if (curSelect < 0 || curSelect >= vSlot.Count)
                return null;
            return vSlot[curSelect];
        }

        public void setCurSelect(int select)
        {
            curSelect = select;
            clampSelect();
        }

        public void setView(int x, int y, int _viewY)
        {
            viewY = _viewY;
            curSelect = y * wCount + x;
            clampSelect();
            // Redraws using the focus state from the last update.
            update(bFocus);
        }

        public int getSelectYInView()
        {
            return curSelect / wCount - viewY;
        }

        public void setCurSelectInView(int x, int yInView)
        {
            if (yInView >= hCount)
                yInView = hCount - 1;
            // For example, with viewY 2, yInView 1, x 3 and wCount 5, this gives 18, which is
            // pulled back to the last item if the list is shorter.
            curSelect = (viewY + yInView) * wCount + x;
            if (curSelect >= vSlot.Count)
                curSelect = vSlot.Count - 1;
            clampSelect();
        }

        public float getScrollYRate()
        {
            // Ranges from 0 to 1, and is 0 when the list fits without scrolling.
            return maxViewY == 0 ? 0f : (float)viewY / maxViewY;
        }

        // 沒有 keyMan 時只是沒有焦點; 傳回選取是否改變
        public bool work(KeyMan keyMan)
        {
            // Reset on every call, so the owner sees an edge event only on the frame it happened.
            bTriggerXMax = false;
            bTriggerXMin = false;
            if (keyMan == null)
                return false;
            int old = curSelect;
            int x = curSelect % wCount;
            if (keyMan.isBufferMenuLeft())
            {
                if (x == 0)
                    bTriggerXMin = true;
                else
                    curSelect--;
            }
            else if (keyMan.isBufferMenuRight())
            {
                // Right also counts as an edge at the last item of a partial row.
                if (x == wCount - 1 || curSelect + 1 >= vSlot.Count)
                    bTriggerXMax = true;
                else
                    curSelect++;
            }
            else if (keyMan.isBufferMenuUp())
            {
                // Up and down move a whole row only if the target index exists; they never wrap.
                if (curSelect - wCount >= 0)
                    curSelect -= wCount;
            }
            else if (keyMan.isBufferMenuDown())
            {
                if (curSelect + wCount < vSlot.Count)
                    curSelect += wCount;
            }
            clampSelect();
            if (old != curSelect)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                return true;
            }
            // Returns true for an edge trigger even though the selection did not change.
            return bTriggerXMax || bTriggerXMin;
        }
    }
}
