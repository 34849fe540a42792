/*
 * A ranged caster that turns act-system notifications into attacks in afterWork. These are homing
 * energy balls with two speed and lifetime settings, a pair of arcane slash areas on either side
 * of the hero, and an enchant release handed to its CultMageAI. The AI decides when to start the
 * enchant act; this class only fires the balls when the "強化/射出" notification arrives.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using UnityEngine;

namespace Night
{
    public class CultMage : StageActObj
    {
        /// <summary>
        /// Static preload for the slash effect, built by the first CultMage and shared by every
        /// OneHitArea it spawns.
        /// </summary>
        static EffectInfo arcaneSlashPreloadInfo;
        CultMageAI cultMageAI;
        public CultMage()
        {
            if (arcaneSlashPreloadInfo == null)
            {
                arcaneSlashPreloadInfo = new EffectInfo();
                arcaneSlashPreloadInfo.effectPathName = "Effect/Enemies/CultMage/CultMage_skillC";
                arcaneSlashPreloadInfo.maxEmitTime = 3;
                arcaneSlashPreloadInfo.maxLeftTime = 0.5f;
                arcaneSlashPreloadInfo.preCreateFreeGameObject();
            }
            defZ = 0.5f;
            filePathName = "Character/CultMage";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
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
            cultMageAI = new CultMageAI(this);
            addAIGraph(cultMageAI);
            queryLifeBar();
        }
        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }
        /// <summary>
        /// Spawns 2 units out on the facing side and 4 units up; the target is the stage's main
        /// object, cast to Hero.
        /// </summary>
        void beginTrackEnergyBall(float speed, float lifeTime)
        {
            Point fromPos = pos;
            if (bFaceRight)
            {
                fromPos.shift(2, 4);
            }
            else
            {
                fromPos.shift(-2, 4);
            }
            new TrackEnergyBall(Game.theOne.curStage.getMainObj() as Hero, fromPos, speed,lifeTime);
        }

        public void beginArcaneSlash()
        {
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // Random.Range(0, 3) with int arguments yields 0, 1 or 2, so the offset is 4.5, 5.5 or
            // 6.5.
            float xShift = 4.5f+ Random.Range(0,3);
            Point point = hero.pos;
            point.x += xShift;
            point.y += Random.Range(2,6);
            // The two areas mirror each other around the hero's x, and each gets its own random
            // height of 2 to 5 above the hero.
            new OneHitArea(hero, point, 0.3f, 0.3f, 0.85f, 2, arcaneSlashPreloadInfo);

            point = hero.pos;
            point.x -= xShift;
            point.y += Random.Range(2, 6);
            new OneHitArea(hero, point, 0.3f, 0.3f,0.85f, 2, arcaneSlashPreloadInfo);
        }
        public void beginEnchant()
        {
            cultMageAI.createEnchantBall();
        }
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, };
        public override void afterWork(StageInfo info)
        {

            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);

            AE_Notify notify = actSys.popNotify();
            while(notify != null)
            {
                if(notify.info == "追蹤能量")
                {
                    // Fast and short-lived at speed 7 and life 3; "彈指火花" below uses speed 3 and
                    // life 7.
                    beginTrackEnergyBall(7,3);
                }
                else if(notify.info == "量子切割")
                {
                    beginArcaneSlash();
                }
                else if (notify.info == "彈指火花")
                {
                    beginTrackEnergyBall(3,7);
                }
                else if (notify.info == "強化/射出")
                {
                    beginEnchant();
                }
                notify = actSys.popNotify();
            }
        }

    }

}
