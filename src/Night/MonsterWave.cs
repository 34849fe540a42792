/*
 * Describes one wave of monsters loaded from one row of the monster table: column A lists monster
 * IDs, B the delay before the next wave, C the x,y spawn centre and D the spacing between
 * monsters. On its first work call it places an effect at each spawn slot. It waits out a 0.5 born
 * clock, then spawns each monster once in a row centred on the spawn point and runs the next-wave
 * countdown. The spawned objects are kept so that clear and markDead can flag them for deletion.
 */
using System;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.SideScroller;
using Talribex.Effect;

namespace Night
{
    class MonsterWave
    {
        /// <summary>
        /// Stays true until the monsters are spawned, so work creates them only once.
        /// </summary>
        private bool bAddMonster = true;
        private List<int> vMonsterID = new List<int>();
        private List<StageActObj> vMonster = new List<StageActObj>();
        public bool bNextWave;
        private bool bInitEffect = true;
        /// <summary>
        /// Static and created by the first inportTable call, so every wave reuses the same preload
        /// effect description.
        /// </summary>
        static EffectInfo preloadEffectInfo;
        /// <summary>
        /// nextWaveClock stays null when column B is zero or less, which marks this as the last
        /// wave.
        /// </summary>
        private Clock bornClock = new Clock(0.5f), nextWaveClock;
        private Point bornPos;
        private float gap;
        private float bornDX;//意義:從出生點往左手開幾公尺

        public bool hasNextWave()
        {
            // MonsterWaveMan stops reading table rows at the first wave where this is false.
            return nextWaveClock != null && nextWaveClock.max > 0f;
        }
        public void inportTable(int curRow)
        {
            if (preloadEffectInfo == null)
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_413_A";
                preloadEffectInfo.maxEmitTime = 2f;
                preloadEffectInfo.maxLeftTime = 2f;
                preloadEffectInfo.preCreateFreeGameObject();
            }
            string _curRow = curRow.ToString();
            string[] vws; 
            // Each comma-separated entry becomes one monster to spawn, in order, and its position
            // in the list picks its slot.
            vws = FormulaTable.theOne.excelTableMonster.getString("A" + _curRow).Split(',');
            for (int i = 0; i < vws.Length; i++)
            {
                int id = Parse.Int(vws[i]);
                vMonsterID.Add(id);
            }
            float time = FormulaTable.theOne.excelTableMonster.getFloat("B" + _curRow); 
            if (time > 0f)
            {
                nextWaveClock = new Clock(time);
            }
            vws = FormulaTable.theOne.excelTableMonster.getString("C" + _curRow).Split(',');
            // Column C must hold at least two comma-separated values, x then y, or indexing vws[1]
            // throws.
            bornPos = new Point(Parse.Float(vws[0]), Parse.Float(vws[1]));

            gap = FormulaTable.theOne.excelTableMonster.getFloat("D" + _curRow);

            // Both branches give (count - 1) * gap / 2, which centres the row: 4 monsters with gap
            // 2 give 1*2 + 1 = 3, so slots at x-3, x-1, x+1, x+3; 3 monsters give 1*2 = 2, so
            // slots at x-2, x, x+2.
            if (vMonsterID.Count % 2 == 0)
            {
                bornDX = (vMonsterID.Count / 2 - 1) * gap + gap / 2;
            }
            else
            {
                bornDX = (vMonsterID.Count / 2) * gap;
            }
        }
        public void clear()
        {
            // Flags every spawned object for deletion and then forgets them, so later markDead
            // calls no longer touch them.
            for (int i = 0; i < vMonster.Count; i++)
            {
                vMonster[i].bNeedDelete = true;
            }
            vMonster.Clear();
        }
        /// <summary>
        /// Only objects whose death has finished are flagged; they stay in vMonster.
        /// </summary>
        public void markDead()
        {
            for (int i = 0; i < vMonster.Count; i++)
            {
                if (vMonster[i].isDeadFinish())
                {
                    vMonster[i].bNeedDelete = true;
                }
            }
        }
        Point getBornPos(int offset)
        {
            Point v = bornPos;
            v.x -= bornDX;
            v.x += offset * gap;
            return v;
        }
        public void work(float timePass)
        {
            // Runs only on the first call, so the effects show at every slot during the born delay
            // before any monster appears; the +2 shifts each effect right of its slot.
            if (bInitEffect)
            {
                bInitEffect = false;
                for (int i = 0; i < vMonsterID.Count; i++)
                {
                    Point p = getBornPos(i);
                    p.x = p.x + 2;
                    preloadEffectInfo.setPosition(p);
                    EffectMan.AddEffectInternal(preloadEffectInfo);
                }
            }
            if (!bornClock.bEnd)
            {
                bornClock.work(timePass);
            }
            else
            {
                if (nextWaveClock != null)
                {
                    nextWaveClock.work(timePass);
                    // For the last wave nextWaveClock is null, so bNextWave never turns true.
                    bNextWave = nextWaveClock.bEnd;
                    string s = nextWaveClock.curR.ToString("#0.0");
                    GameUI.theOne.statusWnd.tmSpawnTime.text = s;
                }
                for (int i = 0; i < vMonster.Count; i++)
                {
                    // Any monster with AI but no target is pointed at the stage's main object on
                    // each call, including one that has lost its target.
                    if (vMonster[i].aiData != null && vMonster[i].aiData.targetObj == null)
                    {
                        vMonster[i].aiData.targetObj = Game.theOne.curStage.getMainObj();
                    }
                }
                if (bAddMonster)
                {
                    for (int i = 0; i < vMonsterID.Count; i++)
                    {
                        Point p = getBornPos(i);
                        // The last argument is true only for slots left of bornPos.x, so with an
                        // odd count the middle monster gets false.
                        StageObj tmp = Game.theOne.curStage.createObjNextFrame(vMonsterID[i], p, false, p.x < bornPos.x);
                        vMonster.Add(tmp as StageActObj);
                    }
                    bAddMonster = false;
                }
            }
        }
    }
}
