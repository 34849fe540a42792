/*
 * Defines a ground enemy that patrols, then chases with air turning disabled and picks among box
 * actions for attacks, a charge and a close backstep. It requests a life bar and touch handling at
 * construction and soft-blocks a fixed ID list after each frame.
 */
namespace Night {
	using UnityEngine;
	using Talribex.SideScroller;
	using Talribex.ActSystem;
	using Talribex.Time;
	using System.Diagnostics;
	using Talribex.Geometry;
	using Talribex.Physic;
using Talribex.AI;
	using Debug = UnityEngine.Debug;
	
	internal class BigRatAI : AIGraph {
		public BigRatAI() : base(SID.BIG_RAT) {
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			if(_bReadFile) {
				( getAIWork("地面追擊") as AIGroundChase2 ).bNoAirTurn = true;
				return;
			}
			clearAI();

			addAIWork(new AIGroundPatrol("地面追擊"));
			addAIWork(new AIHurt("地面追擊"));
			AIGroundChase2 ai = new AIGroundChase2(true);
			ai.bNoAirTurn = true;
			addAIWork(ai);
			// Three box actions share the key 攻擊/第一段 and the same numbers, and they differ only in
			// their act list.
			ai.addBoxAction(null, "攻擊/第一段", null, new string[]{"攻擊/第一段"}, 0f, 1f, 2.5f);
			ai.addBoxAction(null, "攻擊/第一段", null, new string[]{"攻擊/第一段快"}, 0f, 1f, 2.5f);
			ai.addBoxAction(null, "攻擊/第一段", null, new string[]{"攻擊/兩段攻擊"}, 0f, 1f, 2.5f);
			ai.addBoxAction(null, "衝撞", null, new string[]{"衝撞/預備", "衝撞/進行"}, 0f, 0.1f, 3f);
			ai.addBoxAction(null, "貼身後退", null, new string[]{"後退"}, 0.2f, 0.7f, 6.5f);
			addAIWork(new AIDeath(null));
		}
	}
	public class BigRat : StageActObj {
		public BigRat() {
			defZ = 0.5f;
			filePathName = "Character/BigRat";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = PhysicObj.COLLIDE_MON;
			targetCollideBit = PhysicObj.COLLIDE_MAP + PhysicObj.COLLIDE_PLAYER;
			attackTargetFlag = StageObj.objType.Hero;
			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(1 << AE_Overlap.HURT_TYPE);
			addAIGraph(new BigRatAI());
			queryLifeBar();
			queryTouch();
		}
		override public void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront) {
			base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
		}

		override public void preWork(StageInfo info) {
			base.preWork(info);
			KeyMan keyMan = (KeyMan)info.keyMan;
		}
		
		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			doSoftBlockX(vBlockObjID, info);
		}
		static int[]vBlockObjID = new int[] {
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
			SID.CROSSBOW_MAN,
		};
	}
}
