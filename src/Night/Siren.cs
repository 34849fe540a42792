/*
 * Siren enemy that attacks with a poison fog cloud and an ink shot that blinds the hero. Action
 * notifications read in afterWork drive both attacks: 攻擊_噴墨 drops a PoisonArea in front, and 攻擊_嚎叫
 * spawns a Dagger projectile whose hit callback adds the black effect. The fog effect description
 * is static; the first Siren constructed builds it, and every later one shares it.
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

    internal class SirenAI : AIGraph {
        public SirenAI() : base(SID.SIREN) {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }
    }

    //--------------------------------------------------
    /// <summary> 海妖
    /// </summary>
    //--------------------------------------------------
    public class Siren : StageActObj {
        /// <summary>
        /// Null until the first Siren is made; later instances reuse it instead of building
        /// another.
        /// </summary>
        public static EffectInfo preloadFogEffectInfo;
        // ----------------------------------------------------
        public Siren() {
            if (preloadFogEffectInfo == null) {
                preloadFogEffectInfo = new EffectInfo();
                preloadFogEffectInfo.effectPathName = "Effect/Hero/Spells/SIREN_POISON_FOG";
                preloadFogEffectInfo.maxEmitTime = 99999;
                preloadFogEffectInfo.maxLeftTime = 0.1f;
                preloadFogEffectInfo.preCreateFreeGameObject();
            }

            defZ = 0.5f;
            filePathName = "Character/Siren";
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
            addAIGraph(new SirenAI());
            queryLifeBar();
        }
        public override void preWork(StageInfo info) {
            base.preWork(info);
            Talribex.Input.KeyMan keyMan = info.keyMan;
        }
        public void fnShootHitTarget(StageObj so) {
            // Only a Hero that is hit gets the black effect; other objects are ignored.
            Hero hero = so as Hero;
            if (hero != null) {
                hero.addBlackEffect();
            }
        }
        static int[] vBlockObjID = {SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT}; // 阻擋能通過的 Obj
        public override void afterWork(StageInfo info) {
            base.afterWork(info);
            AE_Notify notify = actSys.popNotify();
            while (notify != null) {
                if (notify.info == "攻擊_噴墨") {
                    // The fog centre is 6.5 units ahead in the facing direction: at x=10 facing
                    // left, it lands at x=3.5.
                    Point fogPoint = pos;
                    if (bFaceRight) {
                        fogPoint.x += 6.5f;
                    } else {
                        fogPoint.x -= 6.5f;
                    }
                    // The PoisonArea only affects the hero id and is not kept in a field; 5, 1.2f
                    // and true are passed as given.
                    PoisonArea pA = new PoisonArea(new int[] { SID.HERO }, fogPoint, 5, 1.2f, preloadFogEffectInfo, true);
                } else if (notify.info == "攻擊_嚎叫") {
                    // The shot starts 2 units ahead of the centre and aims at a point 60 units
                    // along at the same height, so its direction is horizontal.
                    Point creatPos = this.centerPos;
                    Point dirPos = creatPos;
                    if (bFaceRight) {
                        dirPos.shift(60, 0);
                        creatPos.x += 2;
                    } else {
                        dirPos.shift(-60, 0);
                        creatPos.x -= 2;
                    }

                    Dagger dagger = (Dagger)info.stage.createObjNextFrame(SID.DAGGER, creatPos, false, bFaceRight);
                    int[] hitTargetID = { SID.HERO };
                    dagger.init(this, -1, 30, -1, 1, creatPos, dirPos,
                    "Effect/Enemies/Siren/Siren_Ink_Spit", "", "Effect/Enemies/Siren/Siren_Ink_Explode", hitTargetID);
                    dagger.updateAniPos();
                    // Set after init; on each hit the projectile calls back into this Siren.
                    dagger.fnHitTarget = fnShootHitTarget;

                }
                notify = actSys.popNotify();
            }
            this.doSoftBlockX(vBlockObjID, info);
        }
    }
}
