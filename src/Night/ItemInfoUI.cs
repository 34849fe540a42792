/*
 * Builds the item detail panel. ItemKeyUI.INIT_TABLE loads a static table from the weapon-action
 * sheet that maps item IDs to an action label, which ItemKeyUI shows or hides. ItemInfoUI
 * instantiates the panel prefab, and update fills it from an ItemSlot: name, description, bag
 * count over max stack, price, icon, a type icon, attribute text and warehouse count. Static
 * helpers build translated item names and descriptions from Game.itemInfoTable, adding "+level"
 * prefixes for equipment. INIT_TABLE must run before any update that searches the action table.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;
using Talribex.Item;
using System;
using TMPro;
using Talribex.Text;
namespace Night
{
    /// <summary>
    /// One row of the weapon-action table: an item ID, an action name key and three key columns.
    /// </summary>
    internal class ItemKeyInfo
    {
        public int itemID;
        private string actName;
        private string keyA;
        private string keyB;
        private string keyC;
        public ItemKeyInfo(int _itemID, string _keyA, string _keyB, string _keyC,
                                              string _actName)
        {
            itemID = _itemID;
            // Removes carriage returns from the action name so makeStr looks up the bare key.
            actName = _actName.Replace("\r", "");
            keyA = _keyA;
            keyB = _keyB;
            keyC = _keyC;
            keyC = keyC.Replace("\r", "");
        }

        public String makeStr()
        {

            // Returns only the translated action name; the key fields are not part of the label.
            return TextTrans.Find(actName);
        }

        private String makeKeyStr(KeyMan.CMD cmd)
        {
            // Maps movement commands to arrow glyphs and the two attack commands to translated
            // labels; any other command gives an empty string.
            if (cmd == KeyMan.CMD.MOVE_LEFT)
                return "←";
            else if (cmd == KeyMan.CMD.MOVE_RIGHT)
                return "→";
            else if (cmd == KeyMan.CMD.UP)
                return "↑";
            else if (cmd == KeyMan.CMD.DOWN)
                return "↓";
            else if (cmd == KeyMan.CMD.ATTACK)
                return TextTrans.Find("攻擊");
            else if (cmd == KeyMan.CMD.SPECIAL_ATTACK)
                return TextTrans.Find("重攻擊");
            return "";
        }

    }
    public class ItemKeyUI
    {
        GameObject goGroup = null;
        TextMeshPro tmSkillKey;

        /// <summary>
        /// Shared by all ItemKeyUI instances; null until INIT_TABLE runs.
        /// </summary>
        static List<ItemKeyInfo> vItemkeyInfo = null;

        public static void INIT_TABLE()
        {
            // A second call reuses and clears the list, so reloading replaces rows instead of
            // appending duplicates.
            if (vItemkeyInfo == null)
                vItemkeyInfo = new List<ItemKeyInfo>();
            else
            {
                vItemkeyInfo.Clear();
            }
            // Reading starts at row 2, so row 1 is never read. For index 2 the cells are B2 (item
            // ID), C2 (action name) and D2 to F2 (keys A to C).
            int index = 2;
            while (true)
            {
                int itemID = FormulaTable.theOne.excelTableWeaponAct.getInt("B" + index);
                // The first row whose column B reads 0 ends the table, so rows after a gap or a
                // zero ID are never loaded.
                if (itemID == 0)
                    break;
                vItemkeyInfo.Add(new ItemKeyInfo(itemID,
                                FormulaTable.theOne.excelTableWeaponAct.getString("D" + index),
                                FormulaTable.theOne.excelTableWeaponAct.getString("E" + index),
                                FormulaTable.theOne.excelTableWeaponAct.getString("F" + index),
                                FormulaTable.theOne.excelTableWeaponAct.getString("C" + index)));

                index++;
            }
        }

        public ItemKeyUI(GameObject _goGroup)
        {
            goGroup = _goGroup;
            tmSkillKey = UnityUtility.findChildR(goGroup, "SKILL_KEY").GetComponent<TextMeshPro>();
        }

        private ItemKeyInfo getInfo(ItemSlot slot)
        {
            if (slot == null)
                return null;
            if (slot.baseItem == null)
                return null;
            // Linear search; with duplicate IDs the earliest row wins. INIT_TABLE must have run
            // first, or the list is null.
            for (int index = 0; index < vItemkeyInfo.Count; ++index)
            {
                if (vItemkeyInfo[index].itemID == slot.baseItem.ID)
                {
                    return vItemkeyInfo[index];
                }
            }
            return null;
        }
        public void update(ItemSlot slot)
        {
            ItemKeyInfo info = getInfo(slot);
            if (info == null)
            {
                // Empty slots and items without a table entry hide the whole skill label.
                goGroup.SetActive(false);
                return;
            }
            else
            {
                goGroup.SetActive(true);
                tmSkillKey.text = info.makeStr();
            }
        }
    }
    public class ItemInfoUI
    {
        /// <summary>
        /// Values 0 to 13 index both goItemType and vTypeName, so their orders must match. NULL
        /// (-1) matches no index and hides every type icon.
        /// </summary>
        public enum ICON_TYPE
        {
            NULL = -1,
            COMSUME = 0,
            SPELL = 1,
            FORGE = 2,
            QUEST = 3,
            SWORD = 4,
            AXE = 5,
            DAGGER = 6,
            BOW = 7,
            HELMET = 8,
            MASK = 9,
            GARB = 10,
            GLOVES = 11,
            BOOTS = 12,
            RING = 13,
            COUNT = 14,
        }
        /// <summary>
        /// Child names of the type icons, in ICON_TYPE order.
        /// </summary>
        String[] vTypeName = {"Consumables", "Spell", "Forge", "Quest",
            "Sword", "Axe", "Dagger", "Bow","Helmet","Mask","Garb",
            "Gloves","Boots","Ring"};
        TextMeshPro tmCurItemName;
        TextMeshPro tmCurItemCount;
        TextMeshPro tmCurItemMoney;
        TextMeshPro tmCurItemInfo;
        TextMeshPro tmItemAttribInfo;
        TextMeshPro tmWareHouseCount;
        GameObject[] goItemType;
        Icon2D curItemIcon;
        GameObject goGroup = null;
        const int MAX_ATTRIB_COUNT = 10;
        /// <summary>
        /// True shows the description text, false shows the attribute text; the two are never shown
        /// together.
        /// </summary>
        bool bShowInfo = true;
        public ItemInfoUI(GameObject goParent, bool bShowAmount, int noUse, float localZ)
        {
            UnityEngine.Object prefab = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_FULL, "UI/UI_FULL/ITEM_INFO");
            goGroup = GameObject.Instantiate(prefab) as GameObject;
            goGroup.transform.parent = goParent.transform;
            // Parented first, so localZ is relative to goParent.
            goGroup.transform.localPosition = new Vector3(goGroup.transform.localPosition.x, goGroup.transform.localPosition.y, localZ);
            tmCurItemName = getTextMeshPro("NAME");
            tmWareHouseCount = getTextMeshPro("WARE_HOUSE_COUNT");
            // The description is found by a component search rather than through getTextMeshPro.
            tmCurItemInfo = UnityUtility.findComponentR<TextMeshPro>(goGroup, "INFO");
            tmWareHouseCount.text = "";

            tmCurItemCount = getTextMeshPro("COUNT");
            tmCurItemMoney = getTextMeshPro("MONEY");
            curItemIcon = getIcon2D("ICON");
            tmItemAttribInfo = getTextMeshPro("ATTRIB_INFO");
            goItemType = new GameObject[(int)ICON_TYPE.COUNT];
            // Finds one type-icon object per ICON_TYPE value by its child name.
            for (int index = 0; index < (int)ICON_TYPE.COUNT; ++index)
            {
                goItemType[index] = UnityUtility.findChildR(goGroup, vTypeName[index]);
            }
            itemKeyUI = new ItemKeyUI(UnityUtility.findChildR(goGroup, "SKILL"));
            tmCurItemCount.gameObject.SetActive(true);
        }

        private void setInfoMode()
        {
            bShowInfo = true;
            _updateAttribInfo();
        }
        void _updateAttribInfo()
        {
            if (bShowInfo)
            {
                tmCurItemInfo.gameObject.SetActive(true);
                tmItemAttribInfo.gameObject.SetActive(false);
            }
            else
            {
                tmCurItemInfo.gameObject.SetActive(false);
                tmItemAttribInfo.gameObject.SetActive(true);
            }
        }
        public void toggleAttribInfo()
        {
            bShowInfo = !bShowInfo;
            _updateAttribInfo();
        }

        public static ICON_TYPE getIconType(ItemSlot slot)
        {
            if (slot == null)
                return ICON_TYPE.NULL;
            if (slot.baseItem == null)
                return ICON_TYPE.NULL;
            // Assumes baseItem is an ItemNight. The SUB value picks the icon, and arrows share the
            // bow icon.
            ItemNight item = slot.baseItem as ItemNight;
            if (item.sub == ItemNight.SUB.COMSUME)
                return ICON_TYPE.COMSUME;
            else if (item.sub == ItemNight.SUB.SPELL)
            {
                return ICON_TYPE.SPELL;
            }
            else if (item.sub == ItemNight.SUB.MATERIAL)
            {
                return ICON_TYPE.FORGE;
            }
            else if (item.sub == ItemNight.SUB.QUEST)
            {
                return ICON_TYPE.QUEST;
            }
            else if (item.sub == ItemNight.SUB.ARROW)
            {
                return ICON_TYPE.BOW;
            }
            else if (item.sub == ItemNight.SUB.EQUIPMENT)
            {
                // Equip position is tested before weapon type, and only RING_0 maps to the ring
                // icon; equipment that matches neither falls through to NULL.
                if (item.equipPos == Talribex.UnitAttrib.EQUIP_POS.HELMET)
                    return ICON_TYPE.HELMET;
                else if (item.equipPos == Talribex.UnitAttrib.EQUIP_POS.MASK)
                    return ICON_TYPE.MASK;
                else if (item.equipPos == Talribex.UnitAttrib.EQUIP_POS.CLOTH)
                    return ICON_TYPE.GARB;
                else if (item.equipPos == Talribex.UnitAttrib.EQUIP_POS.GLOVES)
                    return ICON_TYPE.GLOVES;
                else if (item.equipPos == Talribex.UnitAttrib.EQUIP_POS.BOOTS)
                    return ICON_TYPE.BOOTS;
                else if (item.equipPos == Talribex.UnitAttrib.EQUIP_POS.RING_0)
                    return ICON_TYPE.RING;
                else if (item.weapon == ItemNight.WEAPON.SWORD)
                    return ICON_TYPE.SWORD;
                else if (item.weapon == ItemNight.WEAPON.AXE)
                    return ICON_TYPE.AXE;
                else if (item.weapon == ItemNight.WEAPON.DAGGER)
                    return ICON_TYPE.DAGGER;
                else if (item.weapon == ItemNight.WEAPON.BOW)
                    return ICON_TYPE.BOW;
            }
            return ICON_TYPE.NULL;
        }


        public static string TransItemNameLevel_PlusOne(ItemSlot slot)
        {
            ItemNight item = slot.baseItem as ItemNight;
            // Shows the next level, capped at 7: level 3 gives "+4 Name", and level 6 or higher
            // gives "+7 Name". The slot needs a non-null baseItem and itemExt.
            int nLevel = ((ItemExt)slot.itemExt).level + 1;
            if (nLevel > 7)
                nLevel = 7;
            // Only equipment gets the level prefix.
            if (item.sub == ItemNight.SUB.EQUIPMENT)
                return "+" + nLevel + " " + TransItemName(item);
            else
                return TransItemName(item);
        }
        public static string TransItemNameLevelElement(ItemSlot slot, ItemNight.ELEMENT useElement)
        {
            ItemNight item = slot.baseItem as ItemNight;
            ItemExt itemExt = (ItemExt)slot.itemExt;
            // A base item that is missing or not an ItemNight gives an empty name.
            if (item == null)
                return "";
            String strPre;
            strPre = slot.getPreName();
            // For equipment, the slot's prefix name is translated and followed by a space when
            // non-empty. Level 2 with prefix P gives "+2 P Name", and level 0 drops the "+N "
            // part. Other items show only the base name.
            if (item.sub == ItemNight.SUB.EQUIPMENT)
            {
                strPre = TextTrans.Find(strPre);
                if (strPre != "")
                    strPre += " ";
                if (itemExt.level == 0)
                    return strPre + TransItemName(item);
                else return "+" + itemExt.level + " " + strPre + TransItemName(item);
            }
            else return TransItemName(item);
        }
        public static String TransItemNameLevel(int itemID)
        {
            // Unknown IDs give an empty string; this overload adds no level or prefix.
            BaseItem baseItem = ItemTable.theOne.getBaseItem(itemID);
            if (baseItem != null)
                return TransItemName(baseItem);
            return "";
        }
        public static string TransItemNameLevel(ItemSlot slot)
        {
            return TransItemNameLevelElement(slot, ItemNight.ELEMENT.NULL);
        }
        public static string TransItemNameLevel(ItemSlot slot, ItemNight.ELEMENT useElement)
        {
            return TransItemNameLevelElement(slot, useElement);
        }
        public static String TransItemName(BaseItem baseItem)
        {
            // The name key is the item ID followed by "A": ID 1203 gives "1203A". Descriptions use
            // "B" instead.
            return Game.itemInfoTable.find(baseItem.ID + "A");
        }
        public static String TransItemInfo(BaseItem baseItem)
        {
            String str = Game.itemInfoTable.find(baseItem.ID + "B");
            // Drops carriage returns and turns the two-character sequence backslash-n stored in
            // the table into real line breaks.
            str = str.Replace("\r", "");
            str = str.Replace("\\n", "\n");
            return str;
        }
        public void show(bool b)
        {
            goGroup.SetActive(b);
        }

        public Icon2D getIcon2D(String childName)
        {
            return new Icon2D(goGroup, childName);
        }
        public TextMesh getTextMesh(String childName)
        {
            return UnityUtility.findChildR(goGroup, childName).GetComponent<TextMesh>();
        }

        public TextMeshPro getTextMeshPro(String childName)
        {
            // Uses the TextMeshPro on the named child itself, or else the first one found beneath
            // it.
            GameObject go = UnityUtility.findChildR(goGroup, childName);
            TextMeshPro tmp = go.GetComponent<TextMeshPro>();
            if (tmp != null)
                return tmp;
            return go.GetComponentInChildren<TextMeshPro>();
        }

        ItemKeyUI itemKeyUI;

        private void updateAttrib(ItemSlot slot)
        {
            if (slot != null)
            {
                // Switches the text component, separately from the game object that
                // _updateAttribInfo turns on and off.
                tmItemAttribInfo.enabled = true;
                String str = slot.getAllLevelAttribInfo(true);
                tmItemAttribInfo.text = str;
            }
            else
            {
                tmItemAttribInfo.enabled = false;
            }
        }

        private void updteTypeIcon(ItemSlot slot)
        {
            ICON_TYPE type = ItemInfoUI.getIconType(slot);

            for (int index = 0; index < (int)ICON_TYPE.COUNT; ++index)
            {
                // Activates only the icon that matches the slot's type.
                goItemType[index].SetActive(type == (ICON_TYPE)index);
            }
        }

        public void update(ItemSlot slot)
        {
            ItemNight item = null;
            // item stays null for a null or empty slot, which selects the clearing branch below.
            if (slot != null)
            if (slot.bEmpty == false)
                item = (ItemNight)slot.baseItem;
            // These helpers get the slot even when it is empty and do their own null checks.
            itemKeyUI.update(slot);
            updteTypeIcon(slot);
            updateAttrib(slot);
            // Reasserts which of description and attribute text is visible.
            _updateAttribInfo();
            // Assumes the main object is a Hero; it is dereferenced only when an item is shown.
            Hero mainHero = Game.theOne.curStage.getMainObj() as Hero;
            if (item != null)
            {
                // The warehouse count comes from the main hero's warehouse and is blank when no
                // item is shown.
                tmWareHouseCount.text = mainHero.wareHouse.getItemCount(item.ID, true).ToString();
            }
            else
                tmWareHouseCount.text = "";
            if (item != null)
            {
                tmCurItemName.text = TransItemNameLevel(slot);
                String str = TransItemInfo(item);
                tmCurItemInfo.text = TextTrans.Find(str);
                int counter = mainHero.itemBag.getItemCount(item.ID, false);
                // Items with a max stack of 1 never show more than one: two copies display as
                // "1/1".
                if (item.getCurMaxStack() == 1 && counter > 1)
                    counter = 1;
                tmCurItemCount.text = counter + "/" + item.getCurMaxStack();
                // The price shown is the item's oriPrice.
                tmCurItemMoney.text = "" + item.oriPrice;
                curItemIcon.setIcon(slot.getIconPathNameB());
            }
            else
            {
                // An empty slot clears every text and the icon.
                tmCurItemName.text = "";
                tmCurItemInfo.text = "";
                tmCurItemCount.text = "";
                tmCurItemMoney.text = "";
                curItemIcon.setIcon(null);
            }
        }
    }
}
