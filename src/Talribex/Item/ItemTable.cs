/*
 * Loads the item definitions from the Config/item_table resource on the first access to theOne,
 * and finds them by ID through a dictionary of list offsets. The data is a version byte, a count,
 * then each item's own data. read sets BaseItem's create function to build Night.ItemNight, then
 * calls BaseItem.createItem for each item. The static GetAll helpers filter the loaded list by
 * item sub type and return IDs in file order.
 */
using System.Collections.Generic;
using Talribex.IO;

namespace Talribex.Item
{
    // 道具表: 所有道具的定義, 依 ID 查找; 第一次用到時從 Resources 讀入
    public class ItemTable
    {
        const string PATH_NAME = "Config/item_table";

        static ItemTable _theOne = null;
        public static ItemTable theOne
        {
            get
            {
                if (_theOne == null)
                {
                    _theOne = new ItemTable();
                    BinReader io = File.OpenReadResource(PATH_NAME);
                    // A missing resource still leaves an empty table cached in _theOne, so the
                    // load is not tried again and lookups return null or -1.
                    if (io != null)
                    {
                        _theOne.read(io);
                        io.release();
                    }
                }
                return _theOne;
            }
            set { _theOne = value; }
        }

        List<BaseItem> vItem = new List<BaseItem>();
        Dictionary<int, int> dOffset = new Dictionary<int, int>();

        public void read(BinReader io)
        {
            BaseItem.setCreateFunc(() => new Night.ItemNight(0));
            vItem.Clear();
            dOffset.Clear();
            byte version = io.readByte();
            int count;
            io.read(out count);
            for (int i = 0; i < count; i++)
            {
                BaseItem item = BaseItem.createItem();
                item.read(io);
                // A duplicate ID keeps both items in the list, but the dictionary points at the
                // later one.
                dOffset[item.ID] = vItem.Count;
                vItem.Add(item);
            }
        }

        public BaseItem getBaseItem(int id)
        {
            int offset;
            if (dOffset.TryGetValue(id, out offset))
                return vItem[offset];
            return null;
        }

        public int getItemOffsetID(int id)
        {
            int offset;
            if (dOffset.TryGetValue(id, out offset))
                return offset;
            return -1;
        }

        /// <summary>
        /// offset must be between 0 and the item count minus one, as getItemOffsetID returns for a
        /// known ID.
        /// </summary>
        public BaseItem getItemOffset(int offset)
        {
            return vItem[offset];
        }

        // 編輯器下拉選單用: "ID 名稱", bExtraEmpty 時第一項為空
        public string[] getNameID(bool bExtraEmpty)
        {
            // With bExtraEmpty, list item i becomes entry i + 1 here; for example, offset 0 lands
            // in vName[1].
            int first = bExtraEmpty ? 1 : 0;
            string[] vName = new string[vItem.Count + first];
            if (bExtraEmpty)
                vName[0] = "無";
            for (int i = 0; i < vItem.Count; i++)
                vName[i + first] = vItem[i].ID + " " + vItem[i].name;
            return vName;
        }

        static List<int> getAll(System.Predicate<Night.ItemNight> fn)
        {
            List<int> vID = new List<int>();
            foreach (BaseItem item in theOne.vItem)
            {
                Night.ItemNight itemN = item as Night.ItemNight;
                if (itemN != null && fn(itemN))
                    vID.Add(item.ID);
            }
            return vID;
        }

        public static List<int> GetAllItem()
        {
            return getAll(item => true);
        }

        public static List<int> GetAllEquipment()
        {
            return getAll(item => item.sub == Night.ItemNight.SUB.EQUIPMENT);
        }

        public static List<int> GetAllConsume()
        {
            return getAll(item => item.sub == Night.ItemNight.SUB.COMSUME || item.sub == Night.ItemNight.SUB._POTION);
        }
    }
}
