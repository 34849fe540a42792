/*
 * A breakable bottle tied to the Crowking boss, run as a mode state machine that afterWork
 * advances each frame by checking the name of the current act. onHit, beginHeal and beginDead are
 * called from outside; they only start an act and switch mode. afterWork then waits for "擊破/消失" or
 * "站立" to finish each change. A broken bottle hides, waits on clockReborn, plays "再生" and comes
 * back with a full hit count. A healing bottle adds HP to its Crowking until its act returns to
 * "站立".
 */
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CrowBottle : StageActObj
    {
        /// <summary>
        /// OK and HEAL accept hits; BROKEN, END and BEBORN form the break-and-regrow loop; IN_DEAD
        /// and DEAD_END lead to deletion.
        /// </summary>
        enum MODE
        {
            OK,
            BROKEN,
            END,
            BEBORN,
            HEAL,
            IN_DEAD,
            DEAD_END
        }
        MODE mode;
        BoxCollider2D box2D;
        const int MAX_HIT_COUNT = 3;
        Crowking crowKing;
        /// <summary>
        /// Counted down by onHit only while in OK or HEAL. It reaches zero once, because that hit
        /// moves mode to BROKEN, and it is set back to 3 when rebirth ends.
        /// </summary>
        int remainHitCount = MAX_HIT_COUNT;
        /// <summary>
        /// Time spent in END before "再生" starts; it is restarted after each use, so every break
        /// waits anew.
        /// </summary>
        RangeClock clockReborn = new RangeClock(10, 20);
        /// <summary>
        /// Heal tick period of 0.2 s, giving five HP additions per second while in HEAL.
        /// </summary>
        Clock clockHealTick = new Clock(0.2f);
        public CrowBottle()
        {
            defZ = 0.5f;
            softBlock = PhysicObj.SOFT_BLOCK.HARD;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;
            selfCollideBit = (int)GROUP_BIT.MIDDLE;
            targetCollideBit = (int)GROUP_BIT.MIDDLE_HEAVY_ENEMY;
            attackTargetFlag = AEInfo.TARGET_FLAG_ENEMY;
            queryUnitAttr();
            queryActiveOverlapGroup();
            queryPassiveOverlap(AEInfo.TARGET_FLAG_PLAYER);
            unitAttr.frontDamageRate = 0.3f;
        }
        public void init(string prefabPathName, Crowking _crowKing)
        {
            aniObj.load(prefabPathName);
            box2D = aniObj.getBox2D("BOX");
            actSys.load("CrowBottle");
            crowKing = _crowKing;
        }
        /// <summary>
        /// A hit in any other mode is ignored, so a broken, regrowing or dying bottle takes no
        /// damage. Example: from full, the third counted hit starts "擊破/過程" and sets BROKEN, and
        /// blood still shows for that hit.
        /// </summary>
        public void onHit()
        {
            if (mode == MODE.OK || mode == MODE.HEAL)
            {
                remainHitCount--;
                if (remainHitCount == 0)
                {
                    actSys.startAct("擊破/過程");
                    mode = MODE.BROKEN;
                }
                Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect(box2D);
                showBlood(0, AEInfo.HURT.KNOCK_AIR, rect.center, bFaceRight);
            }
        }
        /// <summary>
        /// Only a bottle in OK starts healing; a broken, regrowing or dying one ignores the call.
        /// </summary>
        public void beginHeal()
        {
            if (mode == MODE.OK)
            {
                actSys.startAct("補血");
                mode = MODE.HEAL;
            }
        }
        /// <summary>
        /// Also only from OK, so a bottle that is mid-break ignores this and stays in its regrow
        /// loop.
        /// </summary>
        public void beginDead()
        {
            if (mode == MODE.OK)
            {
                actSys.startAct("擊破/過程");
                mode = MODE.IN_DEAD;
            }
        }
        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            bFaceRight = true;
        }
        private static int[] vBlockObjID =new int[]{ SID.MINION_A,  SID.HERO,  SID.HEAVY_KNIGHT};
        public override void afterWork(StageInfo info)
        {
            // A disabled or act-less bottle skips all mode handling and keeps whatever visibility
            // it last had.
            if (!bEnable)
                return;
            base.afterWork(info);
            if (actSys ==null)
                return;
            if (actSys.curAct == null)
                return;


            if (mode == MODE.OK)
            {
                aniObj.show(true);
            }
            else if (mode == MODE.IN_DEAD)
            {
                aniObj.show(true);
                // IN_DEAD waits for the break act to reach "擊破/消失"; the next frame's DEAD_END
                // branch then hides the bottle and flags it for deletion.
                if (actSys.curAct.name == "擊破/消失")
                {
                    mode = MODE.DEAD_END;
                }
            }
            else if (mode == MODE.DEAD_END)
            {
                aniObj.show(false);
                bNeedDelete = true;
            }
            else if (mode == MODE.HEAL)
            {
                // Healing lasts as long as the "補血" act; once the act system is back at "站立", the
                // bottle is OK again.
                if (actSys.curAct.name == "站立")
                {
                    mode = MODE.OK;
                }
                else
                {
                    clockHealTick.work(info.timeInfo.timePass);
                    if (clockHealTick.bEnd)
                    {
                        // Ticks keep running while the boss is dead, but no HP is added then. Each
                        // tick passes 0.5f/100f = 0.005 to HP.addRate.
                        if (!crowKing.unitAttr.bDead)
                        {
                            crowKing.unitAttr.HP.addRate(0.5f / 100f);
                        }

                        clockHealTick.restart();
                    }
                }
            }
            else if (mode == MODE.BROKEN)
            {
                // Reaching END here falls through to the END block below in the same call, so the
                // rebirth clock starts at once and the bottle hides.
                if (actSys.curAct.name == "擊破/消失")
                {
                    mode = MODE.END;
                }
                aniObj.show(true);
            }

            // BEBORN and END return early so the final show(true) cannot override their
            // visibility.
            if (mode == MODE.BEBORN)
            {
                if (actSys.curAct.name == "站立")
                {
                    mode = MODE.OK;
                    remainHitCount = MAX_HIT_COUNT;
                }
                aniObj.show(true);
                return;
            }
            if (mode == MODE.END)
            {
                clockReborn.work(info.timeInfo.timePass);
                if (clockReborn.bEnd)
                {
                    actSys.startAct("再生");
                    mode = MODE.BEBORN;
                    clockReborn.restart();
                }
                aniObj.show(false);
                return;
            }
            aniObj.show(true);
        }
    }

}
