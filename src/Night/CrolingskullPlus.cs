/*
 * Runs a boss that switches between chasing the hero on the ground and crawling along the ceiling.
 * Its AI graph is a four-mode state machine stepped once per frame from work: GROUND waits on a
 * clock to start the rise, TO_CEILING waits for the rise act to end, CEILING waits on the same
 * clock to drop, and TO_GROUND waits for the fall act to end. The boss object keeps its AI
 * disabled until beginBattle and spawns blood spit objects from animation notifies. On death it
 * updates quest state, camera, music and UI.
 */
using Talribex.AI;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Sound;
using Talribex.Physic;
using Talribex.Time;

namespace Night
{
    class CrolingskullPlusAI : AIGraph
    {
        /// <summary>
        /// Modes run in the listed order and wrap, and TO_CEILING can also return straight to
        /// GROUND when the climb fails.
        /// </summary>
        enum MODE
        {
            GROUND,
            TO_CEILING,
            CEILING,
            TO_GROUND
        }

        Hero hero;
        CrolingskullPlus crolingskullPlus;
        AIGroundChase2 aiGroundChase;
        MODE mode;
        AIDeath aiDeath;
        /// <summary>
        /// Set in TO_CEILING on ceiling contact, and decides whether the end of the rise act leads
        /// to CEILING or back to GROUND.
        /// </summary>
        bool bHitCeiling;
        /// <summary>
        /// Shared by GROUND and CEILING: its end triggers the next climb or drop, and it is
        /// restarted at each switch so each mode begins a fresh wait.
        /// </summary>
        Talribex.Time.RangeClock changeClock = new Talribex.Time.RangeClock (1, 5);
        Talribex.Time.Clock toCeilingClock = new Talribex.Time.Clock (1.5f);

        public CrolingskullPlusAI (CrolingskullPlus _crolingskullPlus)
            : base (SID.CROLING_SKULL_PLUS)
        {
            crolingskullPlus = _crolingskullPlus;
            setTargetInfo (vTargetOfMonster, TARGET.FIRST, 3);
            bRetreatIfBossFight = false;
            hero = Game.theOne.curStage.getMainObj () as Hero;
        }

        public override bool reloadFromTable ()
        {
            bool result = base.reloadFromTable ();
            // Cached because workGround uses it to start the rise box act; later mode switches
            // replace it with the chaser from useAIGrounrChase2.
            aiGroundChase = getAIWork ("地面追擊") as AIGroundChase2;
            aiGroundChase.setTurnAIBoxInfoName ("轉身", 0.5f, 1);
            aiGroundChase.setNoFaceTarget ();
            return result;
        }

        void workGround (AIData info)
        {
            crolingskullPlus.gravityScale = 1;
            bool bAct = false;
            changeClock.work (info.timeInfo.timePass);
            string[] vIdleAct = new string[] {
                "站立/警戒",
                "跑步"
            };
            // The climb starts only from a standing or running act, so any other act in progress
            // delays it even after the clock has ended.
            if (changeClock.bEnd && crolingskullPlus.actSys.checkAct (vIdleAct)) {
                bHitCeiling = false;
                crolingskullPlus.actSys.startAct ("上吊/起始");
                changeClock.restart ();
                bAct = true;
                aiGroundChase.startBoxAct_IDName ("上升", info);
                toCeilingClock.restart ();
            }
            if (bAct) {
                mode = MODE.TO_CEILING;
                // While hanging the boss uses the hanging death act, and the other transitions set
                // it back to the ground death act.
                aiDeath = getAIWork ("死亡") as AIDeath;
                aiDeath.vDeathActName = new string[] {
                    "吊掛/死亡"
                };
            }
        }

