/*
 * Sets up a ground monster that is driven by its own AI graph instead of input. Collision bits, an
 * overlap group, a passive overlap and a life bar are all queried at construction. On each frame,
 * after the base update, it is pushed apart on the X axis from the object types in vBlockObjID.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Input;
using Talribex.Physic;
using Talribex.SideScroller;

namespace Night
{
    class AlienAI : AIGraph
    {
        public AlienAI() :
            base(SID.ALIEN)
        {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3.0f);
        }
    }

    public class Alien : StageActObj
    {
        /// <summary>
        /// Types this object is soft-blocked against in afterWork; one array is shared by every
        /// instance.
        /// </summary>
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

        public Alien()
        {
            defZ = 0.5f;
            filePathName = "Character/Alien";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;

            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = StageObj.RecordMode.NORMAL;

            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 0x01;

            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);

            addAIGraph(new AlienAI());

            queryLifeBar();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // Runs after base.afterWork, so the separation acts on the state the base update
            // leaves behind.
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
