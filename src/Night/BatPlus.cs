/*
 * Defines the stronger bat variant and its AI graph, which, unless read from file, is built from
 * AIHideAir, AIAirChase, AIAirRush, AIHurt, AIAirRetreat and AIDeath works. BatPlus repeats Bat's
 * setup, hit handling and afterWork and reuses Bat.DoFlyAttack with its own delay clock, but it
 * does not call enableSpine each frame.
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
	
	internal class BatPlusAI : AIGraph {
		public BatPlusAI() : base(SID.BAT_PLUS) {
			// Target info is set before the file check, so it holds both when the graph is read
			// from file and when it is built below.
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			if(_bReadFile) {
				return;
			}
			// Clears any existing works before the set built in code is added.
			clearAI();
			
			addAIWork(new AIHideAir("休息", "落下", "空中追擊"));
			
			AIAirChase aiAirChase = new AIAirChase("空中衝撞");
			addAIWork(aiAirChase);

			AIAirRush aiBlink = new AIAirRush("攻擊", "空中追擊", "空中撤退");
			addAIWork(aiBlink);
			
			AIHurt aiHurt = new AIHurt("空中追擊");
			addAIWork(aiHurt);
			
			AIAirRetreat aiAirRetreat = new AIAirRetreat("空中追擊");
			addAIWork(aiAirRetreat);

			AIDeath aiDeath = new AIDeath("死亡");
			addAIWork(aiDeath);

		}
	}

	public class BatPlus : StageActObj {
		Clock attackDelay = new Clock(2);
		public BatPlus() {
			defZ = 0.5f;
			gravityScale = 0;
			filePathName = "Character/BatPlus";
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
			addAIGraph(new BatPlusAI());
			queryLifeBar();

			attackDelay.setEnd();

			batCharm = new BatCharm(this);
		}
		override public void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront) {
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
		
		static int[]vBlockObjID = new int[] {
		};
		
		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			batCharm.afterWork(info);

			if(unitAttr.bDead) {
				targetCollideBit = PhysicObj.COLLIDE_MAP+PhysicObj.COLLIDE_PLAYER;
				buffEffectman.release();
				return;
			}

			gravityScale = 0;
			targetCollideBit = 0;
			// Shares Bat's contact-hit routine, passing this instance's own attackDelay so each
			// bat keeps a separate timer.
			Bat.DoFlyAttack(this, attackDelay, info);
		}
		public BatCharm batCharm;
	}
}