        void workToCeiling (AIData info)
        {
            toCeilingClock.work (info.timeInfo.timePass);
            if (toCeilingClock.bEnd) {
                mode = MODE.GROUND;
                aiDeath.vDeathActName = new string[] { "死亡" };
                changeClock.restart ();
                return;
            }
            if (crolingskullPlus.bCeiling) {
                crolingskullPlus.gravityScale = 0;
                crolingskullPlus.actSys.startAct ("上吊/結束");
                bHitCeiling = true;
            }
            // Waits until the current act name no longer contains the rise tag, then picks the
            // next mode from whether the ceiling was reached.
            if (crolingskullPlus.actSys.curAct.name.IndexOf ("上吊") < 0) {
                if (bHitCeiling) {
                    mode = MODE.CEILING;
                    aiGroundChase = useAIGrounrChase2 (1);
                    aiGroundChase.setActName (new string[] {
                        "吊掛/走路"
                    }, new string[] {
                        "吊掛/站立"
                    });
                    aiGroundChase.setNoFaceTarget ();
                    aiGroundChase.setTurnAIBoxInfoName ("吊掛轉身", 1, 3);
                    aiGroundChase.setNoTooFarRetreat ();
                    info.targetObj = hero;
                    crolingskullPlus.aniObj.setFlipX (true);
                }
                else {
                    mode = MODE.GROUND;
                    aiDeath.vDeathActName = new string[] { "死亡" };
                    // Ending the clock at once lets the next GROUND frame retry the climb as soon
                    // as an idle act is playing.
                    changeClock.setEnd ();
                }
            }
        }

        void workCeiling (AIData info)
        {
            bool bAct = false;
            changeClock.work (info.timeInfo.timePass);
            string[] vIdleAct = new string[] {
                "吊掛/走路", 
                "吊掛/站立"
            };
            // The drop is gated the same way as the climb, by the clock and by a hanging walk or
            // stand act.
            if (changeClock.bEnd
                && crolingskullPlus.actSys.checkAct (vIdleAct)) {
                bAct = true;
                changeClock.restart ();
                aiGroundChase.startBoxAct_IDName ("下降", info);
            }
            if (bAct) {
                mode = MODE.TO_GROUND;
                crolingskullPlus.gravityScale = 1;
                aiDeath = getAIWork ("死亡") as AIDeath;
                aiDeath.vDeathActName = new string[] {
                    "死亡"
                };
            }
        }

        void workToGround (AIData info)
        {
            // Ground chasing resumes once the current act name stops containing the hanging fall
            // tag, with chaser 0, the ground acts and an unflipped sprite.
            if (crolingskullPlus.actSys.curAct.name.IndexOf ("吊掛落下") < 0) {
                mode = MODE.GROUND;
                aiGroundChase = useAIGrounrChase2 (0);
                aiGroundChase.setActName (new string[] {
                    "跑步"
                }, new string[] {
                    "站立/警戒"
                });
                aiGroundChase.setTurnAIBoxInfoName ("轉身", 1, 3);
                aiGroundChase.setNoTooFarRetreat ();
                info.targetObj = hero;
                crolingskullPlus.aniObj.setFlipX (false);
            }
        }

        public override void work (AIData info)
        {
            info.targetObj = hero;
            base.work (info);
            // Once dead no mode work runs, and the sprite is hidden only when aiDeath has been
            // fetched by a mode switch and reports that its death act has ended.
            if (crolingskullPlus.unitAttr.bDead) {
                if (aiDeath != null && aiDeath.bDeathEnd) {
                    crolingskullPlus.aniObj.show (false);
                }
                return;
            }
            if (mode == MODE.GROUND) {
                workGround (info);
            }
            else if (mode == MODE.TO_CEILING) {
                workToCeiling (info);
            }
            else if (mode == MODE.CEILING) {
                workCeiling (info);
            }
            else if (mode == MODE.TO_GROUND) {
                workToGround (info);
            }
        }
    }

    public class CrolingskullPlus : StageActObj
    {
        Hero hero;

        public CrolingskullPlus ()
        {
            // Starts as a boss outside battle, and preWork keeps its AI disabled until beginBattle
            // sets bBeginBattle.
            bBoss = true;
            bBeginBattle = false;
            defZ = 0.5f;
            filePathName = "Character/CrolingskullPlus";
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
            addAIGraph (new CrolingskullPlusAI (this));
            queryLifeBar ();
            hero = Game.theOne.curStage.getMainObj () as Hero;
        }

        public override void reloadActSystem ()
        {
            base.reloadActSystem ();
        }

