/*
 * Builds the bat's AI graph and defines BatCharm, a helper that turns a bat object into a timed,
 * charmed summon. The graph adds hurt and death works on top of the same air works BabyFly uses.
 * The owner of a BatCharm calls init once, then preWork and afterWork on every frame. init charms
 * the bat at once, afterWork charms it once more on the next frame, and preWork kills the bat when
 * the summon clock runs out.
 */
using UnityEngine;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.SideScroller;
using TMPro;
using static Night.Bat;

namespace Night
{
    class BatAI : AIGraph
    {
        public BatAI() :
            base(SID.BAT)
        {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3.0f);

            // When _bReadFile is set, the constructor stops after target setup and skips the
            // hand-built works below.
            if (_bReadFile)
            {
                return;
            }

            clearAI();

            // Air
            addAIWork(new AIHideAir("休息", "落下", "空中追擊"));

            AIAirChase airChase = new AIAirChase("空中衝撞");
            addAIWork(airChase);

            AIAirRush airRush = new AIAirRush("攻擊", "空中追擊", "空中撤退");
            addAIWork(airRush);

            AIHurt hurt = new AIHurt("空中追擊");
            addAIWork(hurt);

            AIAirRetreat airRetreat = new AIAirRetreat("空中追擊");
            addAIWork(airRetreat);

            // Dead
            AIDeath death = new AIDeath("死亡");
            addAIWork(death);
        }
    }
    /// <summary>
    /// This is a struct, so any copy carries its own counter and clock reference; the owner must
    /// keep it in a field and call through that field.
    /// </summary>
    public struct BatCharm
    {
        Talribex.Time.Clock summonClock;
        int setCharmCounter;

        StageObj batSO;

        public BatCharm(StageObj _batSO)
        {
            batSO = _batSO;
            setCharmCounter = 0;
            summonClock = null;
        }

        public void init(float _summonTime, bool _bFaceRight)
        {
            setCharmCounter = 0;
            batSO.bFarDelete = true;
            batSO.bSummonDelete = true;
            batSO.bFaceRight = _bFaceRight;
            batSO.bInitFaceRight = _bFaceRight;
            summonClock = new Talribex.Time.Clock(_summonTime);
            // Set to 1 so that the next afterWork repeats the charm exactly once.
            setCharmCounter = 1;
            batSO.aiGraph.beginBeCharm(batSO, Hero.vMonsterID, 9999, batSO.aiData);
        }
        public void preWork(Talribex.SideScroller.StageInfo info)
        {
            if (null != summonClock)
            {
                summonClock.work(info.timeInfo.timePass);
                if (summonClock.bEndNow)       // 第一幀為.bEndNow = true
                {
                    batSO.unitAttr.HP.cur = 0;
                    batSO.startAI("死亡");
                }
            }
        }
        public void afterWork(Talribex.SideScroller.StageInfo info)
        {
            if (setCharmCounter > 0)
            {
                setCharmCounter--;
                if (setCharmCounter == 0)
                {
                    // never update aggro
                    batSO.aiGraph.beginBeCharm(batSO, Hero.vMonsterID, 9999, batSO.aiData);
                }
            }
        }
    }
}
