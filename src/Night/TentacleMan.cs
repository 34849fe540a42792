/*
 * A two-phase boss waits hidden with its AI off until beginBattle. Its first death plays the "變身"
 * morph instead of dying, and afterWork finishes the morph by refilling HP and switching
 * TentacleManAI to tentacle actions. Only the second phase's death runs the kill sequence. Each
 * afterWork also drains the action system's notifications, spawning ground fires, ghost heads and
 * ground tentacles. GroundFire moves the fire effect along the ground toward the hero and deals
 * damage through that effect's damage component.
 */
using Talribex.AI;
namespace Night
{
	class TentacleManAI : AIGraph
	{
		/// <summary>
		/// Ground ambush is set to end by switching to "地面追擊".
		/// </summary>
		public TentacleManAI() : base(SID.TENTACLE_MAN)
		{
			bRetreatIfBossFight = false;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
			((AIHideGround)getAIWork("地面埋伏")).endAIName = "地面追擊";
		}

		/// <summary>
		/// Called once, when the morph ends: it points the second chase work (index 1) at the
		/// tentacle run and stand actions, makes the graph use it, and swaps in the tentacle
		/// execution actions.
		/// </summary>
		public void toModeB()
		{
			((AIGroundChase2)getAIWork("地面追擊", 1)).setActName(new string[] { "觸手/跑步" }, new string[] { "觸手/站立" });
			useAIGrounrChase2(1);

			((AIExecution)getAIWork("處決")).setActName("觸手處決/起始", "觸手處決/循環", "觸手處決/結束", "觸手處決/死亡");
		}
	}
	public class GroundFire : GroundMoveObj
	{
		public GroundFire(Talribex.Geometry.Point initPos, bool bToRight, float speedInit, float speedMax, float speedInc, Talribex.Effect.EffectInfo effectInfoMove)
			: base(new int[] { SID.HERO }, initPos, bToRight, speedInit, speedMax, speedInc, effectInfoMove)
		{
		}

		/// <summary>
		/// The fire fades on its first hit; damage comes only from a DamageCom on the moving
		/// effect, so without one the hit just fades.
		/// </summary>
		public override void onHitTarget(StageObj so)
		{
			beginFade();
			DamageCom damageCom = effectInfoMove.goEffect.GetComponent<DamageCom>();
			if (damageCom != null)
			{
				damageCom.applyHit(so);
			}
		}
	}

	public class TentacleMan : StageActObj
	{
		enum MODE
		{
			A, MORPH, B,
		}

		TentacleManAI tentacleManAI;
		/// <summary>
		/// The mode only moves forward: A, then MORPH, then B.
		/// </summary>
		MODE mode = MODE.A;

		public TentacleMan()
		{
			bBoss = true;
			bBeginBattle = false;

			// 一般
			defZ = 0.5f;


			filePathName = "Character/TentacleMan";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = (int)Talribex.ActSystem.ActObj.ATTACK_TARGET.CHARACTER;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			tentacleManAI = new TentacleManAI();
			addAIGraph(tentacleManAI);

			// The AI stays off until beginBattle; afterWork keeps forcing it off before then.
			aiGraph.bEnable = false;

			actSys.fnAlterChangeAct = fnAlterChangeAct;
			actSys.fnCheckChangeAct = fnCheckChangeAct;

			// The effect info is static and built once for all instances; createGroundFire
			// repositions it before every use.
			if (groundFireEffectInfo == null)
			{
				groundFireEffectInfo = new Talribex.Effect.EffectInfo();
				groundFireEffectInfo.effectPathName = "Effect/Enemies/TentacleMan/TentacleMan2_skillB";
				groundFireEffectInfo.maxEmitTime = 99999;
				groundFireEffectInfo.maxLeftTime = 0.1f;
				groundFireEffectInfo.preCreateFreeGameObject();
			}
		}

