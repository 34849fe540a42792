/*
 * A flying enemy that ignores gravity, runs a BatAI graph and a BatCharm helper, and deals contact
 * damage through the static DoFlyAttack, which BatPlus also uses. preWork and afterWork run the
 * base step and then the charm's matching step. While alive, afterWork re-forces zero gravity and
 * no target collision before it tries a contact hit.
 */
namespace Night {
using Talribex.Time;
using Talribex.AI;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Rect = Talribex.Geometry.Rect;

	public class Bat : StageActObj {
		/// <summary>
		/// Set to its end in the constructor and restarted only in _beHitAI, so being hit pauses
		/// this bat's contact damage until the clock ends again.
		/// </summary>
		Clock attackDelay = new Clock(2);
		public Bat() {
			defZ = 0.5f;
			gravityScale = 0;
			bCheckWaterSurface = false;
			filePathName = "Character/Bat";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = PhysicObj.COLLIDE_OBJ;
			targetCollideBit = 0;
			attackTargetFlag = StageObj.objType.Hero;
			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(1 << AE_Overlap.HURT_TYPE);
			addAIGraph(new BatAI());
			queryLifeBar();

			attackDelay.setEnd();

			batCharm = new BatCharm(this);
		}
		override public void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront) {
			// The lookup is by work name and yields null when that work is missing or is not an
			// AIAirRush; then only the base reaction and the clock restart happen.
			AIAirRush aiAirRush = aiGraph.getAIWork("空中衝撞") as AIAirRush;
			if(aiAirRush != null) {
				aiAirRush.onBeHitStop();
			}
			base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
			attackDelay.restart();
		}
		override public void preWork(StageInfo info) {
			base.preWork(info);
			batCharm.preWork(info);
		}
		
		/// <summary>
		/// Hits batSO's AI target at most once per call. The hit needs all of these: the current
		/// work is an AIAirRush in HIT mode, the delay clock has ended, the AttackBox collider
		/// overlaps the target, the hit check allows it, the target is alive, the two are not both
		/// charmed, and the target is not dodging. A landed hit ends the rush through onBeHitStop.
		/// </summary>
		public static void DoFlyAttack(StageObj batSO, Clock attackDelay, StageInfo info) {
			AIWork curWork = batSO.aiGraph.getCurAIWork();
			if(curWork is AIAirRush) {
				AIAirRush aiAirRush = curWork as AIAirRush;
				if(aiAirRush.mode == AIAirRush.MODE.HIT) {
					// The delay clock advances only during HIT mode, so time spent in other works
					// does not count toward it.
					attackDelay.work(info.timeInfo.timePass);
					if(!attackDelay.bEnd)
						return;

					Rect attackRect = new Rect(batSO.aniObj.getGO("AttackBox").GetComponent<BoxCollider2D>());
					StageObj targetObj = batSO.aiData.targetObj;
					if(targetObj == null)
						return;
					if(!attackRect.isOverlap(targetObj.rect)) return;
					
					if(targetObj != null) {
						if(!ItemSpell.CheckCanHitTarget(batSO, targetObj)) {
							return;
						}
						if(targetObj.isDead())
							return;
						StageActObj targetUnit = targetObj as StageActObj;
						if(batSO.aiGraph.isInCharm()
							&& targetUnit.aiGraph.isInCharm()
						)
							return;
						if(!targetUnit.actSys.isDodge()) {
							float defRate;
							if(targetUnit is Hero) {
								defRate = (targetUnit as Hero).getTotalDEFRate(true);
							}
							else {
								defRate = 0f;
							}
							// If Hero.GetGameRoundATK returns 40 and the hero's defence rate is
							// 0.25, damage is (int)30 = 30; with 45 and 0.3 it is (int)31.5 = 31.
							// Non-hero targets take the full value.
							int damage = (int) ( Hero.GetGameRoundATK(batSO.unitAttr.getMonsterATK()) * (1f-defRate));
							bool bBackwardHurt = !( targetUnit.bFaceRight == batSO.bFaceRight );
							if(targetUnit is Hero) {
								targetUnit.dmgHP_Hero(damage, LOST_HP.HIT, 0, true);
								targetUnit._beHitHero(batSO, 0, AE_Overlap.HURT.NORMAL_BACK, new Point(1, 0), 0.5f, 0, bBackwardHurt);
							}
							else {
								targetUnit.dmgHP_Monster(damage, LOST_HP.HIT, 0);
								targetUnit._beHitAI(batSO, AE_Overlap.HURT.NORMAL_BACK, new Point(1, 0), 99.99f, 30, bBackwardHurt);
							}
							targetUnit.showBloodDefault(batSO.centerPos, batSO.bFaceRight);
							targetUnit.showDamageInfo(damage);
							aiAirRush.onBeHitStop();
						}
					}
				}
			}
		}
		static int[]vBlockObjID = new int[] {
		};
		
		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			batCharm.afterWork(info);

			// Once dead, the object collides with map and player, and the gravity reset and attack
			// below are skipped.
			if(unitAttr.bDead) {
				targetCollideBit = PhysicObj.COLLIDE_MAP+PhysicObj.COLLIDE_PLAYER;
				buffEffectman.release();
				return;
			}

			gravityScale = 0;
			targetCollideBit = 0;
			aniObj.enableSpine();
			DoFlyAttack(this, attackDelay, info);
		}

		public BatCharm batCharm;
	}
}
