/*
 * Fires bounce darts at the hero as a boss cannon part, passes every HP loss to its ToadInside and
 * keeps its own HP full. Each frame, afterWork advances shootClock and starts one of two attack
 * acts when it expires. It then turns the act system's shot notifications into BounceDart objects
 * at named animation points, and tracks them so ToadInside can end them through clearBounceDart.
 */
using UnityEngine;
using System.Collections.Generic;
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

namespace Night{
	/// <summary>
	/// Only sets a targeting rule; no AI works are added here.
	/// </summary>
	class ToadCannonAI : AIGraph {
		public ToadCannonAI() : base( SID.TOAD_CANNON ) {
			setTargetInfo( AIGraph.vTargetOfMonster , AIGraph.TARGET.FIRST , 3f );
		}
	}
	public class ToadCannon : StageActObj {
	
		private bool bForceFaceRight = false;
		private ToadInside toadInside;
		private const int MAX_ACCU_DMG = 200;
		private float accuDmg = 0;

		private RangeClock shootClock = new RangeClock( 4.0f , 7.0f );
	
		private List<BounceDart> vBounceDart = new List<BounceDart>();
	
		#region Constructor
		public ToadCannon(){
			defZ = 0.5f;
            bBoss = true;
			filePathName = "Character/ToadCannon";
			softBlock = PhysicObj.SOFT_BLOCK.HARD;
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
			addAIGraph( new ToadCannonAI() );

			unitAttr.frontDamageRate = 0.3f;
		}
		#endregion
	
		public void init( bool _bForceFaceRight , ToadInside _toadInside ) {
			bForceFaceRight = _bForceFaceRight;
			toadInside = _toadInside;
		}
	
	
		/// <summary>
		/// toadInside is used without a null check, so init must run before any hit lands.
		/// </summary>
		public override void onLostHP( int hpDiff , StageObj.LOST_HP type ) {
			toadInside.onDmg( hpDiff );
			if ( type == Night.StageObj.LOST_HP.NORMAL ) {
				accuDmg += hpDiff;
				if ( accuDmg > MAX_ACCU_DMG ){
					accuDmg = MAX_ACCU_DMG;
				}
			}
		}

		public override bool onOverlapDamageAI(StageObj activeObj, AE_Overlap attackAeop, object passiveObj, Talribex.ActSystem.AE_Overlap.HURT hurtType, float hitBoxdmgRate, ref bool bShowBlood)
		{
			return base.onOverlapDamageAI(activeObj, attackAeop, passiveObj, hurtType, hitBoxdmgRate , ref bShowBlood);
		}

		public override void preWork( StageInfo info ) {
			base.preWork( info );
		}
		/// <summary>
		/// The notify text doubles as the animation GameObject name, so the dart starts at that
		/// object's world x,y. It launches at 45 degrees facing right and 135 facing left.
		/// </summary>
		private void doShoot( string shootGOName ){
			GameObject goShoot = aniObj.getGO( shootGOName );
			int[] vBounceDartTarget = new int[1]{SID.HERO};

			Point p = new Point( goShoot.transform.position.x , goShoot.transform.position.y );
			float am = bFaceRight ? 45f : 135f;
			vBounceDart.Add( new BounceDart( p , am ,  10 , 4, vBounceDartTarget , 30) );
		}

		public void clearBounceDart(){
			for ( int i = 0 ; i < vBounceDart.Count ; ++i ){
				vBounceDart[i].setEnd();
			}
			vBounceDart.Clear();
		}
		public override void afterWork( StageInfo info ) {
			// A disabled cannon skips facing, base work, shooting and the HP refill.
			if ( bEnable == false ){
				return;
			}

			bFaceRight = bForceFaceRight;

			base.afterWork( info );

			// At the 200 cap the rate is 0.5, so a 7 second interval takes 14 seconds of game
			// time.
			float rate = 1f - (float)accuDmg / (float)( MAX_ACCU_DMG ) * 0.5f;
			shootClock.work( info.timeInfo.timePass * rate );

			if ( shootClock.bEnd ){
				// Int Range(0, 2) returns 0 or 1, giving each attack act an even chance.
				if ( UnityEngine.Random.Range( 0 , 2 ) == 0 ){
					actSys.startAct( "攻擊A" );
				}else{
					actSys.startAct( "攻擊B" );
				}
				shootClock.restart();
				// Clearing accuDmg after a shot means damage only slows the next shot.
				accuDmg = 0;
			}

			// Drains every queued notification this frame; only the two shot names create darts.
			AE_Notify aen = actSys.popNotify();
			while ( aen != null ){
				if ( aen.info == "發射A" ){
					doShoot( aen.info );
				}else if ( aen.info  == "發射B" ){
					doShoot( aen.info );
				}
				aen = actSys.popNotify();
			}
			unitAttr.HP.full();

		}

		private static readonly int[] vBlockObjID = new int[]{ SID.MINION_A , SID.HERO , SID.HEAVY_KNIGHT };

	
	}
}
