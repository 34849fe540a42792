/*
 * Holds an ordered, growable list of item slots for a hero bag or warehouse, and answers lookups
 * by item ID, slot reference or offset. Adding puts a unit on the first matching slot with room. A
 * full stackable item spills into an optional second bag, and otherwise a new slot is appended,
 * since no slot-count limit is applied. Removal either decrements a stack and drops the slot at
 * zero, or deletes a slot outright, shifting later offsets down. The bag's bNoMaxLimit flag is
 * copied into every slot it creates or reads, because slots don't serialize it.
 */
using Talribex.IO;
using Talribex.Editor;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Talribex.Item
{
    public class ItemBag : ReadWrite
    {
        public enum ADD_RESULT
        {
            TO_BAG,
            TO_WAREHOUSE,
            FAIL,
        }

        public enum DEL_RESULT
        {
            FAIL,
            SUCCESS_REMOVE_SLOT,
            SUCCESS_DEC,
        }

        public int size { get { return vItemSlot.Count; } }

        protected List<ItemSlot> vItemSlot = new List<ItemSlot>();

        /// <summary>
        /// Copied into each slot this bag creates; when true, a slot's stack ceiling is
        /// ItemSlot.MAX_MAX instead of the item's current max stack.
        /// </summary>
        bool bNoMaxLimit;

        public ItemBag(bool _bNoMaxLimit)
        {
            bNoMaxLimit = _bNoMaxLimit;
        }

        public void clear()
        {
            vItemSlot.Clear();
        }

        /// <summary>
        /// Clears vSlot, then fills it with references to the bag's own equipment slots whose equip
        /// position is ARMOR_0 plus armorOffset, cast to EQUIP_POS, so offset 2 selects
        /// ITEM_POS.ARMOR_0 + 2. Changing a returned slot changes the bag.
        /// </summary>
        public void getArmorList(int armorOffset, List<ItemSlot> vSlot)
        {
            vSlot.Clear();
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                Night.ItemNight itemN = (Night.ItemNight)vItemSlot[i].baseItem;
                if (itemN != null
                    && itemN.sub == Night.ItemNight.SUB.EQUIPMENT
                    && itemN.equipPos == (Talribex.UnitAttrib.EQUIP_POS)(Night.Define.ITEM_POS.ARMOR_0 + armorOffset)
                    )
                {
                    vSlot.Add(vItemSlot[i]);
                }
            }
        }

        /// <summary>
        /// Same filtering as getArmorList but only for equipment at RING_0; empty slots are skipped
        /// before the cast.
        /// </summary>
        public void getRingList(List<ItemSlot> vSlot)
        {
            vSlot.Clear();
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i].baseItem != null)
                {
                    Night.ItemNight itemN = (Night.ItemNight)vItemSlot[i].baseItem;
                    if (itemN.sub == Night.ItemNight.SUB.EQUIPMENT
                        && itemN.equipPos == Talribex.UnitAttrib.EQUIP_POS.RING_0
                        )
                    {
                        vSlot.Add(vItemSlot[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Matches only equipment at WEAPON_1; vSlot is cleared first, so the caller's list never
        /// keeps stale entries.
        /// </summary>
        public void getWeaponList(List<ItemSlot> vSlot)
        {
            vSlot.Clear();
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i].baseItem != null)
                {
                    Night.ItemNight itemN = (Night.ItemNight)vItemSlot[i].baseItem;
                    if (itemN.sub == Night.ItemNight.SUB.EQUIPMENT
                        && itemN.equipPos == Talribex.UnitAttrib.EQUIP_POS.WEAPON_1
                        )
                    {
                        vSlot.Add(vItemSlot[i]);
                    }
                }
            }
        }



        /// <summary>
        /// 傳回 itemID沒找到回傳-1
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public int getFirstItemPosByID(int itemID)
        {
            // Returns the first match in slot order; curStack is not checked, so a zero-stack slot
            // is still found.
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i].baseItem != null
                    && vItemSlot[i].baseItem.ID == itemID)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Same search as getFirstItemPosByID, with an extra guard that returns -1 if the slot list
        /// is null.
        /// </summary>
        public int getOffsetOfIItem(int itemID)
        {
            if (vItemSlot != null)
            {
                for (int i = 0; i < vItemSlot.Count; i++)
                {
                    if (vItemSlot[i].baseItem != null
                        && vItemSlot[i].baseItem.ID == itemID)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// Compares slot references, not item IDs, so two slots holding the same item are told
        /// apart; getItemSlotOffset performs the identical search.
        /// </summary>
        public int getOffsetOfIItemSlot(ItemSlot slot)
        {
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i] == slot)
                {
                    return i;
                }
            }
            return -1;
        }

        public int getItemSlotOffset(ItemSlot slot)
        {
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i] == slot)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sums the stacks of matching slots, but an item whose baseMaxStack is 1 counts as one per
        /// slot whatever curStack holds. Zero-stack slots of stackable items add 1 only when
        /// bIncludeZeroStack is set. Example with baseMaxStack 10 and stacks 3, 0, 2: the result is
        /// 5, or 6 with the flag.
        /// </summary>
        public int getItemCount(int id, bool bIncludeZeroStack)
        {
            int count = 0;
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                ItemSlot slot = vItemSlot[i];
                if (slot.baseItem != null
                    && slot.baseItem.ID == id
                )
                {
                    if (slot.baseItem.baseMaxStack == 1)
                    {
                        count++;
                    }
                    else if (slot.curStack == 0)
                    {
                        if (bIncludeZeroStack)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        count += slot.curStack;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 檢查這樣的裝備有沒有都有
        /// </summary>
        /// <param name="vId"></param>
        /// <returns></returns>
        public bool checkItem(int[] vId)
        {
            // Returns true for an empty array; each ID must resolve through getItemSlotID, so any
            // negative ID makes the check fail.
            for (int i = 0; i < vId.Length; i++)
            {
                if (getItemSlotID(vId[i]) == null)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 沒有找到時傳回null
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ItemSlot getItemSlotID(int id)
        {
            if (id < 0)
            {
                return null;
            }
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                ItemSlot slot = vItemSlot[i];
                // bEmpty is true exactly when baseItem is null, so both conditions test the same
                // thing; the first matching slot is returned even if its curStack is 0.
                if (
                    !slot.bEmpty
                    && slot.baseItem != null
                    && slot.baseItem.ID == id
                    )
                {
                    return slot;
                }
            }
            return null;
        }

        /// <summary>
        /// Exchanges the slot objects at two offsets; offsets outside the list make the List
        /// indexer throw.
        /// </summary>
        public void swapItemSlot(int offsetA, int offsetB)
        {
            ItemSlot temp = vItemSlot[offsetA];
            vItemSlot[offsetA] = vItemSlot[offsetB];
            vItemSlot[offsetB] = temp;
        }


        /// <summary>
        /// Out-of-range offsets, negative or past the end, return null instead of throwing.
        /// </summary>
        public BaseItem getItem(int offset)
        {
            if (offset < 0)
            {
                return null;
            }
            if (offset >= vItemSlot.Count)
            {
                return null;
            }
            return vItemSlot[offset].baseItem;
        }

        public int getItemSlotCount()
        {
            return vItemSlot.Count;
        }

        public ItemSlot getItemSlotByOffset(int offset)
        {
            if (offset < 0)
            {
                return null;
            }
            if (offset >= vItemSlot.Count)
            {
                return null;
            }
            return vItemSlot[offset];
        }



        /// <summary>
        /// Decrements the first matching slot that still has stock and reports its index in
        /// decOffset. When the stack reaches 0 the slot is removed, so every later offset shifts
        /// down by one. For example, taking the last unit from offset 2 of 5 slots leaves 4 slots,
        /// and the old offset 3 becomes 2.
        /// </summary>
        public DEL_RESULT decItemForHero(int itemID, ref int decOffset)
        {
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i].baseItem != null
                    && vItemSlot[i].baseItem.ID == itemID
                    && vItemSlot[i].curStack > 0
                )
                {
                    decOffset = i;
                    vItemSlot[i].curStack--;
                    if (vItemSlot[i].curStack == 0)
                    {
                        vItemSlot.RemoveAt(i);
                        return DEL_RESULT.SUCCESS_REMOVE_SLOT;
                    }
                    return DEL_RESULT.SUCCESS_DEC;
                }
            }
            return DEL_RESULT.FAIL;
        }

        protected void _delSlotOffset(int offset)
        {
            vItemSlot.RemoveAt(offset);
        }


        /// <summary>
        /// Removes the slot by reference and returns the index it had, or -1 when the slot is not
        /// in this bag.
        /// </summary>
        public int delSlotForHero(ItemSlot slot)
        {
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (slot == vItemSlot[i])
                {
                    vItemSlot.RemoveAt(i);
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// for skillTree押注用 result 回傳會是 item slot
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="wareHouseBag"></param>
        /// <returns></returns>
        public ItemSlot addItem_Slot(int itemID, ItemBag wareHouseBag)
        {
            // Same search-and-stack rule as addItem(int, ItemBag), but returns the slot that
            // received the unit. That is a bag slot, the warehouse's slot on overflow, or null
            // when a full stackable item has no warehouse or the warehouse itself returns null.
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if (vItemSlot[i].baseItem != null 
                    && vItemSlot[i].baseItem.ID == itemID)
                {
                    if (vItemSlot[i].addStackWithID(itemID))
                    {// 沒超過最大堆疊
                        return vItemSlot[i];// 還有容量
                    }
                    else
                    {// 底下的判斷是爲了判斷是否爲裝備
                        if (vItemSlot[i].baseItem.getCurMaxStack() > 1)
                        {// 可累積的
                            if (wareHouseBag != null)
                            {
                                return wareHouseBag.addItem_Slot(itemID, null);
                            }
                            else
                            {// 找不到塞道具的地方了
                                return null;
                            }
                        }
                    }
                }
            }
            // Reached when no matching slot took the unit, including when every matching slot
            // holds an item whose current max stack is 1. createID gives the new slot curStack 1
            // when the item exists in ItemTable.
            ItemSlot slot = new ItemSlot();
            slot.bNoMaxLimit = bNoMaxLimit;
            slot.createID(itemID);
            vItemSlot.Add(slot);
            return slot;
        }

        /// <summary>
        /// Appends the given slot as is; its bNoMaxLimit is not changed to match this bag.
        /// </summary>
        public void addItem(ItemSlot slot)
        {
            vItemSlot.Add(slot);
        }


        /// <summary>
        /// result 回傳會是 ADD_RESULT
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="wareHouseBag"></param>
        /// <returns></returns> 
        public ADD_RESULT addItem(int itemID, ItemBag wareHouseBag)
        {
            // Walks the slots with this ID in order, and a slot with room takes the unit. A full
            // slot of a stackable item, one whose current max stack exceeds 1, ends the search:
            // the unit goes to the warehouse or fails. The warehouse is called with no warehouse
            // of its own, so overflow goes at most one level. A full slot of a max-stack-1 item is
            // passed over. With a max of 5 and no bNoMaxLimit, a matching slot at 5 gives
            // TO_WAREHOUSE or FAIL, while a max-1 item already held gets a second slot.
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                if ( vItemSlot[i].baseItem != null && vItemSlot[i].baseItem.ID == itemID)
                {
                    if (vItemSlot[i].addStackWithID(itemID))
                    {// 沒超過最大堆疊
                        return ADD_RESULT.TO_BAG;// 還有容量
                    }
                    else
                    {// 底下的判斷是爲了判斷是否爲裝備
                        if (vItemSlot[i].baseItem.getCurMaxStack() > 1)
                        {// 可累積的
                            if (wareHouseBag != null)
                            {
                                if (wareHouseBag.addItem(itemID, null) != ADD_RESULT.FAIL)
                                {// 去倉庫啦
                                    return ADD_RESULT.TO_WAREHOUSE;
                                }
                                else
                                {// 倉庫都找不到地方了
                                    return ADD_RESULT.FAIL;
                                }
                            }
                            else
                            {// 找不到塞道具的地方了
                                return ADD_RESULT.FAIL;
                            }
                        }
                    }
                }
            }
            ItemSlot slot = new ItemSlot();
            slot.bNoMaxLimit = bNoMaxLimit;
            slot.createID(itemID);
            vItemSlot.Add(slot);
            return ADD_RESULT.TO_BAG;
        }


        /// <summary>
        /// Forwards elapsed time to every slot so each slot with an ItemExt can update it.
        /// </summary>
        public virtual void work(float timePass)
        {
            for (int i = 0; i < vItemSlot.Count; i++)
            {
                vItemSlot[i].work(timePass);
            }
        }



        /// <summary>
        /// Writes version byte 0, the slot count as a short, then each slot in list order; read
        /// expects exactly this layout.
        /// </summary>
        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);

            short itemCount = (short)vItemSlot.Count;
            io.write(itemCount);

            for (int i = 0; i < vItemSlot.Count; i++)
            {
                vItemSlot[i].write(io);
            }
        }

        /// <summary>
        /// Replaces the bag's contents: existing slots are cleared first, then the stored number of
        /// slots is read in order. Each slot is given this bag's bNoMaxLimit, since ItemSlot data
        /// does not carry it. Slots written with ID -1 come back as empty slots, so offsets are
        /// preserved.
        /// </summary>
        public void read(BinReader io)
        {
            byte version;
            io.read(out version);

            Debug.Log("ItemBag.read version : " + version);

            short itemCount;
            io.read(out itemCount);
            Debug.Log("ItemBag.read count : " + itemCount);
            vItemSlot.Clear();
            for (int i = 0; i < itemCount; i++)
            {
                Debug.Log("ItemBag.read for i : " + i);
                ItemSlot slot = new ItemSlot();
                slot.bNoMaxLimit = bNoMaxLimit;
                slot.read(io);
                vItemSlot.Add(slot);
            }

            Debug.Log("ItemBag.read end");
            version++;
        }


        public void makeGUI()
        {
        }
    }
}
