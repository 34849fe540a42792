/*
 * Drives the boss's phase state machine: mode A runs the normal AI graph, toModeB plays the
 * transform, and mode A2B waits for it to end before entering mode B. toWeak enters a timed weak
 * state from A or B. While the boss is weak, FinalBoss forwards hits to onOverlapDamage, which
 * plays one hurt act at a time. workWeak counts down weakClock, plays the end act and returns to
 * the phase's normal mode.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.AI;

namespace Night
{
    class FinalBossAI: AIGraph
    {
        public enum MODE { A, A2B, B, A_WEAK, B_WEAK}
        enum WEAK { NORMAL, HURT, END}

        FinalBoss finalBoss;
        /// <summary>
        /// Length of a weak phase, restarted by each toWeak; it keeps running during the hurt act
        /// too.
        /// </summary>
        Clock weakClock = new Clock(10);

        public MODE mode;
        AIGroundChase2 aigc2;
        WEAK weak;

        public FinalBossAI(FinalBoss boss): base(SID.FINAL_BOSS)
        {
            bRetreatIfBossFight = false;
            setTargetInfo(vTargetOfMonster, TARGET.FIRST);

            aigc2 = getAIWork("地面追擊") as AIGroundChase2;
            finalBoss = boss;
        }
        public void toWeak()
        {
            if (mode == MODE.A)
            {
                mode = MODE.A_WEAK;
            }
            else if (mode == MODE.B)
            {
                mode = MODE.B_WEAK;
            }

            // When called in another mode such as A2B, the mode is left as it is, but the weak
            // sub-state, box act and clock are still reset.
            weak = WEAK.NORMAL;
            aigc2.startBoxAct_IDName("衰弱", finalBoss.aiData);
            weakClock.restart();
        }

        public void onOverlapDamage()
        {
            // Only the first hit in the NORMAL sub-state plays the hurt act. Later hits are
            // ignored until workWeak sees that act end and returns to NORMAL.
            if (mode == MODE.A_WEAK)
            {
                if (weak == WEAK.NORMAL)
                {
                    if (finalBoss.unitAttr.bDead == false)
                    {
                        finalBoss.actSys.startAct("1/痛苦/受傷");
                    }
                    weak = WEAK.HURT;
                }
            }
            else if (mode == MODE.B_WEAK)
            {
                if (weak == WEAK.NORMAL)
                {
                    if (finalBoss.unitAttr.bDead == false)
                    {
                        finalBoss.actSys.startAct("2/痛苦/受傷");
                    }
                    weak = WEAK.HURT;
                }
            }
        }
        public void toModeB()
        {
            mode = MODE.A2B;
            if (finalBoss.unitAttr.bDead == false)
            {
                finalBoss.actSys.startAct("1/變身");
            }
            useAIGrounrChase2(1);
        }

        void workWeak(float timePass, string endActName)
        {
            if (weak == WEAK.NORMAL)
            {
                weakClock.work(timePass);

                // The clock's end is only checked here, so if it runs out during a hurt act, the
                // weak phase ends on the next NORMAL frame.
                if (weakClock.bEnd == true)
                {
                    weak = WEAK.END;

                    if (finalBoss.unitAttr.bDead == false)
                    {
                        finalBoss.actSys.startAct(endActName);
                    }
                }
            }
            else if (weak == WEAK.HURT)
            {
                weakClock.work(timePass);

                if (mode == MODE.A_WEAK && finalBoss.actSys.curAct.name != "1/痛苦/受傷")
                {
                    weak = WEAK.NORMAL;
                }
                else if (mode == MODE.B_WEAK && finalBoss.actSys.curAct.name != "2/痛苦/受傷")
                {
                    weak = WEAK.NORMAL;
                }
            }
            else if (weak == WEAK.END)
            {
                // Waits until the end act is no longer current, then returns to the alert stance
                // and resets the chase work's box info.
                if (finalBoss.actSys.curAct.name != endActName)
                {
                    if (mode == MODE.A_WEAK)
                    {
                        mode = MODE.A;

                        if (finalBoss.unitAttr.bDead == false)
                        {
                            finalBoss.actSys.startAct("1/站立/警戒");
                        }
                    }
                    else if (mode == MODE.B_WEAK)
                    {
                        mode = MODE.B;

                        if (finalBoss.unitAttr.bDead == false)
                        {
                            finalBoss.actSys.startAct("2/站立/警戒");
                        }
                    }

                    aigc2.restartBoxInfo();
                }
            }
        }
        void workA2B()
        {
            if (finalBoss.actSys.curAct.name != "1/變身")
            {
                mode = MODE.B;
            }
        }
        public override void work(AIData info)
        {
            // The chase work is looked up again every frame before use. Weak and transform modes
            // skip base.work, so the normal AI graph only runs in modes A and B.
            aigc2 = getAIWork("地面追擊") as AIGroundChase2;
            aigc2.setNoFaceTarget();

            if (mode == MODE.A_WEAK)
            {
                workWeak(info.timeInfo.timePass, "1/痛苦/結束");
            }
            else if (mode == MODE.B_WEAK)
            {
                workWeak(info.timeInfo.timePass, "2/痛苦/結束");
            }
            else if (mode == MODE.A2B)
            {
                workA2B();
            }
            else
            {
                base.work(info);
            }
        }
    }
}
