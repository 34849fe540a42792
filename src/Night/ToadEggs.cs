/*
 * Implements an egg cluster that waits for the hero and then bursts into six falling ToadEgg
 * objects. The mode goes from IDLE to WAIT when the hero's rect overlaps the ExplodeDetect box,
 * and from WAIT to EXPLODE after a one second clock. When the launch act is replaced, onChangeAct
 * disables the object. idleType picks one of three idle and launch act variants; it is saved,
 * loaded and chosen in the editor.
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
	public class ToadEggs : StageActObj {
		private enum MODE{
			IDLE,
			WAIT,
			EXPLODE,
		}
		/// <summary>
		/// Read from the current stage's main object at construction, so a stage must exist by
		/// then.
		/// </summary>
		private Hero hero;
		private int idleType = 0;
		private ToadEggs.MODE mode = MODE.IDLE;
	
		private Clock clockWait = new Clock( 1f );
	
		private BoxCollider2D rect2D;
		/// <summary>
		/// Built from rect2D when it is fetched; resetStatusPos clears rect2D to force a new fetch.
		/// </summary>
		private Rect explodeDetectRect;
	
		#region Constructor
		public ToadEggs() : base () {
			defZ = 0.5f;
			filePathName = "Character/ToadEggs";
			softBlock = PhysicObj.SOFT_BLOCK.NO;
			gravityScale = 0f;
			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;
			selfCollideBit = 0x0002;
			targetCollideBit = 0x0001 | 0x0004;
			attackTargetFlag = 1;
			queryActiveOverlapGroup();
			queryPassiveOverlap( SID.OVERLAP_HERO );
			actSys.fnChangeAct = onChangeAct;

			hero = Game.theOne.curStage.getMainObj() as Hero;
		}
		#endregion
	
		public override void resetStatusPos() {
			base.resetStatusPos();
			rect2D = null;
			mode = ToadEggs.MODE.IDLE;
			actSys.startAct( "站立/" + ( idleType + 1 ) );
			updateRect();
		}
		private void updateRect(){
			// The collider lookup runs only while rect2D is null; later calls reuse the cached
			// rect.
			if ( rect2D == null ){
				rect2D = aniObj.getGO( "ExplodeDetect" ).GetComponent<BoxCollider2D>();
				explodeDetectRect = new Rect( rect2D );
			}
		}
		#region Read & Write
		public override void onEnterStage( Stage stage ) {
			base.onEnterStage( stage );
			updateAniPos();
			updateRect();
			toIdle();
			enable( true );
		}

		private void toIdle() {
			
			actSys.startAct( "站立/" + ( idleType + 1 ) );
		}
	
		#endregion
	
		public override void preWork( StageInfo info ) {
			base.preWork( info );
		}
	
		public override void afterWork( StageInfo info ) {
			base.afterWork( info );

			updateRect();

			switch ( mode ){
			case ToadEggs.MODE.IDLE:
				if ( explodeDetectRect.isOverlap( hero.rect ) ){
					mode = MODE.WAIT;
					clockWait.restart();
				}
				break;
			case ToadEggs.MODE.WAIT:
			{
				clockWait.work( info.timeInfo.timePass );
				if ( clockWait.bEnd ){
					actSys.startAct( "發射/" + ( idleType + 1 ) );
					mode = ToadEggs.MODE.EXPLODE;

					// One egg per bone, Egg1 to Egg6. The int Range calls give an x speed of 2 to
					// 9 with a random sign and a y speed of 20 to 24, for example x -5, y 22.
					for ( int i = 0 ; i < 6 ; ++i ){
						Point eggFrom = aniObj.getBonePosSpine( "Egg" + ( i + 1 ) , bFaceRight );
						ToadEgg egg = info.stage.createObjNextFrame( SID.TOAD_EGG , eggFrom , false , true ) as ToadEgg;
						Point vInit = new Point();
						vInit.x = UnityEngine.Random.Range( 2 , 10 );
						vInit.y = UnityEngine.Random.Range( 20 , 25 );
						if ( UnityEngine.Random.Range( 0 , 2 ) == 0 ){
							vInit.x = - vInit.x;
						}
						egg.initFreeFall( hero , eggFrom , vInit );
					}
					break;
				}else{
					break;
				}
			}
			case ToadEggs.MODE.EXPLODE:
				break;
			}
		}

		public void onChangeAct( Talribex.ActSystem.Action newAct , Talribex.ActSystem.Action curAct ) {
			if ( curAct != null ){
				// Checks the act being left, so the disable happens when the launch act ends
				// rather than when it starts.
				if ( curAct.name.IndexOf( "發射" ) >= 0 ){
					enable( false );
				}
			}
		}


		public override void write( Talribex.IO.BinWriter io ) {
			base.write( io );
			// A zero byte precedes idleType; read consumes the same byte in the same order so
			// later fields stay aligned.
			byte v = 0;
			io.write( v );
			io.write( idleType );
		}
		public override void read( Talribex.IO.BinReader io ) {
			base.read( io );
			byte v;
			io.read( out v );
			io.read( out idleType );
		}
	
		public override void makeGUI() {
			base.makeGUI();
			int preIdleType = idleType;
			// Indices 0 to 2 map to idle suffixes 1 to 3; a changed choice replays the idle act at
			// once.
			idleType = ED_GUI.Popup( idleType , new string[]{ "站立/1" , "站立/2" , "站立/3" } , 100 );
			if ( idleType != preIdleType ){
				toIdle();
			}
		}
		public override void release() {
			base.release();
		}

	}
}
