/*
 * Represents one bag position holding an item instance: a shared BaseItem definition looked up
 * from ItemTable, a per-instance ItemExt created from it, and a curStack count that equipment uses
 * as durability. createID fills the slot. addStackWithID and delStackWithID move the count within
 * a ceiling set by bNoMaxLimit or the item's current max stack. clear and swap move contents
 * without replacing the slot object. Most attribute and enchant queries downcast to the Night item
 * and extension types and clamp the extension level to the vWeaponUpgradeRate table, and
 * serialization writes ID -1 for an empty slot.
 */
using Talribex.IO;
using Talribex.Editor;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Talribex.Item
{
    public class ItemSlot : ReadWrite
    {

        /// <summary>
        /// True exactly when no item is assigned; itemExt and curStack are not consulted.
        /// </summary>
        public bool bEmpty { get { return baseItem == null; } }

        public BaseItem baseItem = null;

        public ItemExt itemExt;

        /// <summary>
        /// 如果是裝備 就是有幾次耐久度的意思
        /// </summary>
        public int curStack = 0;


        /// <summary>
        /// Static cache shared by all slots, mapping an item ID to its icon resource path so the
        /// string is formatted once per ID.
        /// </summary>
        static Dictionary<int, string> dIconPathName = new Dictionary<int,string>();

        /// <summary>
        /// On a miss this builds "ItemIcon/ItemIcon_{id}", so ID 12 gives "ItemIcon/ItemIcon_12",
        /// then stores and returns it; later calls return the cached string.
        /// </summary>
        static string GetIconPathName(int itemID)
        {
            string pathName = null;
            if (dIconPathName.TryGetValue(itemID, out pathName))
            {
                return pathName;
            }
            else
            {
                pathName = string.Format("ItemIcon/ItemIcon_{0}", itemID);

                dIconPathName.Add(itemID, pathName);
                return pathName;
            }
        }

        /// <summary>
        /// Empty slots return an empty string rather than a path.
        /// </summary>
        public string getIconPathName()
        {
            if (baseItem != null)
            {
                return GetIconPathName(baseItem.ID);
            }
            else
            {
                return "";
            }
        }



        static Dictionary<int, string> dIconPathNameB = new Dictionary<int, string>();

        /// <summary>
        /// Same caching scheme as GetIconPathName with a separate dictionary and a trailing "B", so
        /// ID 12 gives "ItemIcon/ItemIcon_12B".
        /// </summary>
        static public string GetIconPathNameB(int itemID)
        {
            string pathName = null;
            if (dIconPathNameB.TryGetValue(itemID, out pathName))
            {
                return pathName;
            }
            else
            {
                pathName = string.Format("ItemIcon/ItemIcon_{0}B", itemID);

                dIconPathNameB.Add(itemID, pathName);
                return pathName;
            }
        }

        public string getIconPathNameB()
        {
            if (baseItem != null)
            {
                return GetIconPathNameB(baseItem.ID);
            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// Maps item IDs 500 to 505 by position to FIRE, BLEED, THUNDER, POISON, ICE and CURSE, so
        /// 502 returns THUNDER. Any other item, or an empty slot, gives ELEMENT.NULL. The two
        /// arrays must stay the same length and order.
        /// </summary>
        public Night.ItemNight.ELEMENT getGemElement()
        {
            if (baseItem == null)
            {
                return Night.ItemNight.ELEMENT.NULL;
            }
            int[] vItemId = new int[] 
            { 
                500,
                501,
                502,
                503,
                504,
                505,
            };

            Night.ItemNight.ELEMENT[] vElement = new Night.ItemNight.ELEMENT[] 
            { 
                Night.ItemNight.ELEMENT.FIRE,
                Night.ItemNight.ELEMENT.BLEED,
                Night.ItemNight.ELEMENT.THUNDER,
                Night.ItemNight.ELEMENT.POISON,
                Night.ItemNight.ELEMENT.ICE,
                Night.ItemNight.ELEMENT.CURSE,
            };
            for (int i = 0; i < vItemId.Length; i++)
            {
                if (vItemId[i] == baseItem.ID)
                {
                    return vElement[i];
                }
            }
            return Night.ItemNight.ELEMENT.NULL;
        }


        /// <summary>
        /// Clamps the extension's level into the valid indices of vWeaponUpgradeRate; with a
        /// 10-entry table, level 12 becomes 9 and -1 becomes 0. A slot without an extension counts
        /// as level 0.
        /// </summary>
        int getLevel()
        {
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            if (itemExtN == null)
            {
                return 0;
            }
            float[] vRate = FormulaTable.theOne.vWeaponUpgradeRate;

            int level = itemExtN.level;

            if (level < 0)
            {
                level = 0;
            }
            if (level >= vRate.Length)
            {
                level = vRate.Length - 1;
            }
            return level;
        }

        /// <summary>
        /// True only when the extension exists, its level is at least 7 and some enchant other than
        /// NULL is applied.
        /// </summary>
        public bool isMaxLevelEnchant()
        {
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            if (itemExtN == null)
            {
                return false;
            }
            return itemExtN.level >= 7 && itemExtN.enchant != Night.ItemExt.ENCHANT.NULL;
        }

        /// <summary>
        /// 這個是給UI的 : 
        /// </summary>
        /// <param name="bUseDispType"></param>
        /// <returns></returns>
        public string getAllLevelAttribInfo(bool bUseDispType)
        {

            // Concatenates the item's attribute text at the clamped level with the extension's
            // enchant text; an empty slot yields an empty string.
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            if (itemN == null)
            {
                return "";
            }
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            string allStr = itemN.getAllAttrInfo(getLevel())
                + itemExtN.getEnchantInfo(itemN, bUseDispType);
            return allStr;
        }


        /// <summary>
        /// 這個是給UI的 : 
        /// </summary>
        /// <param name="bUseDispType"></param>
        /// <returns></returns>
        public string getEnchantAttribInfo(bool bUseDispType)
        {

            // Returns only the enchant text, without the level attributes; empty slots give an
            // empty string.
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            if (itemN == null)
            {
                return "";
            }

            return ((Night.ItemExt)itemExt).getEnchantInfo(itemN, bUseDispType);
        }

        // 現在是計算機用 勿用
        public float getLevelAttribValue(Night.AttrEffect.SUB sub, int curLevelDiff, float extRate)
        {
            // Scales the combined level and enchant value by extRate, so a value of 12 with
            // extRate 0.5 gives 6.
            return getLevelAttribValue(sub, curLevelDiff) * extRate;
        }

        // 現在是計算機用 勿用
        public float getLevelAttribValue(Night.AttrEffect.SUB sub, int curLevelDiff)
        {
            // Adds curLevelDiff to the extension level and clamps it to the table range. It then
            // returns the item's attribute at that level plus the enchant value, so a diff of 1
            // previews the next upgrade, limited to the top table level.
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            float[] vRate = FormulaTable.theOne.vWeaponUpgradeRate;

            int level = itemExtN.level + curLevelDiff;

            if (level < 0)
            {
                level = 0;
            }
            if (level >= vRate.Length)
            {
                level = vRate.Length - 1;
            }

            float attrOrg = itemN.getAttrValue(sub, level);
            float rateOrg = Night.ItemNight.vEQUIP_RATE[(int)itemN.equipPos];
            return attrOrg + itemExtN.getEnchantAttribValue(itemN, sub);
        }


        /// <summary>
        /// 傳回的是原始元件 沒有計算過rate的
        /// </summary>
        /// <param name="sub"></param>
        /// <returns></returns>
        public float getLevelAttribValue(Night.AttrEffect.SUB sub)
        {
            return getLevelAttribValue(sub, 0);
        }

        /// <summary>
        /// 得到整數是+20
        /// 得到小數是0.5的意思,是編輯貨色的時候
        /// 戰鬥中的話是用getAttrValue(SUB sub)得到0.5的原始數字
        /// 傳回的單位是%
        /// </summary>
        /// <param name="sub"></param>
        /// <returns></returns>
        public float getLevelAttribRate(Night.AttrEffect.SUB sub)
        {
            return getLevelAttribRate(sub, 0);
        }

        public float getLevelAttribRate(Night.AttrEffect.SUB sub, int curLevelDiff)
        {
            // Uses the same clamped level as getLevelAttribValue but returns the attribute rate.
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            float[] vRate = FormulaTable.theOne.vWeaponUpgradeRate;

            int level = itemExtN.level + curLevelDiff;

            if (level < 0)
            {
                level = 0;
            }
            if (level >= vRate.Length)
            {
                level = vRate.Length - 1;
            }

            float attrOrg = itemN.getAttrRate(sub, level);

            float enchantRate = itemExtN.getEnchantAttribRate(itemN, sub);
            // For HP_RATE and BACKSTAB_EXTRA_ATK the enchant rate is multiplied by 100 before
            // being added, so an enchant rate of 0.05 adds 5; other subs add the enchant rate
            // unscaled.
            if (sub == Night.AttrEffect.SUB.HP_RATE)
            {
                enchantRate *= 100;
            }
            else if (sub == Night.AttrEffect.SUB.BACKSTAB_EXTRA_ATK)
            {
                enchantRate *= 100;
            }

            attrOrg += enchantRate;

            return attrOrg;
        }

        public void applyEnchant(Night.ItemNight.ELEMENT element, Night.ItemExt.ENCHANT enchant)
        {
            // Does nothing for a slot without an extension.
            if (itemExt != null)
            {
                ((Night.ItemExt)itemExt).applyEnchant(((Night.ItemNight)baseItem), element, enchant);
            }
        }

        public string getEnchantInfo()
        {
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            return ((Night.ItemExt)itemExt).getEnchantInfo(itemN, true);
        }

        /// <summary>
        /// Reads the element from the extension whenever an item is present; empty slots return
        /// ELEMENT.NULL.
        /// </summary>
        public Night.ItemNight.ELEMENT getEnchantElement()
        {
            if (baseItem != null)
            {
                return ((Night.ItemExt)itemExt).element;
            }
            return Night.ItemNight.ELEMENT.NULL;
        }

        public float getEnchantValue(Night.AttrEffect.SUB sub)
        {
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            return ((Night.ItemExt)itemExt).getEnchantAttribValue(itemN, sub);
        }
        
        /// <summary>
        /// Returns an empty string when there is no extension; otherwise delegates to the
        /// extension's getPreName with this slot's item.
        /// </summary>
        public string getPreName()
        {
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            if (itemExtN != null)
            {
                return itemExtN.getPreName(itemN);
            }
            return "";
        }

        /// <summary>
        /// Both overloads below pass ELEMENT.NULL and differ only in the level offset, 0 here.
        /// </summary>
        public string getEquipmentLevelAttr()
        {
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            return getEquipmentLevelAttr(0, Night.ItemNight.ELEMENT.NULL);
        }

        public string getEquipmentLevelAttr(int curLevelDiff)
        {
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            return getEquipmentLevelAttr(curLevelDiff, Night.ItemNight.ELEMENT.NULL);
        }

        /// <summary>
        /// 會算裝備的屬性rate 是算給”裝備選擇“用的
        /// </summary>
        /// <param name="baseItem"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public float getTotalResistValue(Night.ItemNight baseItem, Night.ItemNight.ELEMENT element)
        {
            // Scales the given item's basic element value by 1 plus the upgrade rate at the
            // clamped level, then adds the extension's resist, so base 10 with rate 0.2 gives 12
            // before the resist. The baseItem parameter hides the slot's field, so the passed item
            // is used, not the slot's own.
            int level = getLevel();
            float itemRateFromUpgrade = 1f + FormulaTable.theOne.vWeaponUpgradeRate[level];

            return baseItem.getBasicElementValue(element) * itemRateFromUpgrade
                + ((Night.ItemExt)itemExt).getElementResistValue(baseItem, element)
                ;
        }

        /// <summary>
        /// 得到該裝備當前等級屬性
        /// </summary>
        /// <param name="curLevelDiff">現在的等級需要再加上的值ex=1得到真正裝備要顯示多加一等級
        /// </param>
        /// <returns></returns>
        public string getEquipmentLevelAttr(int curLevelDiff, Night.ItemNight.ELEMENT useElement)
        {
            // Builds one line per entry of getAttrInfo at the extension level plus curLevelDiff,
            // each followed by a newline; this method applies no clamp to that level.
            Night.ItemNight itemN = (Night.ItemNight)this.baseItem;
            Night.ItemExt itemExtN = (Night.ItemExt)this.itemExt;
            string attrStr = "";

            int level = itemExtN.level + curLevelDiff;

            string[] vInfoStr = itemN.getAttrInfo(level);
            for (int i = 0; i < vInfoStr.Length; i++)
            {
                attrStr += vInfoStr[i];
                attrStr += "\n";
            }
            return attrStr;
        }



        /// <summary>
        /// 給workshop做交換
        /// </summary>
        /// <param name="slot"></param>
        public void swap(ItemSlot slot)
        {
            // Exchanges item, extension and stack with the other slot but leaves each slot's
            // bNoMaxLimit in place, so each slot keeps its own stacking rule.
            BaseItem tempBaseItem = baseItem;
            ItemExt tempItemExte = itemExt;
            int tempCurStack = curStack;

            this.baseItem = slot.baseItem;
            this.itemExt = slot.itemExt;
            this.curStack = slot.curStack;
            
            slot.baseItem = tempBaseItem;
            slot.itemExt = tempItemExte;
            slot.curStack = tempCurStack;
        }


        /// <summary>
        /// 用來清空自身, 因為現在slot 會大於 bag
        /// </summary>
        public void clear()
        {
            // Empties the slot in place, so the object stays in its bag's list and offsets do not
            // change.
            baseItem = null;
            this.itemExt = null;
            this.curStack = 0;
        }


        /// <summary>
        /// Looks up the shared definition and gives the slot a fresh extension and the given count.
        /// If the lookup yields null, baseItem is left null and false is returned, while itemExt
        /// and curStack keep their earlier values.
        /// </summary>
        public bool createID(int itemID, int count)
        {
            this.baseItem = ItemTable.theOne.getBaseItem(itemID);
            if (baseItem != null)
            {
                this.itemExt = baseItem.createItemExt();
                curStack = count;
                return true;
            }
            return false;
        }


        // for editor or creat from ItemBag
        public bool createID(int itemID)
        {
            // Same as createID(itemID, count) with a count of 1.
            this.baseItem = ItemTable.theOne.getBaseItem(itemID);
            if (baseItem != null)
            {
                this.itemExt = baseItem.createItemExt();
                curStack = 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes one unit when the ID matches and stock remains. At 0 the slot is emptied but
        /// stays in place, unlike ItemBag.decItemForHero, which removes the slot from the list.
        /// </summary>
        public bool delStackWithID(int itemID)
        {
            if (baseItem == null)
            {
                return false;
            }
            if (baseItem.ID == itemID)// 還可使用 x次,減一次
            {
                if (curStack > 0)
                {
                    curStack--;
                    if (curStack == 0)
                    {
                        baseItem = null;
                        this.itemExt = null;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one unit when the ID matches and the ceiling allows it: MAX_MAX with bNoMaxLimit,
        /// otherwise the item's current max stack. With a max of 5, stack 4 becomes 5 and returns
        /// true, and the next call returns false. Empty slots always return false.
        /// </summary>
        public bool addStackWithID(int itemID)
        {
            if (baseItem == null)
            {
                return false;
            }
            if (baseItem.ID == itemID)
            {
                if (bNoMaxLimit)
                {
                    if (curStack < MAX_MAX)
                    {
                        curStack++;
                        return true;
                    }
                }
                else
                {
                    if (curStack < baseItem.getCurMaxStack())
                    {
                        curStack++;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lets the extension update with elapsed time; slots without one do nothing.
        /// </summary>
        public void work(float timePass)
        {
            if (itemExt != null)
            {
                itemExt.work(baseItem, timePass);
            }
        }


        /// <summary>
        /// The layout is version byte 0, then the item ID, followed by the extension's data and
        /// curStack. An empty slot writes -1 and nothing more. read consumes the fields in this
        /// order.
        /// </summary>
        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);

            if (baseItem == null)
            {
                io.write(-1);
                return;
            }

            io.write(baseItem.ID);
            itemExt.write(io);
            io.write(curStack);
        }

        public virtual void read(BinReader io)
        {
            byte version = io.readByte();
            Debug.Log("ItemSlot.read for version : " + version);

            int itemID;
            io.read(out itemID);
            Debug.Log("ItemSlot.read for itemID : " + itemID);

            if (itemID != -1)
            {
                // createID sets curStack to 1, which the stored count then overwrites.
                if (createID(itemID) && itemExt != null)
                {
                    itemExt.read(io, baseItem);
                    io.read(out curStack);
                }
                else
                {
                    Debug.Log("ItemSlot.read for createID fail");
                    // When the stored ID cannot be created, item 50 is used instead and its
                    // extension data and count are still read, so the stream stays aligned for
                    // whatever follows this slot.
                    createID(50);
                    itemExt.read(io, baseItem);
                    io.read(out curStack);
                }
            }
            else
            {
                baseItem = null;
                itemExt = null;
            }
            Debug.Log("ItemSlot.read end");
            version++;
        }

        public static void MakeGUI( bool bExtraEmpty, bool bEditCount )
        {
        }

        /// <summary>
        /// Draws an editor row: a popup over ItemTable entries, an optional count field and an
        /// optional goto button. With bExtraEmpty the popup index is offset by one, so table offset
        /// 3 shows as entry 4, and choosing entry 0 gives -1, which clears the slot. Returns true
        /// only when goto was pressed during this call.
        /// </summary>
        public bool makeGUI(bool bExtraEmpty, bool bEditCount, bool bGotoButton, out bool bDelete)
        {
            bDelete = false;
            bool bClickGoto = false;
            int newOffset = 0;
            if (baseItem != null)
            {
                newOffset = ItemTable.theOne.getItemOffsetID(baseItem.ID);
                if (bExtraEmpty)
                {
                    newOffset++;// 額外
                }
            }

            ED_GUI.BeginHorizontal();
            string[] nameIdExt = ItemTable.theOne.getNameID(bExtraEmpty);
            if (bExtraEmpty)
            {
                newOffset = Talribex.Editor.ED_GUI.Popup(newOffset, nameIdExt, 200) - 1;
            }
            else
            {
                newOffset = Talribex.Editor.ED_GUI.Popup(newOffset, nameIdExt, 200);
            }
            if (bEditCount)
            {
                curStack = Talribex.Editor.ED_GUI.IntField(curStack, 40);
            }
            // createID resets curStack to 1, so the edited count is saved here and restored after
            // the item is created or kept.
            int tempCUR_STACK = curStack;

            if (newOffset >= 0)
            {
                if (baseItem == null || baseItem.ID != ItemTable.theOne.getItemOffset(newOffset).ID)
                {
                    createID(ItemTable.theOne.getItemOffset(newOffset).ID);
                }
                curStack = tempCUR_STACK;
            }
            else
            {
                clear();
            }

            if (bGotoButton)
            {
                if (Talribex.Editor.ED_GUI.Button("goto", 60))
                {
                    bClickGoto = true;
                }
            }
            ED_GUI.EndHorizontal();
            return bClickGoto;
        }


        /// <summary>
        /// Set by the owning bag; when true the stack ceiling is MAX_MAX rather than the item's
        /// current max stack. It is not written by write, so whoever reads a slot must set it.
        /// </summary>
        public bool bNoMaxLimit;

        public const int MAX_MAX = 99999;
    }
}
