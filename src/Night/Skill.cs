/*
 * Tracks one learnable skill's level, its cost fields and the action names it unlocks, and builds
 * text-table keys for its name and level descriptions from a group prefix plus the ID. backupLevel
 * and restoreLevel let a caller try upgrades and roll them back, and isLevelChange tells whether
 * the level moved since the last backup. Only maxLevel and curLevel are saved.
 */
using Talribex.IO;

namespace Night
{
    public class Skill
    {
        /// <summary>
        /// Indexed by (int)group, so only the first five group values have a prefix; any higher
        /// value throws.
        /// </summary>
        private static string[] prefixSkill = { "SW", "AX", "DG", "BW", "MS" };
        public int ID;
        public int maxLevel;
        public int curLevel;
        public int costSP;
        public int learnLevel;
        public bool bForceDisable;//強制顯示未學
        public string[] vActName = new string[0];
        public int firstLevelUpPoint = 1;//第一級需要的升級點 第一次學招式需要幾個技能點
        public int preSkillID = -1;//學習本技能，需滿足對於的前置技能
        int backupCurLevel;
        public Skill(int _id, int _preID, string _name, int _maxLevel)
        {
            ID = _id;
            preSkillID = _preID;
            maxLevel = _maxLevel;
        }
        public void backupLevel()
        {
            backupCurLevel = curLevel;
        }
        public bool isLevelChange()
        {
            return backupCurLevel != curLevel;
        }
        public void restoreLevel()
        {
            curLevel = backupCurLevel;
        }
        public void toMax()
        {
            curLevel = maxLevel;
        }
        public string getName(SkillTree.GROUP group)
        {
            // For example, group index 0 with ID 12 looks up "SW12_NAME".
            string str = prefixSkill[(int)group] + ID + "_NAME";
            return Game.itemInfoTable.find(str);
        }
        public string getMainInfo(SkillTree.GROUP group)
        {
            string str = prefixSkill[(int)group] + ID + "_INFO";
            return Game.itemInfoTable.find(str);
        }
        public string getCurLevelInfo(SkillTree.GROUP group)
        {
            // Single-level skills return empty here.
            if (maxLevel == 1)
            {//單級別技能 顯示下一等級等資訊
                return "";
            }
            // Level keys are zero-based: at curLevel 3 this reads "_LEVEL_2" and getNextLevelInfo
            // reads "_LEVEL_3"; at curLevel 0 the key ends in "_LEVEL_-1".
            string str = prefixSkill[(int)group] + ID + "_LEVEL_" + (curLevel - 1);
            return Game.itemInfoTable.find(str);
        }
        public string getNextLevelInfo(SkillTree.GROUP group)
        {
            // At max level there is no next level, so this returns empty.
            if (curLevel + 1 > maxLevel)
            {
                return "";
            }
            string str = prefixSkill[(int)group] + ID + "_LEVEL_" + curLevel;
            return Game.itemInfoTable.find(str);
        }
        /// <summary>
        /// The first level costs firstLevelUpPoint points and each later level costs 1.
        /// </summary>
        public int getNextLeveExpPoint()
        {
            if (curLevel == 0)
            {
                return firstLevelUpPoint;
            }
            else
            {
                return 1;
            }
        }
        public bool isMax()
        {
            return curLevel == maxLevel;
        }
        public bool checkAct(string actName, out bool bCheck)
        {
            for (int i = 0; i < vActName.Length; i++)
            {
                if (vActName[i] == actName)
                {
                    bCheck = true;
                    // bCheck is true when the action is listed, and the action is allowed once the
                    // skill has at least level 1 or SkillTree.bEnableAll is set.
                    return curLevel >= 1 || SkillTree.bEnableAll;
                }
            }
            bCheck = false;
            return false;
        }
        public bool upgrade()
        {
            // At the cap curLevel is left unchanged and false is returned.
            if (curLevel < maxLevel)
            {
                ++curLevel;
                return true;
            }
            return false;
        }
        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);
            io.write(maxLevel);
            io.write(curLevel);
        }
        /// <summary>
        /// Fields must be read in the order write stored them; the version byte is not checked.
        /// </summary>
        public void read(BinReader io)
        {
            byte version;
            io.read(out version);
            io.read(out maxLevel);
            io.read(out curLevel);
        }
    }
}
