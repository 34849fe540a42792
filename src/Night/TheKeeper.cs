/*
 * A boss whose dive into the ground hands it over to a TheTombB object. When the "潛入" action ends,
 * TheKeeperAI creates the tomb on the next frame with the keeper's current HP and marks the keeper
 * for deletion. A keeper linked back through theTombB takes that HP again in onEnterStage. Death
 * grants rewards: the skill and achievement only on the first kill, item drops on every kill, and
 * all summoned corpse slaves are killed. afterWork forces a rush attack when the boss stands too
 * long with a wall behind it.
 */
using Talribex.AI;
namespace Night
{
	class TheKeeperAI : AIGraph
	{
		TheKeeper theKeeper;

		public TheKeeperAI(TheKeeper _theKeeper) : base(SID.THE_KEEPER)
		{
			bRetreatIfBossFight = false;
			theKeeper = _theKeeper;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			((AIGroundChase2)getAIWork("地面追擊")).fnEndActBox = new AIGroundChase2.FN_END_ACT_BOX(onEndActBox);
		}

		/// <summary>
		/// A dead keeper never turns into a tomb.
		/// </summary>
		public void toTombB()
		{
			if (theKeeper.unitAttr.bDead)
				return;

			Talribex.Geometry.Point p;
			p = new Talribex.Geometry.Point();
			// An x of exactly 0 counts as unset, and the keeper's own position is used instead.
			if (TheTombA.INIT_POS.x != 0)
			{
				p = TheTombA.INIT_POS;
			}
			else
			{
				p = theKeeper.pos;
			}

			TheTombB keeperTomb = (TheTombB)Game.theOne.curStage.createObjNextFrame(SID.THE_TOMB_B, p);
			keeperTomb.theKeeperRemainHP = theKeeper.unitAttr.HP.cur;

			theKeeper.bNeedDelete = true;
			theKeeper.aniObj.show(false);
		}

		private void onEndActBox(Talribex.AI.BoxInfo boxinfo)
		{
			if (boxinfo.idName == "潛入")
			{

			}
		}
	}

	public class TheKeeper : StageActObj
	{
		TheKeeperAI theKeeperAI;
		public TheTombB theTombB;
		public TheKeeper()
		{
			bBoss = true;
			bBeginBattle = true;

			defZ = 0.5f;

			filePathName = "Character/TheKeeper";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bDisableFarCamera = true;
			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = (int)Talribex.ActSystem.ActObj.ATTACK_TARGET.CHARACTER | (int)Talribex.ActSystem.ActObj.ATTACK_TARGET.MONSTER;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			theKeeperAI = new TheKeeperAI(this);
			addAIGraph(theKeeperAI);
		
			aiData.targetObj = Game.theOne.curStage.getMainObj();

			actSys.fnCheckChangeAct = fnCheckChangeAct;
		}

		/// <summary>
		/// This check runs on every action change, and leaving "潛入" starts the tomb swap. Changes
		/// are always allowed.
		/// </summary>
		public bool fnCheckChangeAct(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action oriAct)
		{
			if(oriAct != null)
			{
				if (oriAct.name == "潛入")
				{
					theKeeperAI.toTombB();
				}
			}
			return true;
		}

		public override void onEnterStage(Talribex.SideScroller.Stage stage)
		{
			base.onEnterStage(stage);
			bDisableFarCamera = true;
			if (theTombB != null)
			{
				// HP carried through the tomb, so damage dealt before the dive persists.
				unitAttr.HP.cur = theTombB.theKeeperRemainHP;
			}

			GameUI.theOne.bossWnd.setBoss(this);
		}

		public override void preWork(Talribex.SideScroller.StageInfo info)
		{
			base.preWork(info);

			if (actSys.curAct != null)
			{
				if (actSys.curAct.name == "地下")
				{
					// While "地下" plays, the boss is parked off-stage; "潛出" puts it back at defPos.
					setPos(new Talribex.Geometry.Point(-1000, -1000));
					updateAniPos();
				}

				if (actSys.curAct.name == "潛出")
				{
					setPos(defPos);
					updateAniPos();
				}
			}
		}

