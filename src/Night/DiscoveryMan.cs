/*
 * Records which view cells the hero has visited, as a set of packed cell keys per stage ID, and
 * saves or loads them as a versioned binary block. Cells outside the stage bounds are ignored.
 * Adding a cell twice has no effect, because each stage's cells are kept in a hash set.
 */
using System.Collections.Generic;
using Talribex.IO;

namespace Night
{
    // 地圖探索: 記下每個關卡主角到過的畫面格
    public class DiscoveryMan
    {
        Dictionary<string, HashSet<int>> dStageCell = new Dictionary<string, HashSet<int>>();

        static int cellKey(int x, int y)
        {
            // Packs y into the high 16 bits and the low 16 bits of x, so (3, 2) gives 0x00020003.
            // The bounds check in setViewCell keeps both values non-negative.
            return (y << 16) | (x & 0xFFFF);
        }

        // 主角所在的畫面格 (x, y), 關卡大小 sizeX * sizeY 格
        public void setViewCell(string stageID, int x, int y, int sizeX, int sizeY)
        {
            if (x < 0 || y < 0 || x >= sizeX || y >= sizeY)
                return;
            HashSet<int> vCell;
            if (!dStageCell.TryGetValue(stageID, out vCell))
            {
                vCell = new HashSet<int>();
                dStageCell[stageID] = vCell;
            }
            vCell.Add(cellKey(x, y));
        }

        public bool isDiscovered(string stageID, int x, int y)
        {
            HashSet<int> vCell;
            return dStageCell.TryGetValue(stageID, out vCell) && vCell.Contains(cellKey(x, y));
        }

        public int getCurTotalCell()
        {
            int count = 0;
            // Counts cells across every recorded stage, not only the current one.
            foreach (HashSet<int> vCell in dStageCell.Values)
                count += vCell.Count;
            return count;
        }

        public void clear()
        {
            dStageCell.Clear();
        }

        public void write(BinWriter io)
        {
            // The layout is a version byte and the stage count, then for each stage its ID, its
            // cell count and each packed key. read expects exactly this order.
            byte version = 0;
            io.write(version);
            io.write(dStageCell.Count);
            foreach (KeyValuePair<string, HashSet<int>> kv in dStageCell)
            {
                io.write(kv.Key);
                io.write(kv.Value.Count);
                foreach (int key in kv.Value)
                    io.write(key);
            }
        }

        public void read(BinReader io)
        {
            // Clears first, so a load replaces the recorded cells rather than merging with them.
            dStageCell.Clear();
            byte version = io.readByte();
            int stageCount = io.readInt();
            for (int i = 0; i < stageCount; i++)
            {
                string stageID = io.readString();
                HashSet<int> vCell = new HashSet<int>();
                int count = io.readInt();
                for (int j = 0; j < count; j++)
                    vCell.Add(io.readInt());
                dStageCell[stageID] = vCell;
            }
        }
    }
}
