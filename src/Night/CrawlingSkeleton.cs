/*
 * Defines a ground monster and its AI graph. The constructor sets physics, collision and record
 * settings, requests unit attributes, overlap checks and a life bar, and attaches an AI graph that
 * targets the first of the monster targets. After each status reset the AI is started at an ambush
 * node chosen by the initial idle type. After each frame's work the object is soft-blocked along X
 * against three object kinds.
 */
using UnityEngine;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Geometry;
using Talribex.AI;
using Talribex.Time;
using Talribex.Physic;
using Talribex.Script;
using Talribex.Effect;

namespace Night
{
    class CrawlingSkeletonAI : AIGraph
    {
        public CrawlingSkeletonAI ()
            : base (SID.CRAWLING_SKELETON)
        {
            setTargetInfo (vTargetOfMonster, TARGET.FIRST, 3);
        }
    }

    public class CrawlingSkeleton : StageActObj
    {
        public CrawlingSkeleton ()
        {
            defZ = 0.5f;
            filePathName = "Character/CrawlingSkeleton";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;
            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 1;

            queryUnitAttr (false);
            queryActiveOverlapGroup ();
            queryPassiveOverlap (4);
            addAIGraph (new CrawlingSkeletonAI ());
            queryLifeBar ();
        }

        public override void resetStatusPos ()
        {
            base.resetStatusPos ();
            // Any other idle type leaves the AI graph unstarted here, and the act animation is
            // refreshed in every case.
            if (initIdleType == INIT_IDLE.HIDE_HIGH)
                aiGraph.start ("高處埋伏", aiData);
            else if (initIdleType == INIT_IDLE.HIDE_GROUND)
                aiGraph.start ("地面埋伏", aiData);
            updateActAni ();
        }

        static int[] vBlockObjID = new int[] {
            SID.MINION_A,
            SID.HERO,
            SID.HEAVY_KNIGHT
        };

        public override void preWork (StageInfo info)
        {
            base.preWork (info);
            KeyMan keyMan = (KeyMan)info.keyMan;
        }

        public override void afterWork (StageInfo info)
        {
            base.afterWork (info);
            doSoftBlockX (vBlockObjID, info);
        }
    }
}
