/*
 * Defines an enemy that patrols, chases and uses close actions including laying ground traps, with
 * a one-time near-death phase before dying. The first fatal hit holds HP at 1, starts a dying act
 * and stops the AI. A later fatal hit, or leaving the camera view during the dying loop act,
 * starts the death AI. While the act system has a range notify, a strip in front of it gives the
 * hero a water effect.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.IO;
using Talribex.Effect;
using Talribex.Editor;
using Talribex.Physic;
using Talribex.Ani;
using Talribex.Sound;
using Rect = Talribex.Geometry.Rect;

namespace Night{
	class TrapManAI : AIGraph {
		public TrapManAI() : base( SID.TRAP_MAN ) {
			setTargetInfo( AIGraph.vTargetOfMonster , AIGraph.TARGET.FIRST , 3f );
			// When the graph was read from file, the defaults below are skipped. Otherwise the AI
			// is rebuilt with patrol, a chase with four box actions, hurt and death works.
			if ( _bReadFile ) {
				return;
			}
			clearAI();
			AIGroundPatrol gp = new AIGroundPatrol( "地面追擊" );
			gp.setWaitTime( 3f , 6f );
			addAIWork( gp );
			AIGroundChase2 gc = new AIGroundChase2( true );
			addAIWork( gc );
			gc.addBoxAction( null , "勾倒" , null , new string[]{"勾倒"} , 0.3f , 1f , 3.5f );
			gc.addBoxAction( null , "噴水" , null , new string[]{"噴水"} , 0f , 0f , 4.5f );
			gc.addBoxAction( null , "設置陷阱" , null , new string[]{"設置陷阱"} , 0.3f , 1f , 4.5f );
			gc.addBoxAction( null , "擦汗" , null , new string[]{"擦汗"} , 0.3f , 1f , 4.5f );
			addAIWork( new AIHurt( "地面追擊" ) );
			addAIWork( new AIDeath( null ) );
		}
	}
	public class TrapMan : StageActObj {
		private Hero hero;
		private bool bNeedBeg = true;
		#region Constructor
		public TrapMan() : base () {
			defZ = 0.5f;
			filePathName = "Character/TrapMan";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;
			selfCollideBit = 0x0002;
			targetCollideBit = 0x0001 | 0x0004;
			attackTargetFlag = 1;
			queryUnitAttr( false );
			queryActiveOverlapGroup();
			queryPassiveOverlap( SID.OVERLAP_HERO );
			addAIGraph( new TrapManAI() );
			queryLifeBar();
			hero = (Hero)Game.theOne.curStage.getMainObj();
		}
		#endregion
	
		public override void _beHitAI( StageObj activeObj , Talribex.ActSystem.AE_Overlap.HURT hurtType , Point force , float hurtTime , int attackDamageGate , bool bHurtFront ) {
			// The first zero-HP hit is survivable: HP goes back to 1 and the AI pauses until
			// another hit at zero or the off-camera check in preWork ends it.
			if ( bNeedBeg ){
				if ( unitAttr.HP.cur == 0 ){
					bNeedBeg = false;
					unitAttr.HP.cur = 1;
					actSys.startAct( "瀕死/起始" );
					aiGraph.bStopWork = true;
				}else {
					base._beHitAI( activeObj , hurtType , force , hurtTime , attackDamageGate , bHurtFront );
				}
			}else{
				if ( unitAttr.HP.cur == 0 ){
					// The AI is resumed before the death AI starts, since the beg phase stopped
					// it.
					aiGraph.bStopWork = false;
					unitAttr.HP.cur = 0;
					startAI( "死亡" );
				}else {
					base._beHitAI( activeObj , hurtType , force , hurtTime , attackDamageGate , bHurtFront );
				}
			}
		}
		public override void preWork( StageInfo info ) {
			base.preWork( info );
			if ( actSys.curAct.name == "瀕死/循環" ){
				Rect r = rect;
				// The rect is widened by 2 units left and right, with top and bottom each moved by
				// 2. If that box no longer overlaps the camera rect, the object dies.
				r.left -= 2f;
				r.right += 2f;
				r.top += 2f;
				r.bottom += 2f;
				if ( info.stage.getCameraRect().isOverlap( r ) == false ){
					unitAttr.HP.cur = 0;
					startAI( "死亡" );
				}
			}
			if ( actSys.rangeNotify != null ){
				// The strip is 8 units wide and starts at the front edge. A hero who is not
				// dodging inside it gets the water effect on every frame the notify lasts.
				Rect r = rect;
				if ( bFaceRight ){
					r.left = r.right;
					r.right += 8f;
				}else{
					r.right = r.left;
					r.left -= 8f;
				}
				if ( hero.actSys.isDodge() == false ){
					if ( r.isOverlap( hero.rect ) ){
						hero.addWaterEffect();
					}
				}
			}
		}
	
		public override void afterWork( StageInfo info ) {
			base.afterWork( info );
			AE_Notify aen = actSys.popNotify();
			while ( aen != null ) {
				if ( aen.info == "陷阱設置完成" ) {
					// The trap spawns 2 units ahead of pos in the facing direction and shares that
					// facing. For example, facing left at x 10 gives x 8.
					Point p = pos;
					if ( bFaceRight ) {
						p.x += 2;
					} else {
						p.x -= 2;
					}
	
					info.stage.createObjNextFrame( SID.GROUND_TRAP , p , false , bFaceRight );
				}
	
				aen = actSys.popNotify();
			}
			doSoftBlockX( vBlockObjID , info );
		}
	
		private static readonly int[] vBlockObjID = new int[]{ SID.MINION_A , SID.HERO , SID.HEAVY_KNIGHT };
	
	}
}
