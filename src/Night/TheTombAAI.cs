/*
 * Logic for TheTombA and its explosion attacks. TheTombAAI records the group ID named by each
 * finished action box. After a cast or summon box it queues a turn box if the hero stands on the
 * other side, and the next work call runs it. SerialFingerExplode places a row of mode-B
 * FingerExplodes across the hero's position, 0.15 seconds apart. FingerExplode shows a delayed or
 * charging effect for 0.5 seconds; in mode B the real explosion follows. LineTrail moves an effect
 * to a target point. FingerExplode.INIT_PREFAB must run before any FingerExplode is built, because
 * the constructor and work use the static effect infos without null checks.
 */
using System.Collections.Generic;
using Talribex.AI;

namespace Night
{
	class TheTombAAI : AIGraph
	{
		Hero hero;
		TheTombA theTombA;
		string nextActBoxName = null;

		public int curAIGC_GroupID = 0;

		public TheTombAAI(TheTombA _theTombA) : base(SID.THE_TOMB_A)
		{
			bRetreatIfBossFight = false;
			theTombA = _theTombA;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
			((AIGroundChase2)getAIWork("地面追擊")).fnEndActBox = new AIGroundChase2.FN_END_ACT_BOX(onEndActBox);

			// The hero is cached once at construction and used for every side check.
			hero = (Hero)Game.theOne.curStage.getMainObj();

			// The "Character/TheKeeper" prefab object is created ahead of use.
			PrefabGOMan.PreCreateFreeGameObject("Character/TheKeeper");
		}

		public void onEndActBox(Talribex.AI.BoxInfo info)
		{
			// A nextGroupID of -1 keeps the current group.
			if (info.baseBoxInfo.nextGroupID != -1)
			{
				curAIGC_GroupID = info.baseBoxInfo.nextGroupID;
			}

			if (info.idName.IndexOf("施法") >= 0 || info.idName.IndexOf("召喚") >= 0)
			{
				// Standing left with the hero to its right queues "左換右"; standing right with the
				// hero to its left queues "右換左".
				if (theTombA.actSys.curAct.name == "站立/左")
				{
					if (hero.pos.x > theTombA.pos.x)
					{
						nextActBoxName = "左換右";
					}
				}
				else if (theTombA.actSys.curAct.name == "站立/右")
				{
					if (hero.pos.x < theTombA.pos.x)
					{
						nextActBoxName = "右換左";
					}
				}
			}
		}

		public override void work(Talribex.AI.AIData info)
		{
			base.work(info);

			AIGroundChase2 aiData = (AIGroundChase2)getAIWork("地面追擊");
			// The callback is attached again if it has been cleared.
			if (aiData.fnEndActBox == null)
			{
				aiData.fnEndActBox = new AIGroundChase2.FN_END_ACT_BOX(onEndActBox);
			}

			if (nextActBoxName != null)
			{
				aiData.startBoxAct_IDName(nextActBoxName, info);
				// The queued box runs only once, then is cleared.
				nextActBoxName = null;
			}
		}
	}

	class LineTrail
	{
		Talribex.Effect.EffectInfo lineEffectInfo;

		public LineTrail(Talribex.Effect.EffectInfo linePrefabInfo, Talribex.Geometry.Point fromPos, Talribex.Geometry.Point _toPos)
		{
			curPos = fromPos;
			toPos = _toPos;
			linePrefabInfo.setPosition(curPos);
			lineEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(linePrefabInfo);
		}

		Talribex.Geometry.Point curPos;
		Talribex.Geometry.Point toPos;

		public bool bReach = false;

		public void work(float timePass)
		{
			// moveTo reports arrival; the trail moves 100 units per second, about 1.67 units per
			// frame at 60 frames per second.
			bReach = curPos.moveTo(toPos, 100 * timePass);
			lineEffectInfo.setPosition(curPos);
			if (bReach)
			{
				lineEffectInfo.beginFade(0.01f);
			}
		}
	}

	class SerialFingerExplode
	{
		List<FingerExplode> vFingerExplode = new List<FingerExplode>();
		Talribex.Time.Clock lineClock = new Talribex.Time.Clock(0.15f);
		List<Talribex.Geometry.Point> vExplodePos;

		int lineOffset = 0;
		public bool bEnd = false;

		public SerialFingerExplode(Talribex.Geometry.Point heroPos, float diffX, int _count)
		{
			// For example, count 2, diffX 3 and hero x 10 give 5 points at x 4, 7, 10, 13 and 16,
			// all at the hero's y.
			int totalCount = _count * 2 + 1;

			Talribex.Geometry.Point p = heroPos;
			p.x += -diffX * _count;
			Talribex.Geometry.Point tp = p;

			vExplodePos = new List<Talribex.Geometry.Point>();
			for (int i = 0; i < totalCount; i++)
			{
				vExplodePos.Add(new Talribex.Geometry.Point(tp.x + diffX * i, tp.y));
			}
		}