		public override bool onDeadNow()
		{
			base.onDeadNow();

			GameUI.theOne.closeBossWnd();

			Hero hero = (Hero)Game.theOne.curStage.getMainObj();
			hero.disableCameraRange(true);

            hero.unitAttr.full();

			Game.theOne.curStage.playMusic();

			Talribex.Script.Quest save = Talribex.Script.ScriptVM.questTable.getQuest("BOSS");

			// Read before the next line writes "dead", so bFirst is true only when the variable
			// did not already say "dead".
			bool bFirst = save.varTable.getVarString("TheKeeper") != "dead";

			save.varTable.setVar("TheKeeper", "dead");

			Talribex.Script.ScriptVM.shareVT.setVar("作戰中", false);

			if (bFirst)
			{
				if (Game.theOne.curStage.getObjInName("提燈老人") != null)
				{
					Game.theOne.curStage.objDisplayMan.enableDisplay(Game.theOne.curStage.baseData.stageID + ".提燈老人", true);
				}

				Talribex.Script.ScriptVM.shareVT.setVarAdd("第一次擊倒BOSS", "yes");
				hero.signTable.bGroundSlide = true;
				// On the first kill the hero learns ground slide, and the skill window is given
				// "巡墓人死亡". Repeat kills run that script through runDelayScript below instead.
				GameUI.theOne.openGainSkillWnd("習得滑行", "巡墓人死亡");

                Achievement.Set("NEW_ACHIEVEMENT_1_5_NAME");

                hero.clearSaveStage();
            }
			else
			{
				Talribex.Script.ScriptVM.shareVT.setVarAdd("第一次擊倒BOSS", "no");
				bFirst = false;
			}

			ItemDropTable.theOne.doDrop(SID.THE_KEEPER);

			var vCS = Game.theOne.curStage.getObjList(SID.CORPSE_SLAVE);

			// Only corpse slaves with bSummon set are killed.
			for (int i = 0; i < vCS.Count; i++)
			{
				var cs = (CorpseSlave)vCS[i];
				if (cs.bSummon)
				{
					cs.dmgHP_Monster(9999, StageObj.LOST_HP.HIT, 9999);
					cs.startAI("死亡");
				}
			}

			if (!bFirst)
				Game.theOne.curStage.runDelayScript(Talribex.SideScroller.Stage.DELAY_SCRIPT.BOSS_DEATH, "巡墓人死亡");



			return true;
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
		EffectAttach[] vEffectAttach;
		public override void afterWork(Talribex.SideScroller.StageInfo info)
		{
			base.afterWork(info);
			// The components are cached on the first frame. From the next frame on, after death,
			// every attached effect is hidden each frame.
			if(vEffectAttach == null)
			{
				vEffectAttach = aniObj.getUnityGO().GetComponentsInChildren<EffectAttach>();
			}
			else if(unitAttr.bDead)
			{
				for(int i = 0; i < vEffectAttach.Length; i++)
				{
					vEffectAttach[i].checkShow(false);
				}
			}

			// The clock runs only while a wall is behind the boss (facing right with a wall on the
			// left, or the reverse). Time spent there adds up and is not reset when the boss
			// leaves the wall.
			if (bFaceRight)
			{
				if (bWallL)
					forceRushClock.work(info.timeInfo.timePass);
			}
			else
			{
				if (bWallR)
					forceRushClock.work(info.timeInfo.timePass);
			}

			if (forceRushClock.bEnd)
			{
				// The forced attack fires only from the "站立/警戒" stance. Otherwise the clock stays
				// ended and the check repeats every frame.
				if (actSys.curAct.name == "站立/警戒")
				{
					forceRushClock.restart();
					string[] vs = new string[]
					{
						"雙跳斬後刺前跳", "回旋前壓"
					};
					int index = UnityEngine.Random.Range(0, vs.Length);

					((AIGroundChase2)aiGraph.getAIWork("地面追擊")).startBoxAct_IDName(vs[index], aiData);
				}
			}

			doSoftBlockX(vBlockObjID, info);
		}


		Talribex.Time.Clock forceRushClock = new Talribex.Time.Clock(2f);
	}
}
