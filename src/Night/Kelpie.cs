/*
 * Boss with two phases driven by KelpieAI's mode. In A it runs the table-driven ground chase. Once
 * afterWork sees HP below half, it plays a transformation (CHANGE) and enters B, where it turns
 * toward the hero and later dives (DIVE), moves underwater via DiveMove, attacks with water
 * pillars and resurfaces (UNDIVE) back into B. The AI stays disabled until beginBattle sets
 * bBeginBattle, and outside mode A onCheckChangeAct refuses hurt actions. Death updates BOSS quest
 * variables, grants ground dash and an item, and restores music, camera and UI.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Render;
using Talribex.Script;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
   
    /// <summary>
    /// Kelpie reads mode to gate the phase change and hurt actions. The clocks time turning,
    /// diving, dive attacks and resurfacing.
    /// </summary>
    class KelpieAI : AIGraph
    {
        public enum MODE
        {
            A, CHANGE, B, DIVE, UNDIVE
        }

        public MODE mode = MODE.A;
        float diveMoveTime;

        RangeClock turnClock = new RangeClock(3, 5);
        RangeClock toDiveClock = new RangeClock(10, 15);
        RangeClock diveATKClock = new RangeClock(3, 7);
        RangeClock unDiveClock = new RangeClock(15, 25);
        /// <summary>
        /// Continuous in-loop dive time needed before resurfacing. Unity's integer Random.Range
        /// excludes the max, so this is 2 or 3.
        /// </summary>
        float moveTimeRange;

        Kelpie kelpie;
        Hero hero;

        public DiveMove diveMove = new DiveMove();

        public KelpieAI(Kelpie _kelpie) : base( SID.KELPIE)
        {
            moveTimeRange = UnityEngine.Random.Range(2, 4);
            kelpie = _kelpie;
            bRetreatIfBossFight = false;

            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        /// <summary>
        /// After the table loads, the ground chase gets the "換面" turn box with parameters 1 and 3
        /// and stops facing its target automatically. The "迴避" work is removed.
        /// </summary>
        public override bool reloadFromTable()
        {
            bool bReadSuc = base.reloadFromTable();
            AIGroundChase2 chase = (AIGroundChase2)getAIWork("地面追擊");
            chase.setTurnAIBoxInfoName("換面", 1, 3);
            chase.setNoFaceTarget();

            delAIWork("迴避");

            return bReadSuc;
        }

        /// <summary>
        /// Only starts the "變身" action. work holds in CHANGE until that action is no longer
        /// current.
        /// </summary>
        public void toModeChangeB()
        {
            mode = MODE.CHANGE;
            kelpie.actSys.startAct("變身");
        }

        /// <summary>
        /// Switches to chase 0 with its default action names. The mode is not changed here.
        /// </summary>
        public void toModeA()
        {
            AIGroundChase2 chase = (AIGroundChase2)useAIGrounrChase2(0);
            chase.setNoFaceTarget();
            chase.setDefaultActName();
        }

        /// <summary>
        /// While turnClock has ended, this method returns every frame, so the dive timer and the
        /// "站立/警戒" check wait. turnClock restarts only after a turn actually starts, which needs
        /// the kelpie facing away from the hero while in "第二階/站立".
        /// </summary>
        public void workModeB(AIData info)
        {
            turnClock.work(info.timeInfo.timePass);
            if (turnClock.bEnd)
            {
                if (!kelpie.isFaceTarget(hero))
                {
                    if(kelpie.actSys.curAct.name == "第二階/站立")
                    {
                        AIGroundChase2 waterChase = (AIGroundChase2)getAIWork("地面追擊");
                        waterChase.startBoxAct_IDName("換面", info);
                        turnClock.restart();
                    }
                    
                }
                return;
            }

            toDiveClock.work(info.timeInfo.timePass);
            // A dive only begins from "第二階/站立". All three dive clocks restart together, and
            // diveMove resets its speed to zero.
            if (toDiveClock.bEnd)
            {
                if (kelpie.actSys.curAct.name == "第二階/站立")
                {
                    kelpie.actSys.startAct("第二階/下潛/起始");
                    toDiveClock.restart();
                    unDiveClock.restart();
                    diveATKClock.restart();
                    mode = MODE.DIVE;
                    diveMove.begin(kelpie, hero, true);
                }
            }



            if(kelpie.actSys.checkAct("站立/警戒"))
            {
                toModeA();
            }
        }

        /// <summary>
        /// Attack, movement and resurfacing are checked every frame. Each one acts only while
        /// "第二階/下潛/循環" is current, so a running pillar or rise animation blocks the others.
        /// </summary>
        public void workModeDive(AIData info)
        {
            float timePass = info.timeInfo.timePass;
            bool bChangeCircle = false;
            
            diveATKClock.work(info.timeInfo.timePass);
            if (diveATKClock.bEnd)
            {
                if (diveMove.isSlowEnoughToATK())
                {
                    if (kelpie.actSys.curAct.name == "第二階/下潛/循環")
                    {
                        // Integer Range(0, 2) yields 0 or 1, so the two pillar variants are chosen
                        // 50/50.
                        bool bWaterPillar = UnityEngine.Random.Range(0, 2) == 0;
                        if (bWaterPillar)
                            kelpie.actSys.startAct("第二階/下潛/水柱");
                        else
                            kelpie.actSys.startAct("第二階/下潛/水柱下上");
                        kelpie.faceTo(hero);
                        diveATKClock.restart();
                    }
                }
            }

            // diveMoveTime counts only uninterrupted loop time. Any other action, such as a pillar
            // attack, resets it to zero.
            if (kelpie.actSys.curAct.name == "第二階/下潛/循環")
            {
                diveMove.work(kelpie, hero, timePass);
                diveMoveTime += info.timeInfo.timePass;
            }
            else
            {
                diveMoveTime = 0;
            }


            unDiveClock.work(info.timeInfo.timePass);
            if (unDiveClock.bEnd)
            {
                // Example: with moveTimeRange 3 and an ended unDiveClock, resurfacing waits until
                // the loop has run more than 3 seconds in a row. moveTimeRange is re-rolled here
                // even when the loop check below fails.
                if (diveMoveTime > moveTimeRange)
                {
                    moveTimeRange = UnityEngine.Random.Range(2, 4);
                    if(kelpie.actSys.curAct.name == "第二階/下潛/循環")
                    {
                        unDiveClock.restart();
                        bChangeCircle = true;
                    }
                    
                }
            }

            if(bChangeCircle)
            {
                kelpie.actSys.startAct("第二階/下潛/上衝");
                kelpie.faceTo(hero);
                mode = MODE.UNDIVE;
            }
        }

        /// <summary>
        /// Returns to B once "第二階/下潛/上衝" is no longer the current action.
        /// </summary>
        public void workModeUnDive(AIData info)
        {
            if(kelpie.actSys.curAct.name != "第二階/下潛/上衝")
            {
                mode = MODE.B;
            }
        }

        /// <summary>
        /// base.work runs the table-driven AI only in A and B, while CHANGE, DIVE and UNDIVE drive
        /// actions directly. Soft blocking is on in A and B and off in the other modes.
        /// </summary>
        public override void work(AIData info)
        {
            if (mode == MODE.A)
            {
                base.work(info);
                kelpie.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            }
            else if (mode == MODE.CHANGE)
            {
                kelpie.softBlock = PhysicObj.SOFT_BLOCK.NO;
                // When the transformation ends, chase 1 is used with "第二階/站立" as both action
                // lists, and "迴避" is removed again.
                if(kelpie.actSys.curAct.name != "變身")
                {
                    mode = MODE.B;
                    AIGroundChase2 chase = (AIGroundChase2)useAIGrounrChase2(1);
                    chase.setNoFaceTarget();

                    delAIWork("迴避");
                    chase.setActName(new string[] { "第二階/站立" }, new string[] { "第二階/站立" });
                }
            }
            else if(mode == MODE.B)
            {
                base.work(info);
                kelpie.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
                workModeB(info);
            }
            else if(mode == MODE.DIVE)
            {
                kelpie.softBlock = PhysicObj.SOFT_BLOCK.NO;
                workModeDive(info);
            }
            else if(mode == MODE.UNDIVE)
            {
                kelpie.softBlock = PhysicObj.SOFT_BLOCK.NO;
                workModeUnDive(info);
            }

        }
    }


    /// <summary>
    /// Horizontal underwater movement. In FASTER the kelpie runs past the hero, then in SLOWER it
    /// decelerates until it passes targetX. At that point begin picks a new target beyond the hero
    /// and the cycle repeats.
    /// </summary>
    public class DiveMove
    {
        public enum DIVE_MOVE
        {
            FASTER, SLOWER
        }

        public DIVE_MOVE diveMove;
        float diveModeSpeed;

        float targetX;

        /// <summary>
        /// -1 marks bounds not yet measured. getBoundary fills both once per DiveMove.
        /// </summary>
        float maxTargetX = -1,minTargetX = -1;

        void getBoundary(Kelpie kelpie)
        {
            if (maxTargetX == -1)
            {
                Line line = new Line(kelpie.pos, kelpie.pos);
                line.p2.x += 1000;
                Point p = default(Point);
                Game.theOne.curStage.physicMan.checkWallExt(line, ref p);
                maxTargetX = p.x;
                

                line = new Line(kelpie.pos, kelpie.pos);
                line.p2.x -= 1000;
                Game.theOne.curStage.physicMan.checkWallExt(line, ref p);
                minTargetX = p.x;
                
            }
        }

        const float FAR_RANGE = 20;
        const float SPEED_INC = 10;
        const float MAX_SPEED = 30;
        const float SPEED_DEC = 40;
        const float MIN_SPEED = 2;

        /// <summary>
        /// targetX is 30 to 40 units beyond the hero on the side away from the kelpie, moved to the
        /// other side if it passes a bound. Example: hero x 100, kelpie x 80, far 35 gives 135, and
        /// with maxTargetX 120 it becomes 65. The left check runs last, so it decides when both
        /// sides are out of bounds.
        /// </summary>
        public void begin(Kelpie kelpie, Hero hero, bool bResetSpeed)
        {
            getBoundary(kelpie);
            if (bResetSpeed)
            {
                diveModeSpeed = 0;
            }

            diveMove = DIVE_MOVE.FASTER;
            
            float far = UnityEngine.Random.Range(30f, 40f);
            if (hero.pos.x > kelpie.pos.x)
            {
                targetX = hero.pos.x + far;
            }
            else
            {
                targetX = hero.pos.x - far;
            }
            if (targetX > maxTargetX)
            {
                targetX = hero.pos.x - far;
            }
            if (targetX < minTargetX)
            {
                targetX = hero.pos.x + far;
            }

            // Facing sets the travel direction that work uses.
            kelpie.bFaceRight = (targetX > kelpie.pos.x);

        }

        /// <summary>
        /// True only while decelerating and below 3. Since SLOWER floors speed at MIN_SPEED 2, this
        /// turns true once the speed has dropped that far.
        /// </summary>
        public bool isSlowEnoughToATK()
        {
            return diveMove == DIVE_MOVE.SLOWER && diveModeSpeed < 3;
        }

        public void work(Kelpie kelpie, Hero hero,float timePass)
        {
            if (diveMove == DIVE_MOVE.FASTER)
            {
                // In FASTER the speed ends this branch at MAX_SPEED (30) on every call.
                diveModeSpeed += SPEED_INC * timePass;
                diveModeSpeed = MAX_SPEED;
                if (diveModeSpeed > MAX_SPEED)
                    diveModeSpeed = MAX_SPEED;

                // FASTER becomes SLOWER once the kelpie is more than 5 units past the hero in its
                // facing direction.
                if (kelpie.bFaceRight)
                {
                    if (kelpie.pos.x > hero.pos.x + 5)
                    {
                        diveMove = DIVE_MOVE.SLOWER;
                    }
                }
                else
                {
                    if (kelpie.pos.x < hero.pos.x - 5)
                    {
                        diveMove = DIVE_MOVE.SLOWER;
                    }
                }
            }
            else if (diveMove == DIVE_MOVE.SLOWER)
            {
                // Decelerates by 40 per second down to 2. Starting from 30, this takes 0.7
                // seconds.
                diveModeSpeed -= SPEED_DEC * timePass;
                if (diveModeSpeed < MIN_SPEED)
                    diveModeSpeed = MIN_SPEED;

                // Passing targetX restarts the cycle without resetting speed. begin sets FASTER
                // and may flip facing.
                if (kelpie.bFaceRight)
                {
                    if (kelpie.pos.x > targetX)
                    {
                        begin(kelpie, hero, false);
                    }
                }
                else
                {
                    if (kelpie.pos.x < targetX)
                    {
                        begin(kelpie, hero, false);
                    }
                }

            }

            // The speed is applied as an extra horizontal shift, signed by facing.
            if (kelpie.bFaceRight)
            {
                kelpie.addExtShift(diveModeSpeed, 0);
            }
            else
            {
                kelpie.addExtShift(-diveModeSpeed, 0);
            }
        }
    }


    public class Kelpie : StageActObj
    {
        private KelpieAI kelpieAI;
        private Hero hero;

        public Kelpie()
        {
            bBoss = true;
            bBeginBattle = false;

            defZ = 0.5f;
            bDisableFarCamera = true;
            bNeedHurtThenTurn = false;
            filePathName = "Character/Kelpie";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;

            mRecordMode = RecordMode.NORMAL;
            bNoReborn = true;

            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 0x1;
            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);// bit2:主角攻擊判定
            kelpieAI = new KelpieAI(this);
            addAIGraph(kelpieAI);
            // The graph stays stopped until beginBattle enables the AI.
            aiGraph.bStopWork = true;

            hero = Game.theOne.curStage.getMainObj() as Hero;

            unitAttr.bNoCheckHurtGate = true;
        }

        /// <summary>
        /// Refuses any new action whose name contains "受傷" unless the AI is in mode A.
        /// </summary>
        bool onCheckChangeAct(Action newAct, Action curAct)
        {
            if (newAct.name.IndexOf("受傷") >= 0)
            {
                if (kelpieAI.mode != KelpieAI.MODE.A)
                    return false;

            }
            return true;
        }

        void onChangeAct(Action newAct, Action curAct)
        {
        }

        /// <summary>
        /// The callbacks are hooked both here and in reset, so they are present after a reload or a
        /// reset.
        /// </summary>
        public override void reloadActSystem()
        {
            base.reloadActSystem();
            actSys.fnChangeAct = onChangeAct;
            actSys.fnCheckChangeAct = onCheckChangeAct;
        }


        public override void reset()
        {
            base.reset();
            actSys.fnChangeAct = onChangeAct;
            actSys.fnCheckChangeAct = onCheckChangeAct;

        }

        public override void beginBattle()
        {
            base.beginBattle();

            bBeginBattle = true;

            Game.theOne.gameUI.openBossWnd(this);
            enableAI(true);
            enablePassiveOverlap(true);

            bDisableFarCamera = true;
        }

        public override void _beHitAI(StageObj activeObj, Talribex.ActSystem.AE_Overlap.HURT hurtType, Point force, float extraActHurtTime, int attackDamageGate, bool bHurtFront)
        {
            base._beHitAI(activeObj, hurtType, force, extraActHurtTime, attackDamageGate, bHurtFront);
        }

        /// <summary>
        /// The "擊敗頭目數" counter is read and incremented by one on every call, and "Kelpie" is set to
        /// "dead". Item 295 is granted once per call. Returns true.
        /// </summary>
        public override bool onDeadNow()
        {
            startAI("死亡");

            var varTable = ScriptVM.questTable.getQuest("BOSS");
            varTable.varTable.setVar("Kelpie", "dead");
            int nSuccBoss = varTable.varTable.getVarInt("擊敗頭目數");
            nSuccBoss++;
            varTable.varTable.setVar("擊敗頭目數", nSuccBoss);

            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            hero.disableCameraRange(true);
            Game.theOne.curStage.playMusic();

            GameUI.theOne.pickItemListWnd.addPickItem(hero, 295, 1);

            Game.theOne.gameUI.closeBossWnd();

            ScriptVM.shareVT.setVar("作戰中", false);


            // Ground dash is granted before the skill window that announces it opens.
            hero.signTable.bGroundDash = true;

            GameUI.theOne.openGainSkillWnd("習得衝刺", "水馬死亡");

            Game.theOne.curStage.camera.toDefaultCameraSize();


            Game.theOne.curStage.objDisplayMan.setLeaveStageHide("FL00.Kelpie");

            Game.theOne.writeAutoSlotGame(false);

            Game.theOne.curStage.layerMan.showGameObject("Rainy_effect", false);

            Achievement.Set("NEW_ACHIEVEMENT_1_11_NAME");
            return true;
        }



        private static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
        /// <summary>
        /// The camera and hurt-turn flags are forced every frame before base.preWork. Until
        /// bBeginBattle is set, the AI is disabled each frame.
        /// </summary>
        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            bDisableFarCamera = true;
            bNeedHurtThenTurn = false;
            base.preWork(info);

            if (!bBeginBattle)
            {
                enableAI(false);
                return;
            }
        }

        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);

            // The phase change triggers on the first frame the HP rate is below 0.5 in mode A, for
            // example 49 of 100 HP. Nothing in this file sets mode back to A, so it happens at
            // most once.
            if (unitAttr.HP.rate < 0.5f)
            {
                if (kelpieAI.mode == KelpieAI.MODE.A)
                    kelpieAI.toModeChangeB();
            }

            // Soft-blocks horizontally against minions, the hero and heavy knights.
            doSoftBlockX(vBlockObjID, info);
        }

        public override void draw(DrawTool dt)
        {
            base.draw(dt);
        }
    }
}