		public void work(Talribex.SideScroller.StageInfo info)
		{
			// One explosion is added each time the 0.15-second clock ends, so the first appears
			// 0.15 seconds in. bEnd is set on a later frame, once every point is used and every
			// explosion has finished.
			if (lineOffset < vExplodePos.Count)
			{
				lineClock.work(info.timeInfo.timePass);
				if (lineClock.bEnd)
				{
					lineClock.restart();
					// tombA is null here, so these explosions never heal the tomb.
					vFingerExplode.Add(new FingerExplode(null, vExplodePos[lineOffset], FingerExplode.MODE.B));
					lineOffset++;
				}
			}
			else if (vFingerExplode.Count <= 0)
			{
				bEnd = true;
			}

			for (int i = 0; i < vFingerExplode.Count; i++)
			{
				vFingerExplode[i].work(info, null);
				if (vFingerExplode[i].bEnd)
				{
					vFingerExplode.RemoveAt(i);
					i--;
				}
			}
		}
	}

	class FingerExplode
	{
		public enum MODE
		{
			A, B,
		}

		static Talribex.Effect.EffectInfo delayEexplodePrefabInfo;
		static Talribex.Effect.EffectInfo chargingPrefabInfo;
		static Talribex.Effect.EffectInfo explodePrefabInfo;

		Talribex.Effect.EffectInfo explodeEffectInfo;

		public bool bEnd = false;
		Talribex.Geometry.Point toPos;
		Talribex.Time.Clock delayClock;

		TheTombA tombA;
		MODE mode;
		public FingerExplode(TheTombA _theTombA, Talribex.Geometry.Point _toPos, MODE _mode)
		{
			tombA = _theTombA;

			if (hitSound == null)
				hitSound = Talribex.Sound.SoundClipR.Query("Sound/FireExplosion3");

			mode = _mode;
			toPos = _toPos;

			// Both modes wait 0.5 seconds. Mode A shows the delayed-explosion effect straight
			// away, and its DamageCom gets exclusiveTargetSID set to SID.THE_TOMB_A.
			if (mode == MODE.A)
			{
				delayClock = new Talribex.Time.Clock(0.5f);
				delayEexplodePrefabInfo.setPosition(toPos);
				explodeEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(delayEexplodePrefabInfo);

				var dc = explodeEffectInfo.goEffect.GetComponentInChildren<DamageCom>();
				if (dc != null)
				{
					dc.exclusiveTargetSID = SID.THE_TOMB_A;
				}
			}
			else
			{
				delayClock = new Talribex.Time.Clock(0.5f);
				chargingPrefabInfo.setPosition(toPos);
				explodeEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(chargingPrefabInfo);
			}

		}

		public static void INIT_PREFAB()
		{
			if (delayEexplodePrefabInfo == null)
			{
				delayEexplodePrefabInfo = new Talribex.Effect.EffectInfo();
				delayEexplodePrefabInfo.effectPathName = "Character/TheTombKeeper/Effect/TKEffect_Explosion_Delay";
				delayEexplodePrefabInfo.maxEmitTime = 2;
				delayEexplodePrefabInfo.maxLeftTime = 5;
				delayEexplodePrefabInfo.localZ = -2;

				delayEexplodePrefabInfo.preCreateFreeGameObject();

			}
			if (chargingPrefabInfo == null)
			{
				chargingPrefabInfo = new Talribex.Effect.EffectInfo();
				chargingPrefabInfo.effectPathName = "Character/TheTombKeeper/Effect/TKEffect_Explosion_Charging";
				chargingPrefabInfo.maxEmitTime = 3;
				chargingPrefabInfo.maxLeftTime = 5;
				chargingPrefabInfo.localZ = -2;
				chargingPrefabInfo.preCreateFreeGameObject();
			}
			if (explodePrefabInfo == null)
			{
				explodePrefabInfo = new Talribex.Effect.EffectInfo();
				explodePrefabInfo.effectPathName = "Character/TheTombKeeper/Effect/TKEffect_Explosion";
				explodePrefabInfo.maxEmitTime = 3;
				explodePrefabInfo.maxLeftTime = 5;
				explodePrefabInfo.localZ = -2;
				explodePrefabInfo.preCreateFreeGameObject();
			}
		}

		static Talribex.Sound.SoundClipR hitSound;

		public void work(Talribex.SideScroller.StageInfo stageInfo, TheTombA theTombA)
		{
			delayClock.work(stageInfo.timeInfo.timePass);

			// bEnd is set as soon as the delay ends. Mode B then spawns the real explosion at
			// toPos and wires its DamageCom.
			if (delayClock.bEnd)
			{
				bEnd = true;
				if (mode == MODE.B)
				{
					explodePrefabInfo.setPosition(toPos);
					explodeEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(explodePrefabInfo);

					var dc = explodeEffectInfo.goEffect.GetComponentInChildren<DamageCom>();
					if (dc != null)
					{
						dc.fnAfterHitTarget = onAfterHitTarget;
						dc.exclusiveTargetSID = SID.THE_TOMB_A;
					}
				}
			}
		}

		public bool onAfterHitTarget(StageActObj so)
		{
			if (so is Hero)
			{ }
			else if (so is CorpseSlave)
			{
				// A corpse slave killed by the explosion heals tombA by 60, but only while tombA
				// is set and alive.
				if (so.unitAttr.bDead)
				{
					if (tombA != null)
					{
						if (!tombA.unitAttr.bDead)
						{
							tombA.unitAttr.HP.add(60);
						}
					}
				}
				return true;
			}

			return true;
		}
	}
}
