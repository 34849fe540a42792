/*
 * Salt water fishman enemy that can swallow the hero, carry them inside, spit them out with
 * damage, and set off a blinding flash. A range notification opens the swallow window each frame.
 * onActiveOverlap hides the hero while a swallow act runs, and afterWork keeps the hidden hero at
 * the fishman's position. putHero lets the hero go on a 吐 notification or when a swallow act ends.
 * The hero reference is taken once in the constructor, so a current stage whose main object is a
 * Hero must exist by then.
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

    internal class SaltWaterFishmanAI : AIGraph {
        public SaltWaterFishmanAI() : base(SID.SALT_WATER_FISHMAN) {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }
    }

    //--------------------------------------------------
    /// <summary> 鹹水人魚怪
    /// </summary>
    //--------------------------------------------------
    public class SaltWaterFishman : StageActObj {
        bool bCanSwallow;
        bool bSwallow;
        Hero hero;
        /// <summary>
        /// One-second timer that starts in the ended state, so no flash fires before the first 閃光
        /// notification.
        /// </summary>
        Clock lightClock = new Clock(1f);

        // ----------------------------------------------------
        public SaltWaterFishman() {
            defZ = 0.5f;
            filePathName = "Character/SaltWaterFishman";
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
            addAIGraph(new SaltWaterFishmanAI());
            queryLifeBar();

            hero = Game.theOne.curStage.getMainObj() as Hero;
            lightClock.setEnd();
        }
        public override void onEnterStage(Stage stage) {
            base.onEnterStage(stage);
            // Registered when the fishman enters the stage, so every act change passes through
            // onChangeAct.
            actSys.fnChangeAct = onChangeAct;
        }
        public void onChangeAct(Action newAct, Action curAct) {
            if (curAct != null) {
                // Leaving either swallow act lets a swallowed hero go, even if no 吐 notification
                // arrived.
                if ((curAct.name == "攻擊_吞噬") || (curAct.name == "攻擊_猛砸吞噬")) { // 攻擊=>其他動作
                    putHero();
                }
            }
        }
        void putHero() { // 放出主角
            // Does nothing unless a hero is held, so calls from both 吐 and an act change let the
            // hero go only once.
            if (bSwallow) {
                hero.enable(true);
                hero._onDmgHit(50, new Point(20, 15), AE_Overlap.HURT.HIT_FALL_HIGH, !bFaceRight);
                // If the 50 damage killed the hero, they are forced into the 擊飛/循環 act and left
                // with 1 HP.
                if (hero.unitAttr.bDead) {
                    hero.actSys.startAct("擊飛/循環");
                    hero.unitAttr.HP.cur = 1;
                }
                // After the hit, the hero is placed 0.5 above the fishman's position, then their
                // act and animation position are refreshed.
                Point heroPt = pos;
                heroPt.shift(0, 0.5f);
                hero.setPos(heroPt);
                bSwallow = false;
                hero.updateActAni();
                hero.updateAniPos();
            }
        }
        public override void preWork(StageInfo info) {
            base.preWork(info);
            Talribex.Input.KeyMan keyMan = info.keyMan;
        }
        static int[] vBlockObjID = {SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT}; // 阻擋能通過的 Obj

        public override void onActiveOverlap(StageObj targetObj) {
            // A swallow needs the mouth window from rangeNotify and one of the two swallow acts;
            // the hero is disabled here, not damaged.
            if (bCanSwallow && targetObj is Hero) {
                if ((actSys.curAct.name == "攻擊_吞噬") || (actSys.curAct.name == "攻擊_猛砸吞噬")) {
                    hero.enable(false);
                    bSwallow = true;
                }
            }
        }
        void beginFlashLight() {
            lightClock.restart();
        }
        public override void afterWork(StageInfo info) {
            base.afterWork(info);
            lightClock.work(info.timeInfo.timePass);
            // bEndNow marks the moment the timer finishes; the flash only reaches a hero who is
            // facing the fishman.
            if (lightClock.bEndNow && hero.isFaceTarget(this)) {
                hero.addBlindFlashEffect();
            }
            // 範圍判站通知
            bCanSwallow = false;
            if (actSys.rangeNotify != null) {
                if (actSys.rangeNotify.info == "攻擊_吞噬_吞口") {
                    bCanSwallow = true;
                }
            }
            // While swallowed, the disabled hero is moved onto the fishman every frame.
            if (bSwallow) {
                hero.setPos(pos);
            }
            AE_Notify notify = actSys.popNotify();
            while (notify != null) {
                if (notify.info == "閃光") {
                    beginFlashLight();
                } else if (notify.info == "吐") {
                    putHero();
                }
                notify = actSys.popNotify();
            }

            this.doSoftBlockX(vBlockObjID, info);
        }
    }
}
