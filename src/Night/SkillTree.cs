/*
 * Holds the hero's skill levels in five groups and turns them into values from FormulaTable. The
 * constructor builds one Skill per vMaxLevel entry and publishes itself as theOne. Getters read a
 * level through getSkillLevel, where bEnableAll lifts unlearned skills to their maximum. They then
 * index a FormulaTable array with at, which clamps the level to the array's last entry. write and
 * read store the levels group by group, and read keeps this tree's maximums over the saved ones.
 */
using System;
using Talribex.IO;
using Talribex.ActSystem;

namespace Night
{
    // 主角的技能樹: 五組技能, 每個技能的等級決定 FormulaTable 裡取用的倍率
    public class SkillTree
    {
        /// <summary>
        /// Groups are indexed by (int)GROUP, so this order must match vMaxLevel's rows and the save
        /// layout.
        /// </summary>
        public enum GROUP { SWORD, AXE, DAGGER, BOW, MISC, COUNT };

        public static SkillTree theOne = null;
        public static bool bEnableAll = false;

        // 每組技能的最高等級, 依 FormulaTable 的表格長度
        static readonly int[][] vMaxLevel =
        {
            new int[] { 3, 1, 3, 2, 2, 1, 1, 1, 2, 3, 3, 1 },
            new int[] { 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3 },
            new int[] { 3, 3, 3, 3, 1, 3, 3, 3, 1, 3, 3, 3 },
            new int[] { 2, 1, 1, 3, 1, 3, 1, 3, 2, 1 },
            new int[] { 3, 3, 3, 3, 3, 2, 2, 1, 3, 3, 3, 3, 3, 3, 3, 2, 3, 3, 1 },
        };

        public Skill[] vSwordSkill;
        public Skill[] vAxeSkill;
        public Skill[] vDaggerSkill;
        public Skill[] vBowSkill;
        public Skill[] vMiscSkill;
        /// <summary>
        /// Shares its rows with the five public arrays, so a change made through either is seen by
        /// both.
        /// </summary>
        Skill[][] vGroup;

        // 已花掉的技能點
        public int usedPoint
        {
            get
            {
                // A learned skill costs firstLevelUpPoint for level 1 plus 1 for each level above
                // it; firstLevelUpPoint 2 at level 3 counts 4. Unlearned skills count 0.
                int point = 0;
                for (int g = 0; g < vGroup.Length; g++)
                    for (int i = 0; i < vGroup[g].Length; i++)
                        if (vGroup[g][i].curLevel > 0)
                            point += vGroup[g][i].firstLevelUpPoint + vGroup[g][i].curLevel - 1;
                return point;
            }
        }

        public string[] vAirAttack1Name = { "空中/攻擊/第一段" };
        public string[] vAirAttack2Name = { "空中/攻擊/第二段" };
        public string[] vAirAttack3Name = { "空中/攻擊/第三段/起始" };

        public SkillTree()
        {
            vGroup = new Skill[(int)GROUP.COUNT][];
            for (int g = 0; g < vGroup.Length; g++)
            {
                // Row g of vMaxLevel gives group g's skill count and each skill's maximum level:
                // 12, 12, 12, 10 and 19 skills in GROUP order.
                int[] vMax = vMaxLevel[g];
                vGroup[g] = new Skill[vMax.Length];
                for (int i = 0; i < vMax.Length; i++)
                    vGroup[g][i] = new Skill(i, -1, "", vMax[i]);
            }
            vSwordSkill = vGroup[(int)GROUP.SWORD];
            vAxeSkill = vGroup[(int)GROUP.AXE];
            vDaggerSkill = vGroup[(int)GROUP.DAGGER];
            vBowSkill = vGroup[(int)GROUP.BOW];
            vMiscSkill = vGroup[(int)GROUP.MISC];
            // theOne points to the most recently constructed tree.
            theOne = this;
        }

        public Skill getSkill(GROUP group, int id)
        {
            return vGroup[(int)group][id];
        }

        // 全開時視為最高等級
        public int getSkillLevel(GROUP group, int id)
        {
            Skill skill = vGroup[(int)group][id];
            // Only unlearned skills are lifted: with bEnableAll, a skill at level 0 with max 3
            // reads 3, while one at level 1 still reads 1.
            if (bEnableAll && skill.curLevel == 0)
                return skill.maxLevel;
            return skill.curLevel;
        }

        public bool checkSkillLevel(GROUP group, int id)
        {
            return getSkillLevel(group, id) > 0;
        }

        public bool checkAct(GROUP group, string actName, out bool bCheck)
        {
            Skill[] vSkill = vGroup[(int)group];
            for (int i = 0; i < vSkill.Length; i++)
            {
                // The first skill that reports bCheck decides the result; if none does, bCheck is
                // false and the method returns false.
                bool bOk = vSkill[i].checkAct(actName, out bCheck);
                if (bCheck)
                    return bOk;
            }
            bCheck = false;
            return false;
        }

        public void reset()
        {
            // Only current levels are cleared; maximum levels stay.
            for (int g = 0; g < vGroup.Length; g++)
                for (int i = 0; i < vGroup[g].Length; i++)
                    vGroup[g][i].curLevel = 0;
        }

