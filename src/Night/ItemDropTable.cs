/*
 * Monster drop table loaded once from a resource into lists per monster SID. rollDrop compares one
 * 0–100 roll against every entry for a monster and returns the items that pass; once-only items
 * are recorded by a combined SID and item key so they are never rolled again. That set is cleared
 * for a new game and written to and read from saves, which keeps once-only drops consistent across
 * loads.
 */
using System.Collections.Generic;
using Talribex.IO;

namespace Night
{
    // 怪物掉落表: 每種怪物(SID)會掉的道具, 機率, 是否只掉一次; 已掉過的記在存檔
    public class ItemDropTable
    {
        const string PATH_NAME = "Config/item_drop";

        public class DropInfo
        {
            public int sid;
            public int itemID;
            public float rate;  // 0~100
            public bool bOnce;
        }

        static ItemDropTable _theOne = null;
        /// <summary>
        /// Loaded lazily on first access; if the resource is missing, an empty table is kept and no
        /// monster drops anything.
        /// </summary>
        public static ItemDropTable theOne
        {
            get
            {
                if (_theOne == null)
                {
                    _theOne = new ItemDropTable();
                    BinReader io = File.OpenReadResource(PATH_NAME);
                    if (io != null)
                    {
                        _theOne.read(new ExcelTable(io));
                        io.release();
                    }
                }
                return _theOne;
            }
            set { _theOne = value; }
        }

        Dictionary<int, List<DropInfo>> dDrop = new Dictionary<int, List<DropInfo>>();
        HashSet<long> vDropped = new HashSet<long>();

        // 表格: 第一列是標題, 之後每列 SID, 道具ID, 機率, 只掉一次(1/0)
        public void read(ExcelTable table)
        {
            dDrop.Clear();
            // Stops at the first row whose first cell is null and skips blank ones; a row that
            // does not parse throws and ends the read.
            for (int y = 1; ; y++)
            {
                string sid = table.getString(0, y);
                if (sid == null)
                    break;
                if (sid.Trim().Length == 0)
                    continue;
                DropInfo info = new DropInfo();
                info.sid = int.Parse(sid.Trim());
                info.itemID = int.Parse(table.getString(1, y).Trim());
                // The invariant culture makes "12.5" parse the same in any locale.
                info.rate = float.Parse(table.getString(2, y).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                string once = table.getString(3, y);
                // Only the text "1" marks an item as once-only; a missing or other value means it
                // can drop again.
                info.bOnce = once != null && once.Trim() == "1";
                List<DropInfo> vInfo;
                if (!dDrop.TryGetValue(info.sid, out vInfo))
                {
                    vInfo = new List<DropInfo>();
                    dDrop[info.sid] = vInfo;
                }
                vInfo.Add(info);
            }
        }

        static long key(DropInfo info)
        {
            // Packs SID into the high 32 bits and item ID into the low: SID 3 with item 7 gives
            // 12884901895. The uint cast stops a negative item ID from spreading its sign into the
            // SID bits.
            return ((long)info.sid << 32) | (uint)info.itemID;
        }

        // 還能掉的道具
        public List<int> getMonsterDropItemList(int sid)
        {
            List<int> vItemID = new List<int>();
            List<DropInfo> vInfo;
            if (dDrop.TryGetValue(sid, out vInfo))
            {
                foreach (DropInfo info in vInfo)
                {
                    if (!(info.bOnce && vDropped.Contains(key(info))))
                        vItemID.Add(info.itemID);
                }
            }
            return vItemID;
        }

        // 依機率決定掉落, 傳回掉了的道具
        public List<int> rollDrop(int sid, float rand100)
        {
            List<int> vItemID = new List<int>();
            List<DropInfo> vInfo;
            if (!dDrop.TryGetValue(sid, out vInfo))
                return vItemID;
            foreach (DropInfo info in vInfo)
            {
                if (info.bOnce && vDropped.Contains(key(info)))
                    continue;
                // An entry drops only when the roll is below its rate: rate 25 drops on rolls 0 to
                // just under 25, and rate 0 never drops.
                if (rand100 >= info.rate)
                    continue;
                // Recorded at the moment it drops, so a second roll in the same session cannot
                // give it again.
                if (info.bOnce)
                    vDropped.Add(key(info));
                vItemID.Add(info.itemID);
            }
            return vItemID;
        }

        // 怪物(多為 BOSS)倒下時, 掉的道具直接給主角
        public void doDrop(int sid)
        {
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // One roll is shared by every entry, so the drops go together: with rates 30 and 60, a
            // roll of 40 drops only the 60 item, and any roll under 30 drops both.
            foreach (int itemID in rollDrop(sid, UnityEngine.Random.Range(0f, 100f)))
            {
                // When the main object is not a Hero, the roll still runs and once-only items are
                // still recorded, but nothing is added.
                if (hero != null)
                    hero.addItem(itemID);
            }
        }

        public void toNewGame()
        {
            vDropped.Clear();
        }

        public void writeSave(BinWriter io)
        {
            byte version = 0;
            io.write(version);
            // Format: version byte, count, then each key; readSave reads them in this order.
            io.write(vDropped.Count);
            foreach (long k in vDropped)
                io.write(k);
        }

        public void readSave(BinReader io)
        {
            // Cleared first, so a load replaces the record of dropped items rather than merging
            // into it.
            vDropped.Clear();
            byte version = io.readByte();
            int count;
            io.read(out count);
            for (int i = 0; i < count; i++)
            {
                long k;
                io.read(out k);
                vDropped.Add(k);
            }
        }
    }
}
