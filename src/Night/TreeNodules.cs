/*
 * Defines an enemy with a life bar and a targeting-only AI graph. Each frame it soft-blocks the
 * listed object kinds and returns to its initial facing.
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
	class TreeNodulesAI : AIGraph {
		public TreeNodulesAI() : base( SID.TREE_NODULES ) {
			setTargetInfo( AIGraph.vTargetOfMonster , AIGraph.TARGET.FIRST , 3f );
		}
	}
	public class TreeNodules : StageActObj {
		#region Constructor
		public TreeNodules(){
			defZ = 0.5f;
			filePathName = "Character/TreeNodules";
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
			addAIGraph( new TreeNodulesAI() );
			queryLifeBar();
		}
		#endregion
	
		public override void preWork( StageInfo info ) {
			base.preWork( info );
		}
	
		public override void afterWork( StageInfo info ) {
			base.afterWork( info );
			doSoftBlockX( vBlockObjID , info );
			// Restored after the base work and soft blocking, so the object ends every frame
			// facing its initial direction, whatever turned it during the frame.
			bFaceRight = bInitFaceRight;
		}
	
		private static readonly int[] vBlockObjID = new int[]{ SID.MINION_A , SID.HERO , SID.HEAVY_KNIGHT };

	}
}