        static float at(float[] v, int level)
        {
            // Levels past the array's end reuse its last value, so level 5 on a 4-entry table
            // reads v[3]. Level 0 reads v[0], which is what every getter calling at directly
            // returns for an unlearned skill.
            return v[Math.Min(level, v.Length - 1)];
        }

        static int at(int[] v, int level)
        {
            return v[Math.Min(level, v.Length - 1)];
        }

        // 沒學的招式傷害倍率為 0 (招式不能出)
        float actRate(float[] v, GROUP group, int id)
        {
            int level = getSkillLevel(group, id);
            // Unlike at, an unlearned skill gives 0 here even if the table's first entry is not 0.
            return level == 0 ? 0f : at(v, level);
        }

        int sword(int id) { return getSkillLevel(GROUP.SWORD, id); }
        int axe(int id) { return getSkillLevel(GROUP.AXE, id); }
        int dagger(int id) { return getSkillLevel(GROUP.DAGGER, id); }
        int bow(int id) { return getSkillLevel(GROUP.BOW, id); }
        int misc(int id) { return getSkillLevel(GROUP.MISC, id); }

        static FormulaTable F { get { return FormulaTable.theOne; } }

        // ===== 劍 =====
        public bool canHitArrow() { return sword(1) > 0; }
        public int getSwordSkill2HitCounter() { return (int)at(F.vSword2A, sword(2)); }
        public int getSwordSkill3ExtCut() { return at(F.vSword3, sword(3)); }
        public void getSwordSkill4FrameDmgRate(out int beginFrame, out int endFrame, out float atkRate)
        {
            int level = sword(4);
            beginFrame = 0;
            // beginFrame is always 0; only the end frame and the rate depend on level.
            endFrame = at(F.vSword4A, level);
            atkRate = at(F.vSword4B, level);
        }
        public float getSwordSkill5DmgRate_HurtGate(out int atkCut)
        {
            int level = sword(5);
            atkCut = at(F.vSword5B, level);
            return at(F.vSword5A, level);
        }
        public float getSwordSkill6DmgRate() { return at(F.vSword6, sword(6)); }
        public bool isBlockFast() { return sword(7) > 0; }
        public void getSwordSkill8Frame(out int beginFrame, out int endFrame)
        {
            int level = sword(8);
            // The table values are times and are converted to frames with ActEvent.timeToFrame.
            beginFrame = ActEvent.timeToFrame(at(F.vSword8A, level));
            endFrame = ActEvent.timeToFrame(at(F.vSword8B, level));
        }
        public bool isAutoFightBack() { return sword(11) > 0; }
        public float getSwordSkill11Time() { return at(F.vSword11, sword(11)); }

        // ===== 斧 =====
        public int getAxeSkill0ExtSP() { return at(F.vAxe0, axe(0)); }
        public float getAxeSkill2TimeRate() { return at(F.vAxe2, axe(2)); }
        public float getAxeSkill3DecTime() { return at(F.vAxe3, axe(3)); }
        public float getAxeSkill4AtkRate() { return actRate(F.vAxe4, GROUP.AXE, 4); }
        public float getAxeSkill5AtkRate() { return actRate(F.vAxe5, GROUP.AXE, 5); }
        // 傳回受傷倍率, atkRate 為第四段的攻擊倍率
        public float getAxeSkill6AtkDmgBeHurtRate(out float atkRate, string curActName)
        {
            int level = axe(6);
            atkRate = at(F.vAxe6A, level);
            return at(F.vAxe6B, level);
        }
        public float getAxeSkill7HurtTime() { return at(F.vAxe7, axe(7)); }
        public float getAxeSkill8AtkRate() { return actRate(F.vAxe8, GROUP.AXE, 8); }
        public float getAxeSkill9AtkRate() { return actRate(F.vAxe9, GROUP.AXE, 9); }
        public float getAxeSkill10AtkRateA() { return at(F.vAxe10A, axe(10)); }
        public float getAxeSkill10AtkRateB() { return at(F.vAxe10B, axe(10)); }
        public float getAxeSkill11AtkRate() { return at(F.vAxe11, axe(11)); }

        // ===== 匕首 =====
        public float getDaggerSkill0DmgRate() { return at(F.vDagger0, dagger(0)); }
        public float getDaggerSkill2HitBackExtRate() { return at(F.vDagger2, dagger(2)); }
        public float getDaggerSkill3SPRate() { return at(F.vDagger3, dagger(3)); }
        public void getDaggerSkill5DmgRate(out float dmg2, out float dmg3, out float dmg4)
        {
            int level = dagger(5);
            dmg2 = at(F.vDagger5A, level);
            dmg3 = at(F.vDagger5B, level);
            // The fourth rate is the product of the other two, e.g. 1.2 × 1.5 = 1.8.
            dmg4 = dmg2 * dmg3;
        }
        // 傳回傷害倍率, endFrame 為閃避時間結束的格數
        public float getDaggerSkill6DmgRateDodgeTime(int beginFrame, out int endFrame)
        {
            int level = dagger(6);
            // endFrame is offset from the caller's beginFrame by the dodge time converted to
            // frames.
            endFrame = beginFrame + ActEvent.timeToFrame(at(F.vDagger6B, level));
            return at(F.vDagger6A, level);
        }
        public float getDaggerSkill7DmgRate() { return at(F.vDagger7, dagger(7)); }
        public bool getDaggerSkill8Enable() { return dagger(8) > 0; }
        public float getDaggerSkill9DmgRate() { return at(F.vDagger9, dagger(9)); }
        public float getDaggerSkill10DmgRate() { return at(F.vDagger10, dagger(10)); }
        public float getDaggerSkill11DmgRate() { return at(F.vDagger11, dagger(11)); }

