/*
 * Lightning variant of the giant shadow, registered under SID.SHADOW_LIGHTNING and loaded from
 * Character/ShadowLightening. Apart from those two values, its setup matches Shadow: collision
 * layers, HP, overlap groups, AI graph and life bar in the constructor, and soft blocking in
 * afterWork. All acting comes from its AI graph and the base class.
 */
namespace Night {
    using UnityEngine;
    using Talribex;
    using Talribex.AI;
    using Talribex.Effect;
    using Talribex.ActSystem;
    using Talribex.Geometry;
    using Talribex.Physic;
    using Talribex.SideScroller;
    using Talribex.Time;
    using TMPro;

    internal class ShadowLighteningAI : AIGraph {
        /// <summary>
        /// Targets come from the shared monster list, taking the FIRST match; 3f is passed as
        /// given.
        /// </summary>
        public ShadowLighteningAI() : base(SID.SHADOW_LIGHTNING) {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }
    }

    //--------------------------------------------------
    /// <summary> 巨大影子
    /// </summary>
    //--------------------------------------------------
    public class ShadowLightening : StageActObj {

        // ----------------------------------------------------
        public ShadowLightening() {
            defZ = 0.5f;
            filePathName = "Character/ShadowLightening";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;
            // 參與物理運算層
            this.selfCollideBit = 2;
            this.targetCollideBit = 5;
            // 要攻擊物件的 attribute
            attackTargetFlag = StageObj.ATTRIBUTE.COLLIDEABLE; // 只打 Hero
            // HP
            queryUnitAttr(false);
            // Fighter 攻擊組
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);
            // 添加 AI 工作
            addAIGraph(new ShadowLighteningAI());
            queryLifeBar();
        }
        public override void preWork(StageInfo info) {
            base.preWork(info);
            Talribex.Input.KeyMan keyMan = info.keyMan;
        }
        /// <summary>
        /// Only minions, the hero and heavy knights are pushed apart from this object.
        /// </summary>
        static int[] vBlockObjID = {SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT}; // 阻擋能通過的 Obj

        public override void afterWork(StageInfo info) {
            base.afterWork(info);
            // Runs after the base work each frame, pushing apart only from ids in vBlockObjID.
            this.doSoftBlockX(vBlockObjID, info);
        }
    }
}
