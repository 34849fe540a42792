/*
 * Acts as a boss part that takes hits for a ToadInside rather than losing its own HP. ToadInside
 * creates it on the stage, calls init with a fixed facing and itself, and switches it with enable.
 * Each frame, afterWork pins the facing and refills HP. Normal-type hits build accuDmg, which
 * slows how fast shootClock advances.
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

namespace Night{
	public class ToadBody : StageActObj {
		private bool bForceFaceRight = false;
		private ToadInside toadInside;
		private const int MAX_ACCU_DMG = 500;
		private float accuDmg = 0;
		private RangeClock shootClock = new RangeClock( 4.0f , 7.0f );
	
		#region Constructor
		public ToadBody() : base () {
			defZ = 0.5f;
            bBoss = true;
			filePathName = "Character/ToadBody";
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
			addAIGraph( new ToadBodyAI() );
		}
		#endregion
	
		public void init( bool _bForceFaceRight , ToadInside _toadInside ) {
			bForceFaceRight = _bForceFaceRight;
			toadInside = _toadInside;
		}
	
		/// <summary>
		/// A loss is forwarded only when a ToadInside is set. Only NORMAL losses count toward
		/// accuDmg, which is capped at MAX_ACCU_DMG.
		/// </summary>
		public override void onLostHP( int hpDiff , StageObj.LOST_HP type ) {
			if ( toadInside != null ) {
				toadInside.onDmg( hpDiff );
			}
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
	
		public override void afterWork( StageInfo info ) {
			// Set before base.afterWork so the base pass sees the forced facing.
			bFaceRight = bForceFaceRight;

			base.afterWork( info );

			// The clock speed falls linearly from 1 with no damage to 0.5 at the cap. For example,
			// accuDmg 250 gives 1 - 250/500*0.5 = 0.75.
			float rate = 1f - (float)accuDmg / (float)( MAX_ACCU_DMG ) * 0.5f;
			shootClock.work( info.timeInfo.timePass * rate );

			// Refilling HP at the end of each frame keeps this object's own HP full, so damage
			// only counts through the onLostHP forwarding.
			unitAttr.HP.full();
		}

		private static readonly int[] vBlockObjID = new int[]{ SID.MINION_A , SID.HERO , SID.HEAVY_KNIGHT };

	
	}
}