        // ===== 弓 =====
        public int getBowSkill0Level() { return bow(0); }
        public float getBowSkill2DamageRate() { return at(F.vBow2, bow(2)); }
        public float getBowSKill5TimeReduce() { return at(F.vBow5, bow(5)); }
        public float getBowSKill7CostSPRate() { return at(F.vBow7A, bow(7)); }
        public float getBowSKill7TimeReduce() { return at(F._vBow7B, bow(7)); }
        public float getBowSKill8DmgRate() { return at(F.vBow8, bow(8)); }
        public bool getBowSKill9Enable() { return bow(9) > 0; }

        // ===== 心法 =====
        public float getMiscSkill1RegenRate() { return at(F.vMisc1, misc(1)); }
        public float getMiscSkill3DodgeRecoverSPRate() { return at(F.vMisc3, misc(3)); }
        // 失去的血量比例換成韌性
        public int getLostHPHurtGate(float lostHP)
        {
            // Uses the level itself, not a table: losing 45% HP (0.45) at level 2 gives 45 × 2 / 3
            // = 30 after truncation, and level 0 gives 0.
            return (int)(lostHP * 100f * misc(4) / 3f);
        }
        public float getMiscSkill5Time() { return at(F.vMisc5, misc(5)); }
        public float getMiscSkill6ATKRate() { return at(F.vMisc6, misc(6)); }
        public bool canAirQuickItem() { return misc(7) > 0; }
        public float getMiscSkill9Rate() { return at(F.vMisc9, misc(9)); }
        public int getMiscSkill10ItemStack(int baseMaxStack, float extStack)
        {
            // The bonus is truncated once, after adding extStack: base 5, rate 0.4 and extStack
            // 1.5 give 5 + (int)(2 + 1.5) = 8.
            return baseMaxStack + (int)(baseMaxStack * at(F.vMisc10, misc(10)) + extStack);
        }
        // true: 這次使用道具不消耗
        public bool getMiscSkill11(int limit)
        {
            // limit raises the chance by limit percent of itself, so table 0.1 with limit 50 gives
            // 0.15, which Random.value is compared against.
            float chance = at(F.vMisc11, misc(11)) * (1f + limit / 100f);
            return UnityEngine.Random.value < chance;
        }
        public float getMiscSkill14Rate() { return at(F.vMisc14, misc(14)); }
        public float getMiscSkill15Rate(float rate)
        {
            // Subtracts both rates from 1 and floors the result at 0: rate 0.3 with table 0.2
            // gives 0.5, and rate 0.9 gives 0.
            return Math.Max(0f, 1f - rate - at(F.vMisc15, misc(15)));
        }
        public float getMiscSkill15Point() { return at(F.vMisc15, misc(15)) * 100f; }
        public bool getMiscSkill18Enable() { return misc(18) > 0; }

        public void write(BinWriter io)
        {
            // The layout is a version byte, then for each group its skill count followed by each
            // skill's own data.
            byte version = 0;
            io.write(version);
            for (int g = 0; g < vGroup.Length; g++)
            {
                io.write(vGroup[g].Length);
                for (int i = 0; i < vGroup[g].Length; i++)
                    vGroup[g][i].write(io);
            }
        }

        public void read(BinReader io)
        {
            byte version;
            // The version byte is read to keep the stream aligned; its value does not change how
            // the rest is read.
            io.read(out version);
            // The number of groups is not stored, so writer and reader both rely on GROUP.COUNT.
            for (int g = 0; g < vGroup.Length; g++)
            {
                int count;
                io.read(out count);
                for (int i = 0; i < count; i++)
                {
                    // Stored entries beyond this tree's skills are read into a throwaway Skill so
                    // the stream stays aligned. When the file has fewer entries, the remaining
                    // skills keep their current levels.
                    Skill skill = i < vGroup[g].Length ? vGroup[g][i] : new Skill(i, -1, "", 1);
                    int maxLevel = skill.maxLevel;
                    skill.read(io);
                    // The maximum level is put back over the stored one, then curLevel is clamped
                    // to it; a saved level 3 on a skill now capped at 2 loads as 2.
                    skill.maxLevel = maxLevel;
                    if (skill.curLevel > maxLevel)
                        skill.curLevel = maxLevel;
                }
            }
        }
    }
}
