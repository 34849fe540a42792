/*
 * Draws one inventory cell from named children of a slot object: an icon sprite, a stack-count
 * text, a selection frame and an equip mark. The constructor either adopts the template object or
 * clones it under the same parent at an offset. `update` fills the cell from an `ItemSlot`, while
 * `show` and `showEquip` only toggle visibility.
 */
using UnityEngine;
using Talribex.Item;

namespace Night
{
    // 一格物品: 圖示, 數量, 選取框, 裝備標記; 由範本格複製, 放在相對範本的位置
    public class ItemSlotUI
    {
        GameObject goSlot;
        SpriteRenderer srIcon;
        TextMesh tmCount;
        GameObject goSelect;
        GameObject goEquip;
        public ItemSlot slot;
        bool bSelect;

        public ItemSlotUI(GameObject goTemplate, Vector3 pos, bool bClone)
        {
            // With bClone false the template itself becomes this cell and pos is ignored. For
            // example, cloning with pos (1,0,0) from a template at local (2,3,0) places the copy
            // at (3,3,0).
            if (bClone)
            {
                goSlot = (GameObject)Object.Instantiate(goTemplate);
                goSlot.transform.parent = goTemplate.transform.parent;
                goSlot.transform.localPosition = goTemplate.transform.localPosition + pos;
            }
            else
            {
                goSlot = goTemplate;
            }
            // The slot object must have children named ICON, COUNT, SELECT and EQUIP.
            srIcon = SubUI.FindChild(goSlot, "ICON").GetComponent<SpriteRenderer>();
            tmCount = SubUI.FindChild(goSlot, "COUNT").GetComponent<TextMesh>();
            goSelect = SubUI.FindChild(goSlot, "SELECT");
            goEquip = SubUI.FindChild(goSlot, "EQUIP");
        }

        public void show(bool b)
        {
            goSlot.SetActive(b);
        }

        public void update(bool _bSelect, ItemSlot _slot)
        {
            bSelect = _bSelect;
            slot = _slot;
            goSelect.SetActive(bSelect);
            // A null or empty slot clears the icon and count, but the selection frame still
            // follows _bSelect.
            if (slot == null || slot.bEmpty)
            {
                srIcon.sprite = null;
                tmCount.text = "";
                return;
            }
            srIcon.sprite = Resources.Load<Sprite>(slot.getIconPathName());
            // The count is shown only when the item's max stack is above 1, so a non-stackable
            // item shows a blank count even when it is held.
            tmCount.text = slot.baseItem.baseMaxStack > 1 ? slot.curStack.ToString() : "";
        }

        public void showEquip(bool b)
        {
            goEquip.SetActive(b);
        }
    }
}
