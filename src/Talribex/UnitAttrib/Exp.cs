/*
 * ExpTable loads per-level experience requirements from a text file, one number per line after a
 * header line. LevelExp uses a shared static instance of it to turn accumulated experience into
 * levels. LevelExp.Init has to run before any level method, since they read expTable without a
 * null check. Gaining a level subtracts that level's requirement from curExp, levelDown adds the
 * previous requirement back, and write/read store level and experience after a version byte.
 */
using Talribex.Editor;
using Talribex.IO;
using System;
using UnityEngine;

namespace Talribex.UnitAttrib
{
    /// <summary>
    /// 本身不會讀檔, 需要由 遊戲自行讀檔呼叫 
    /// </summary>
    public class ExpTable
    {
        public static string FILE_NAME = "經驗值表.tsv";
        /// <summary>
        /// Indexed by current level; stays null until a read succeeds.
        /// </summary>
        private long[] vExp;

        /// <summary>
        /// The number of table rows, or a large value when no table was loaded.
        /// </summary>
        public int maxLevel
        {
            get
            {
                if (vExp != null)
                    return vExp.Length;
                else
                    return 99999999;

            }
        }
        public virtual long getRequireExp(int curLevel)
        {
            if (vExp == null)
                return 99999999999999;


            // The level is clamped into the table, so levels past the end reuse the last
            // requirement; a table with zero rows makes the index -1 and throws.
            if (curLevel < 0)
                curLevel = 0;
            if (curLevel >= vExp.Length)
                curLevel = vExp.Length - 1;


            return vExp[curLevel];
        }

        public void read()
        {
            // When no reader comes back, vExp stays null and the large sentinel requirements
            // apply.
            BinReader br = FormulaTable.copyDownLoadFileToConfigAndRead(FILE_NAME);
            if (br != null)
            {
                read(br);
                br.release();
            }
        }

        //讀取
        private void read(BinReader io)
        {
            string str = io.readAllString();
            io.release();

            string[] lines = str.Split('\n');
            // One row per line after the first, which is skipped as a header; "Exp\n100\n250\n"
            // splits into four lines, giving three rows, the last from the empty text after the
            // trailing newline. A row that fails to parse is logged and keeps 0.
            vExp = new long[lines.Length - 1];
            for (int n = 0; n < vExp.Length; n++)
            {
                try
                {
                    vExp[n] = Parse.Long(lines[n + 1]);
                }
                catch
                {
                    Debug.Log("ExpTable import fail : " + lines[n + 1]);
                    continue;
                }
            }
        }

    }
    //等級經驗值
    public class LevelExp
    {
        /// <summary>
        /// Shared by every LevelExp instance; set once by Init.
        /// </summary>
        public static ExpTable expTable;

        public int curLevel;
        public long curExp;

        public void copyTo(LevelExp le)
        {
            le.curLevel = curLevel;
            le.curExp = curExp;
        }

        public static void Init()
        {
            if (expTable == null)
            {
                expTable = new ExpTable();
                expTable.read();
            }
        }

        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);
            io.write(curLevel);
            io.write(curExp);
        }

        public void read(BinReader io)
        {
            byte version = io.readByte();
            io.read(out curLevel);
            io.read(out curExp);
        }

        public long getNextLevelExp()
        {
            return expTable.getRequireExp(curLevel);
        }
        //會升級
        public bool doLevelUp()
        {
            // No levelling happens once curLevel has reached maxLevel.
            if (curLevel >= expTable.maxLevel)
                return false;

            bool bUpgrade = false;
            long rExp = getNextLevelExp();

            // Can gain several levels at once. Example: level 1, curExp 350, requirements 100 at
            // index 1 and 200 at index 2: 350-100 leaves 250 at level 2, then 250-200 leaves 50 at
            // level 3.
            do
            {
                if (curExp >= rExp)
                {
                    bUpgrade = true;
                    curExp -= rExp;//用減的比較保險
                    curLevel++;
                    rExp = getNextLevelExp();
                }
                else
                    break;

            } while (curExp >= rExp && curLevel < expTable.maxLevel);

            return bUpgrade;
        }

        public void levelDown()
        {
            if (curLevel < 1)
                return;

            // The requirement at curLevel-1 is the amount doLevelUp subtracted when leaving that
            // level, so this undoes one level-up exactly.
            long targetExp = expTable.getRequireExp(curLevel - 1);
            curExp += targetExp;
            curLevel--;
        }

        //會升級
        public bool addExp(long exp)
        {
            // A negative amount lowers curExp, possibly below zero, but never lowers the level.
            curExp += exp;
             return doLevelUp();
        }

        public void makeGUI()
        {
            ED_GUI.LabelField("匯入經驗值表,請使用LoadFormjula");
        }
    }

}