        /// <summary>
        /// Runs the death AI node and then closes the fight: it sets the quest variable, disables
        /// the hero's camera range, stops the boss music and restarts stage music, closes the boss
        /// window, clears the shared "作戰中" flag, resets camera size, hides the boss on stage leave,
        /// calls full on the hero's unit attributes and queues the boss death script.
        /// </summary>
        public override bool onDeadNow ()
        {
            startAI ("死亡");
            ScriptVM.questTable.getQuest ("BOSS").varTable.setVar ("BoneKing", "dead");
            hero.disableCameraRange (true);
            MusicMan.StopMusic ();
            Game.theOne.gameUI.closeBossWnd ();
            ScriptVM.shareVT.setVar ("作戰中", false);
            Game.theOne.curStage.camera.toDefaultCameraSize (false);
            Game.theOne.curStage.objDisplayMan.setLeaveStageHide ("UGV00.CrolingskullPlus");
            Game.theOne.curStage.playMusic ();
            hero.unitAttr.full ();
            Game.theOne.curStage.runDelayScript (Stage.DELAY_SCRIPT.BOSS_DEATH, "骷髏王BOSS死亡");
            return true;
        }

        public override void beginBattle ()
        {
            base.beginBattle ();
            bBeginBattle = true;
            bFaceRight = false;
        }

        static int[] vBlockObjID = new int[] {
            (int)SID.MINION_A,
            (int)SID.HERO,
            (int)SID.HEAVY_KNIGHT
        };

        public override void preWork (StageInfo info)
        {
            // AI is disabled every frame before battle, ahead of base.preWork, so the boss stays
            // inactive until beginBattle.
            if (!bBeginBattle) {
                enableAI (false);
            }
            base.preWork (info);
            KeyMan keyMan = (KeyMan)info.keyMan;
        }

        void doGroundSpit (StageInfo info)
        {
            BloodSpit bs = info.stage.createObj ((int)SID.BLOOD_SPIT) as BloodSpit;
            Point start = new Point (20, 15);
            // The second point grows with horizontal distance to the hero: 6 plus the distance,
            // capped at 35, with y fixed at 15. A hero 12 units away gives x 18, and one 40 away
            // gives 35. Facing left negates x.
            float dist = UnityEngine.Mathf.Abs (hero.pos.x - this.pos.x);
            start.x = 6 + dist;
            if (start.x > 35) {
                start.x = 35;
            }
            Point source = pos;
            if (!bFaceRight) {
                start.x = -start.x;
            }
            // The spawn point is 6 units ahead of the boss and 5 up, mirrored by facing.
            if (bFaceRight) {
                source.shift (6, 5);
            }
            else {
                source.shift (-6, 5);
            }
            bs.Init (source, start, hero);
        }

        void beginAirSpit (AE_Notify aeNotify, StageInfo info)
        {
            BloodSpit bs = info.stage.createObj ((int)SID.BLOOD_SPIT) as BloodSpit;
            Point start = new Point ();
            // The notify text is split on spaces. Fields 1 and 2 give the second point passed to
            // Init, and fields 3 and 4 give an offset from the mouth; both are mirrored in x when
            // facing left. Fewer than five fields throws an IndexOutOfRangeException.
            string[] vParam = aeNotify.info.Split (' ');
            start.x = Parse.Float (vParam[1]);
            start.y = Parse.Float (vParam[2]);
            if (!bFaceRight) {
                start.x = -start.x;
            }
            Point source = new Point ();
            source.x = Parse.Float (vParam[3]);
            source.y = Parse.Float (vParam[4]);
            if (!bFaceRight) {
                source.x = -source.x;
            }
            // The spawn point is the mouth bone position, lowered by 1 and shifted by the parsed
            // offset.
            Point mouthPos = aniObj.getBonePosSpine ("Mouth", bFaceRight);
            mouthPos.y -= 1;
            mouthPos.shift (source);
            bs.Init (mouthPos, start, hero);
        }

        public override void afterWork (StageInfo info)
        {
            base.afterWork (info);
            doSoftBlockX (vBlockObjID, info);
            // Drains every queued notify this frame. Texts containing neither spit tag are popped
            // and dropped, and a text containing the ground tag never reaches the air check.
            AE_Notify aeNotify = actSys.popNotify ();
            while (aeNotify != null) {
                if (aeNotify.info.IndexOf ("地面噴吐") >= 0) {
                    doGroundSpit (info);
                }
                else if (aeNotify.info.IndexOf ("空中噴吐") >= 0) {
                    beginAirSpit (aeNotify, info);
                }
                aeNotify = actSys.popNotify ();
            }
        }
    }
}
