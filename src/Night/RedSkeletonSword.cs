/*
 * Red skeleton swordsman enemy that can lie in ambush underground or up high, and can raise a
 * random skeleton companion beside the hero. The constructor sets up its character, collision
 * layers, HP, AI graph, life bar and a hidden break animation. resetStatusPos starts the ambush AI
 * work that matches the idle type set in the editor. Each afterWork launches the break animation
 * once the unit is dead, shows or hides the body, reads action notifications to spawn companions,
 * and then applies soft blocking.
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

    //--------------------------------------------------
    /// <summary> 紅骷 - 大刀
    /// '含地底招喚'</summary>
    //--------------------------------------------------
    public class RedSkeletonSword : StageActObj {
        /// <summary>
        /// Separate break animation that stays hidden until death, when it is handed to fallPhysic.
        /// </summary>
        AniObjRec aniBreak = new AniObjRec();
        FallPhysic fallPhysic = new FallPhysic();
        /// <summary>
        /// Stays true until the first frame whose act name has no 地面 in it; on that frame defZ is
        /// set back to 0.5 once.
        /// </summary>
        bool bInHide = true;
        float oilBottleDelay;
        GameObject goBody;
        // ----------------------------------------------------
        public RedSkeletonSword() {
            defZ = 0.5f;
            filePathName = "Character/RedSkeletonSword";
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
            addAIGraph(new RedSkeletonSwordAI());
            // Loaded at the spawn position and hidden straight away, so it only shows up through
            // afterWork once the unit is dead.
            aniBreak.load("Character/RedSkeletonSword/Red_Skeleton", null, pos);
            aniBreak.show (false);
            queryLifeBar();
        }
        public override void resetStatusPos() {
            base.resetStatusPos();
            // Only the two ambush idle types start an AI work here; any other type leaves the AI
            // graph as base.resetStatusPos set it.
            if (initIdleType == INIT_IDLE.HIDE_HIGH) {
                aiGraph.start("高處埋伏", this.aiData);
            } else if (initIdleType == INIT_IDLE.HIDE_GROUND) {
                aiGraph.start("地面埋伏", this.aiData);
            }

            // Refreshes the animation so it matches the act just chosen.
            updateActAni();
        }
        public override void reset() {
            base.reset();

        }
        public override void preWork(StageInfo info) {
            base.preWork(info);
            Talribex.Input.KeyMan keyMan = info.keyMan;
        }
        public override void release() {
            base.release();
            aniBreak.release();
            fallPhysic.release();
        }
        public override void afterWork(StageInfo info) {
            base.afterWork(info);
            // Runs while the unit is dead and fallPhysic is not working: the break animation is
            // shown, moved to the unit, handed to fallPhysic with fixed launch values, then hidden
            // again.
            if (unitAttr.bDead && !fallPhysic.bInWork) {
                aniBreak.show(true);
                aniBreak.setPos(pos);
                fallPhysic.init(aniBreak, -400, 400, 400, 800);
                aniBreak.show(false);
            }


            // The body node is looked up on the first afterWork only; on that frame the visibility
            // update below is skipped.
            if (goBody == null) {
                goBody = aniObj.getGO("body");
            } else {
                // 在隱藏或死亡時
                goBody.SetActive(actSys.curAct.name != "地面/隱藏" && !unitAttr.bDead);
                // IndexOf < 0 means the act name has no 地面 in it, so any act whose name contains
                // 地面 keeps bInHide true.
                if (bInHide && actSys.curAct.name.IndexOf("地面") < 0) {// 離開地面
                    bInHide = false;
                    defZ = 0.5f;
                }
            }

            AE_Notify notify = actSys.popNotify();
            while (notify != null) {
                // Sent by a bone event in the summon animation; each such notification tries to
                // place one companion.
                if (notify.info == "招喚同伴") { // 特定骨骼動畫=>招喚動畫中骨骼事件
                    Hero hero = (Hero)info.stage.getMainObj();
                    Point popPoint = hero.pos;
                    // The spawn point is 8 units past the hero, on the side away from this
                    // skeleton: with the skeleton at x=20 and the hero at x=10, it lands at x=2.
                    if (pos.x > hero.pos.x) {
                        popPoint.x -= 8;
                    } else {
                        popPoint.x += 8;
                    }
                    Point interPt = new Point();
                    // Both branches probe for ground from the spawn point with the same -8
                    // argument; if no ground is found, no companion is made and afterWork returns
                    // at once.
                    if (!hero.bOnGroundOrObj) { // Hero 在空中
                        if (info.stage.physicMan.getGround(popPoint, -8, ref interPt) != null) {
                            // Snaps to the ground point found and lifts it by 0.001, so the new
                            // object starts just above the surface.
                            popPoint = interPt;
                            popPoint.y += 0.001f;
                        } else {
                            notify = actSys.popNotify();
                            return;
                        }
                    } else {
                        if (info.stage.physicMan.getGround(popPoint, -8, ref interPt) != null) { // 在地面
                            popPoint = interPt;
                            popPoint.y += 0.001f;
                        } else {
                            notify = actSys.popNotify();
                            return;
                        }
                    }

                    // Unity's int Random.Range leaves out the upper bound, so popType is 0, 1 or 2
                    // with equal odds.
                    int popType = Random.Range(0, 3);// 0~2 盾、劍、弓
                    if (popType == 0) { // 盾
                        // The new unit's 招喚 work gets leftSummon 1 and its 地面埋伏 work detects with
                        // DETECT.ALL; these casts need the created object and both named AI works
                        // to have these types.
                        RedSkeletonSword tmpSkeleton = (RedSkeletonSword)info.stage.createObjNextFrame(SID.SKELETON_SHIELD, popPoint, false, bFaceRight);
                        ((AISummon)tmpSkeleton.aiGraph.getAIWork("招喚")).leftSummon = 1;
                        ((AIHideGround)tmpSkeleton.aiGraph.getAIWork("地面埋伏")).detect = AIHideGround.DETECT.ALL;
                    }

                    if (popType == 2) { // 弓
                        RedSkeletonSword tmpSkeleton = (RedSkeletonSword)info.stage.createObjNextFrame(SID.SKELETON_BOW, popPoint, false, bFaceRight);
                        ((AISummon)tmpSkeleton.aiGraph.getAIWork("招喚")).leftSummon = 1;
                        ((AIHideGround)tmpSkeleton.aiGraph.getAIWork("地面埋伏")).detect = AIHideGround.DETECT.ALL;
                    }
                    if (popType == 1) { // 劍
                        RedSkeletonSword tmpSkeleton = (RedSkeletonSword)info.stage.createObjNextFrame(SID.SKELETON_SWORD, popPoint, false, bFaceRight);
                        ((AISummon)tmpSkeleton.aiGraph.getAIWork("招喚")).leftSummon = 1;
                        ((AIHideGround)tmpSkeleton.aiGraph.getAIWork("地面埋伏")).detect = AIHideGround.DETECT.ALL;
                    }
                }
                notify = actSys.popNotify();
            }

            // Pushes apart only from objects whose id is in vBlockObjID.
            this.doSoftBlockX(vBlockObjID, info);

            // Counts down by the frame's elapsed time, with no clamp here, so it can go below
            // zero.
            oilBottleDelay -= info.timeInfo.timePass;
        }
        /// <summary>
        /// Shared by all instances; unlike the other night enemies, this list also holds the
        /// skeleton sword and shield ids.
        /// </summary>
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, SID.CROSSBOW_MAN,
        SID.SKELETON_SWORD, SID.SKELETON_SHIELD }; // 阻擋能通過的 Obj

        public override void makeGUI() {
            // The initial idle type edited here is the value resetStatusPos reads.
            makeInitIdleGUI(false);
            base.makeGUI();
        }
    }
}
