/*
 * Records which items from an ItemBag a unit has equipped, as an array of twelve bag offsets
 * indexed by EQUIP_POS, with -1 meaning the position is empty. Lookups turn offsets back into
 * ItemSlot objects through the bag, so the array only means something while bag positions stay
 * put; onItemSlotForward lowers the stored offsets at and after a given bag position by one.
 * Equipping stores a slot's offset and can first clear another position already holding that slot.
 * write and read store the twelve offsets as 16-bit values after a version byte.
 */
using System;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Item;
using Talribex.Editor;

namespace Talribex.UnitAttrib
{
    public class Equipments
    {
        private ItemBag itemBag;
        /// <summary>
        /// Each entry is an offset into itemBag or -1; the index of a position is its EQUIP_POS
        /// value cast to int.
        /// </summary>
        int[] vItemOffset = new int[1 + 2 + 5 + 4];//left Hand, right hand , armors  , rings

        public Equipments(ItemBag _itemBag)
        {
            itemBag = _itemBag;
            // Clearing sets every position to -1; left at the default 0, each position would point
            // at the bag's first entry.
            clear();
        }

        public void clear()
        {
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                vItemOffset[i] = -1;
            }
        }

        /// <summary>
        /// Only offsets are copied; they are then resolved against this instance's own itemBag, not
        /// the source's bag.
        /// </summary>
        public void copyFrom(Equipments equipments)
        {
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                vItemOffset[i] = equipments.vItemOffset[i];
            }
        }

        /// <summary>
        /// Offsets equal to or above itemPos drop by one; -1 entries are skipped. Example: offsets
        /// {3, 5, 4, -1} with itemPos 4 become {3, 4, 3, -1}.
        /// </summary>
        public void onItemSlotForward(int itemPos)
        {
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                if (vItemOffset[i] != -1)
                {
                    if (vItemOffset[i] >= itemPos)
                        vItemOffset[i]--;
                }
            }
        }
        //這樣裝備有沒有裝上去? 
        public bool isItemInEquip( ItemSlot slot,  ItemBag bag)
        {
            // Matches by slot reference against the bag passed in, not against the stored itemBag.
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                if (vItemOffset[i] != -1 && slot == bag.getItemSlotByOffset(vItemOffset[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public List<ItemSlot> getWeaponList()
        {
            List<ItemSlot> list = new List<ItemSlot>();
            // Walks WEAPON_1 through _WEAPON_3 inclusive and adds one entry per position; empty
            // positions still pass -1 to getItemSlotByOffset, and whatever it returns is added.
            for (int i = (int)EQUIP_POS.WEAPON_1; i <= (int)EQUIP_POS._WEAPON_3; i++)
            {
                int offset = vItemOffset[i];
                ItemSlot slot = itemBag.getItemSlotByOffset(offset);
                list.Add(slot);
            }
            return list;
        }

        public List<ItemSlot> getArmorList()
        {
            List<ItemSlot> list = new List<ItemSlot>();
            for (int i = (int)EQUIP_POS.HELMET; i <= (int)EQUIP_POS.BOOTS; i++)
            {
                int offset = vItemOffset[i];
                ItemSlot slot = itemBag.getItemSlotByOffset(offset);
                list.Add(slot);
            }
            return list;
        }


        public List<ItemSlot> getRingList()
        {
            List<ItemSlot> list = new List<ItemSlot>();
            for (int i = (int)EQUIP_POS.RING_0; i <= (int)EQUIP_POS._RING_3; i++)
            {
                int offset = vItemOffset[i];
                ItemSlot slot = itemBag.getItemSlotByOffset(offset);
                list.Add(slot);
            }
            return list;
        }
        /// <summary>
        /// Returns five names in the order helmet, mask, cloth, gloves, boots; a position with no
        /// slot, or an empty slot, leaves its entry null.
        /// </summary>
        public string[] getMeshNames()
        {
            string[] ret = new string[5];
            EQUIP_POS[] pos = new EQUIP_POS[5] { EQUIP_POS.HELMET, EQUIP_POS.MASK, EQUIP_POS.CLOTH, EQUIP_POS.GLOVES, EQUIP_POS.BOOTS };
            for (int i = 0; i < 5; i++)
            {
                ItemSlot slot = get(pos[i]);
                if (slot != null && slot.bEmpty == false)
                {
                    // Builds the decimal digits of the ID: everything above the tens only if
                    // nonzero, the tens digit if nonzero or the ID is at least 100, the units
                    // always. Examples: 7 gives "ITEM_7", 42 gives "ITEM_42", 305 gives
                    // "ITEM_305", 1203 gives 12, then 0, then 3, so "ITEM_1203".
                    string name = "ITEM_";
                    int val = 0;
                    val = slot.baseItem.ID / 100;
                    if (val > 0)
                    {
                        name += val.ToString();
                    }
                    val = (slot.baseItem.ID / 10) % 10;
                    if (val > 0 || slot.baseItem.ID >= 100)
                    {
                        name += val.ToString();
                    }
                    val = slot.baseItem.ID % 10;
                    name += val.ToString();
                    ret[i] = name;
                }
            }
            return ret;
        }

        /// <summary>
        /// Counts positions rather than distinct items, so one ID equipped in two positions counts
        /// as 2.
        /// </summary>
        public int getItemCount(int itemID)
        {
            int total = 0;

            for (int i = 0; i < vItemOffset.Length; i++)
            {
                if (vItemOffset[i] != -1)
                {
                    ItemSlot slot = itemBag.getItemSlotByOffset(vItemOffset[i]);
                    if (slot != null && slot.baseItem != null && slot.baseItem.ID == itemID)
                        total++;
                }
            }
            return total;
        }
        public bool hasItemID(int itemID)
        {
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                if (vItemOffset[i] != -1)
                {
                    ItemSlot slot = itemBag.getItemSlotByOffset(vItemOffset[i]);
                    if (slot != null && slot.baseItem != null && slot.baseItem.ID == itemID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the first bag entry with that ID and stores its offset without touching other
        /// positions; whatever getFirstItemPosByID returns is stored as is.
        /// </summary>
        public ItemSlot equipID(EQUIP_POS pos, int id)
        {
            int offset = itemBag.getFirstItemPosByID(id);
            vItemOffset[(int)pos] = offset;
            return itemBag.getItemSlotByOffset(offset);
        }

        public void equipOffset(EQUIP_POS pos, int itemOffset)
        {
            vItemOffset[(int)pos] = itemOffset;
        }

        /// <summary>
        /// With bRemoveDuplicate, the first position already holding this exact slot is cleared
        /// before the new position is set, so moving an item leaves it only in the new position;
        /// later duplicates are not cleared because of the break.
        /// </summary>
        public void equip(EQUIP_POS pos, ItemSlot slot, bool bRemoveDuplicate)
        {
            if (bRemoveDuplicate)//去除舊的
            {
                for (int i = 0; i < vItemOffset.Length; i++)
                {
                    // Empty positions are looked up too, passing -1 to getItemSlotByOffset.
                    if (itemBag.getItemSlotByOffset(vItemOffset[i]) == slot)
                    {
                        vItemOffset[i] = -1;
                        break;
                    }
                }
            }
            vItemOffset[(int)pos] = itemBag.getOffsetOfIItemSlot(slot);
        }

        /// <summary>
        /// Clears only the first position whose item has the given ID; any later matches stay
        /// equipped.
        /// </summary>
        public void unEquip(int itemID)
        {
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                ItemSlot slt = itemBag.getItemSlotByOffset(vItemOffset[i]);
                if (slt != null && slt.baseItem != null)
                {
                    if (slt.baseItem.ID == itemID)
                    {
                        vItemOffset[i] = -1;
                        return;
                    }
                }
            }

        }
        public void unEquip(EQUIP_POS pos)
        {
            vItemOffset[(int)pos] = -1;
        }

        public BaseItem getBaseItem(EQUIP_POS pos)
        {
            ItemSlot slot = itemBag.getItemSlotByOffset(vItemOffset[(int)pos]);
            if (slot != null)
                return slot.baseItem;
            return null;
        }

        /// <summary>
        /// Returns the slot only when it exists and holds a baseItem; otherwise null.
        /// </summary>
        public ItemSlot get(EQUIP_POS pos, bool bCheckExist)
        {
            ItemSlot slot = itemBag.getItemSlotByOffset(vItemOffset[(int)pos]);
            if (slot != null && slot.baseItem != null)
            {
                return slot;
            }
            return null;
        }
        public ItemSlot get(EQUIP_POS pos)
        {
            return itemBag.getItemSlotByOffset(vItemOffset[(int)pos]);
        }

        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);

            for (int i = 0; i < vItemOffset.Length; i++)
            {
                // Each offset is stored as a short, so only values from -32768 to 32767
                // round-trip; -1 for empty is kept.
                short offset = (short)vItemOffset[i];
                io.write(offset);
            }
        }

        public void read(BinReader io)
        {
            // The version byte is consumed for alignment; exactly twelve shorts are then read,
            // matching the array length.
            byte version = io.readByte();
             
            for (int i = 0; i < vItemOffset.Length; i++)
            {
                Int16 offset;
                io.read(out offset);
                vItemOffset[i] = offset;
            }
            version++;
        }

        public void drawGUI(Canvas canvas)
        {

        }

        public void makeGUI()
        {

        }
    }

}