		private bool fnCheckChangeAct(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action oriAct)
		{
			return true;
		}
		/// <summary>
		/// In mode B the generic "後退" action is swapped for the tentacle version; every other
		/// action name passes through unchanged.
		/// </summary>
		private string fnAlterChangeAct(string oriActName, string newActName)
		{
			if (mode == MODE.B)
			{
				if (newActName == "後退")
					return "觸手/後退";
			}

			return newActName;
		}

		public override void onEnterStage(Talribex.SideScroller.Stage stage)
		{
			base.onEnterStage(stage);

			enableAI(false);
			aiGraph.bStopWork = true;
			// The boss sits in its hidden loop until the battle begins.
			aniObj.setLoopAni("Hide");
		}

		public override void beginBattle()
		{
			base.beginBattle();

			bBeginBattle = true;
			Game.theOne.gameUI.openBossWnd(this);

			enableAI(true);
			enablePassiveOverlap(true);
			aiGraph.bStopWork = false;
		}

		public override void preWork(Talribex.SideScroller.StageInfo info)
		{
			base.preWork(info);
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		/// <summary>
		/// Returning false keeps the boss alive. In mode A it starts the morph, and during MORPH
		/// further deaths are ignored. Only mode B runs doDead and confirms death.
		/// </summary>
		public override bool onDeadNow()
		{
			if (mode == MODE.A)
			{
				toModeMorph();
				return false;
			}

			if(mode == MODE.B)
			{
				doDead();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Marks the boss dead in the "BOSS" quest table and frees the hero's camera range. It
		/// swaps the boss music for stage music, closes the boss window, clears "作戰中", shakes the
		/// camera and refills the hero. Last, it queues the "觸手死亡" script.
		/// </summary>
		void doDead()
		{
			startAI("死亡");
			Talribex.Script.Quest save = Talribex.Script.ScriptVM.questTable.getQuest("BOSS");
			save.varTable.setVar("TentacleMan", "dead");

			Hero hero = Game.theOne.curStage.getMainObj() as Hero;

			hero.disableCameraRange(true);

			Talribex.Sound.MusicMan.StopMusic();

			Game.theOne.gameUI.closeBossWnd();

			Talribex.Script.ScriptVM.shareVT.setVar("作戰中", false);

			Game.theOne.curStage.camera.beginShake(Talribex.SideScroller.SHAKE.LARGE, 3f);

            Achievement.Set("NEW_ACHIEVEMENT_1_24_NAME");

            Game.theOne.curStage.playMusic();

			hero.unitAttr.full();

			Game.theOne.curStage.runDelayScript(Talribex.SideScroller.Stage.DELAY_SCRIPT.BOSS_DEATH, "觸手死亡");
		}

		void toModeMorph()
		{
			actSys.startAct("變身");
			enableAI(false);

			mode = MODE.MORPH;
		}

		/// <summary>
		/// info is comma separated: field 1 is the head count and field 2 the gap, so at least
		/// three fields are needed. Heads are centred on the boss. For example, count 3 with gap 2
		/// gives ox -2 and offsets -2, 0, 2; count 4 with gap 2 gives ox -3 and offsets -3, -1, 1,
		/// 3.
		/// </summary>
		void addGhostHeadGround(string info)
		{
			string[] vs = info.Split(new char[] { ',' });
			int count = Parse.Int(vs[1]);
			float gap = Parse.Float(vs[2]);

			float ox;
			{
				ox = count % 2 == 0 ? -(count / 2) * gap : -(count / 2) * gap;

				if (count % 2 == 0)
				{
					ox = -(count / 2 * gap - gap * 0.5f);
				}
				else
				{
					ox = -(count / 2 * gap);
				}
			}

			int i;
			Talribex.Geometry.Point pp;
			for (i = 0; i < count; i++)
			{
				pp = pos;
				pp.x += gap * i + ox;

				new GhostHead(GhostHead.MODE.RAISE, pp, UnityEngine.Random.Range(9f, 18f));
			}
		}

		/// <summary>
		/// Spawns one tracking head at each of four animation child objects, "GhostHeadAir_0" to
		/// "GhostHeadAir_3".
		/// </summary>
		void addGhostHeadAir()
		{
			int i;
			Talribex.Geometry.Point p;
			UnityEngine.GameObject headGO;
			for (i = 0; i < 4; i++)
			{
				headGO = aniObj.getGO("GhostHeadAir_" + i);
				p = new Talribex.Geometry.Point(headGO.transform.position);

				new GhostHead(GhostHead.MODE.TRACK, p, UnityEngine.Random.Range(9f, 18f));

			}
		}

		static Talribex.Effect.EffectInfo groundFireEffectInfo;
		/// <summary>
		/// The probe starts dx ahead and 10 units up, is snapped onto the ground found by
		/// getGroundPlatform, then lifted by 0.001. The fire heads right when dx is positive, and
		/// each fire lives 5 seconds.
		/// </summary>
		public void createGroundFire(float dx, float speedInit, float speedInc, float speedMax)
		{
			Talribex.Geometry.Point p = pos;
			p.x += dx;
			p.y += 10;
			bool bToRight = dx > 0;

			Talribex.Geometry.Point v = new Talribex.Geometry.Point();
			groundFireEffectInfo.setPosition(p);

			Game.theOne.curStage.physicMan.getGroundPlatform(p, -16, ref v);
			p = v;
			p.y += 0.001f;

			GroundFire gf = new GroundFire(p, bToRight, speedInit, speedInc, speedMax, groundFireEffectInfo);
			gf.setLifeTime(5f);

		}

		public override void onDeadFinish()
		{
			Game.theOne.curStage.scriptVM.beginScript("觸手死亡");
		}

		public override void afterWork(Talribex.SideScroller.StageInfo info)
		{
			base.afterWork(info);

			// Reapplied every frame so nothing can turn the AI on before the battle starts.
			if (!bBeginBattle)
				enableAI(false);

			aniObj.enableSpine();

			// The morph is complete once "變身" is no longer the current action. Phase B then starts
			// with full HP and passive overlap re-enabled.
			if (mode == MODE.MORPH && !actSys.checkAct("變身"))
			{
				unitAttr.HP.full();
				enableAI(true);
				tentacleManAI.toModeB();
				enablePassiveOverlap(true);
				mode = MODE.B;
			}

			Talribex.ActSystem.AE_Notify notify = actSys.popNotify();
			// Every queued notification is handled in the same frame.
			while (notify != null)
			{
				if (notify.info == "地火_快")
				{
					// The fast fire spawns 8 units ahead in the facing direction and gets larger
					// speed arguments; the slow one spawns 6 units ahead.
					float xx = bFaceRight ? 8 : -8;
					createGroundFire(xx, 1, 16, 8);
				}
				else if (notify.info == "地火_慢")
				{
					float xx = bFaceRight ? 6 : -6;
					createGroundFire(xx, 1, 8, 4);
				}
				else if (notify.info.IndexOf("飛頭空中") >= 0)
				{
					addGhostHeadAir();
				}
				else if (notify.info.IndexOf("飛頭地面") >= 0)
				{
					addGhostHeadGround(notify.info);
				}
				else if (notify.info == "地刺")
				{
					// A ground tentacle goes under the main object's top position. It is snapped
					// to the ground when getGroundPlatform finds a platform, and it is created on
					// the next frame.
					Talribex.Geometry.Point p = info.stage.getMainObj().topPos, vv;
					vv = new Talribex.Geometry.Point();

					if (info.stage.physicMan.getGroundPlatform(p, -20, ref vv) != null)
					{
						p = vv;
					}

					var gt = (GroundTentacle)info.stage.createObjNextFrame(SID.GROUND_TENTACLE, p);
					{
						float speed = bFaceRight ? 4 : -4;
						speed = 0;
						gt.init(speed, 1, p);
					}
				}

				notify = actSys.popNotify();
			}

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
