/*
 * A stationary boss actor that turns named action notifications into attacks aimed at the stage's
 * main object, and on death spawns a follow-up object at the position saved when it entered the
 * stage. The constructor sets its flags, builds the shared line effect once and attaches its AI
 * graph. Each frame, afterWork drains notifications only while an act is running and the unit is
 * not dead. It then advances the explosion, serial-explosion and line-trail lists, dropping
 * finished entries, and finally applies soft blocking.
 */
using System.Collections.Generic;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.SideScroller;

namespace Night
{
	// 巡墓人之墓: 不會移動的頭目, 施法在英雄腳下引爆, 召喚屍奴; 倒下後巡墓人出場
	public class TheTombA : StageActObj
	{
		/// <summary>
		/// Static, so every instance shares it: onEnterStage writes it and onDeadNow reads it, and
		/// the last instance to enter wins.
		/// </summary>
		public static Point INIT_POS;

		const float SERIAL_EXPLODE_DIFF_X = 3.0f;
		const int SERIAL_EXPLODE_COUNT = 3;
		const float SUMMON_DIST_X = 4.0f;

		static Talribex.Effect.EffectInfo linePrefabInfo;

		TheTombAAI theTombAAI;
		List<FingerExplode> vFingerExplode = new List<FingerExplode>();
		List<SerialFingerExplode> vSerialFingerExplode = new List<SerialFingerExplode>();
		List<LineTrail> vLineTrail = new List<LineTrail>();

		public TheTombA()
		{
			bBoss = true;
			bBeginBattle = true;

			defZ = 0.5f;

			filePathName = "Character/TheTombA";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bDisableFarCamera = true;
			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = Talribex.ActSystem.AEInfo.TARGET_FLAG_ENEMY | Talribex.ActSystem.AEInfo.TARGET_FLAG_PLAYER;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			FingerExplode.INIT_PREFAB();
			// The null check builds the effect info and pre-creates its free object only for the
			// first instance; later instances reuse it.
			if (linePrefabInfo == null)
			{
				linePrefabInfo = new Talribex.Effect.EffectInfo();
				linePrefabInfo.effectPathName = "Character/TheTombKeeper/Effect/TKEffect_Line";
				linePrefabInfo.maxEmitTime = 1;
				linePrefabInfo.maxLeftTime = 2;
				linePrefabInfo.localZ = -2;
				linePrefabInfo.preCreateFreeGameObject();
			}

			theTombAAI = new TheTombAAI(this);
			addAIGraph(theTombAAI);

			aiData.targetObj = Game.theOne.curStage.getMainObj();
		}

		public override void onEnterStage(Stage stage)
		{
			base.onEnterStage(stage);
			bDisableFarCamera = true;
			INIT_POS = pos;

			GameUI.theOne.bossWnd.setBoss(this);
		}

		public override bool onDeadNow()
		{
			base.onDeadNow();

			// 墓倒下, 巡墓人從墓裡出來
			TheKeeper theKeeper = (TheKeeper)Game.theOne.curStage.createObjNextFrame(SID.THE_KEEPER, INIT_POS);
			theKeeper.bFaceRight = bFaceRight;
			return true;
		}

		// 在 pos 召喚一隻屍奴, 從墓拉一條線過去
		void summonCorpseSlave(Point p)
		{
			CorpseSlave cs = (CorpseSlave)Game.theOne.curStage.createObjNextFrame(SID.CORPSE_SLAVE, p);
			cs.bSummon = true;
			cs.bSummonDelete = true;
			cs.bNoWriteEditor = true;
			cs.aiData.targetObj = Game.theOne.curStage.getMainObj();
			vLineTrail.Add(new LineTrail(linePrefabInfo, centerPos, p));
		}

		/// <summary>
		/// Pops notifications in queue order until null, acting on each one. The hero position is
		/// sampled when each notification is read, and unmatched strings are dropped.
		/// </summary>
		void doNotify(Hero hero)
		{
			AE_Notify n = actSys.popNotify();
			while (n != null)
			{
				if (n.info == "爆炸A")
				{
					vFingerExplode.Add(new FingerExplode(this, hero.pos, FingerExplode.MODE.A));
				}
				else if (n.info == "爆炸B")
				{
					vFingerExplode.Add(new FingerExplode(this, hero.pos, FingerExplode.MODE.B));
				}
				else if (n.info == "連續爆炸")
				{
					vSerialFingerExplode.Add(new SerialFingerExplode(hero.pos, SERIAL_EXPLODE_DIFF_X, SERIAL_EXPLODE_COUNT));
				}
				else if (n.info == "召喚")
				{
					// Two slaves are placed symmetrically, so at pos.x = 10 they land at 6 and 14
					// on the same y.
					summonCorpseSlave(new Point(pos.x - SUMMON_DIST_X, pos.y));
					summonCorpseSlave(new Point(pos.x + SUMMON_DIST_X, pos.y));
				}
				n = actSys.popNotify();
			}
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			if (actSys.curAct != null && !unitAttr.bDead)
			{
				doNotify((Hero)info.stage.getMainObj());
			}

			// Stepping i back after RemoveAt keeps the element that shifts into slot i from being
			// skipped; the next two loops rely on the same pattern.
			for (int i = 0; i < vFingerExplode.Count; i++)
			{
				vFingerExplode[i].work(info, this);
				if (vFingerExplode[i].bEnd)
				{
					vFingerExplode.RemoveAt(i);
					i--;
				}
			}
			for (int i = 0; i < vSerialFingerExplode.Count; i++)
			{
				vSerialFingerExplode[i].work(info);
				if (vSerialFingerExplode[i].bEnd)
				{
					vSerialFingerExplode.RemoveAt(i);
					i--;
				}
			}
			for (int i = 0; i < vLineTrail.Count; i++)
			{
				// Trails advance by elapsed frame time and are removed once bReach is set.
				vLineTrail[i].work(info.timeInfo.timePass);
				if (vLineTrail[i].bReach)
				{
					vLineTrail.RemoveAt(i);
					i--;
				}
			}

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
