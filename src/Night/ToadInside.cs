/*
 * Runs the toad boss's inner stage. It holds a prefab with mouth animations, two ToadCannon and
 * two ToadBody stage objects, and one HP pool of MAX_HP that those parts drain through onDmg. The
 * owner calls beginEnter to place and enable everything, work each frame, beginLeave to hide it
 * and release to destroy it. In NORMAL mode a clock periodically fires a sweep of fifteen green
 * balls. At zero HP the mode turns OUT, and once outClock ends, the parts are disabled and their
 * projectiles ended.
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
using Rect = Talribex.Geometry.Rect;
namespace Night{
	public class ToadInside{
		
		public enum MODE{
			NORMAL,
			OUT,
		}
	
		private enum GREEN_BALL_MODE{
			IDLE,
			EXPLODE_R,
			EXPLODE_L,
		}

		public const int MAX_HP = 2000;
	
		/// <summary>
		/// True only after HP reached zero and outClock has run out. The constructor ends the clock
		/// early, but mode stays NORMAL, so this stays false until then.
		/// </summary>
		public bool bEnd{
			get{
				return mode == MODE.OUT && outClock.bEnd;
			}
		}
	
		private ToadInside.MODE mode = MODE.NORMAL;
		private Hero hero;
	
		private GameObject goToadInside;
	
		private LineGroup insideLG;
	
		//Mouth1
		private ToadCannon toadCannonL;
		private ToadCannon toadCannonR;
	
		//Mouth2
		private ToadBody toadBodyL;
		private ToadBody toadBodyR;
	
		//Mouth1
		private GameObject toadMouth1;
		private GameObject[] vGOGreenBallPos;
	
		private float[] vGreenBallExplodeTime;
	
		private ToadInside.GREEN_BALL_MODE greenBallMode = GREEN_BALL_MODE.IDLE;
	
		private float preGreenBallTime = 0f;
		private float curGreenBallTime = 0f;
	
		private AniObj aniGreenBall;
	
		//Mouth4
		private AniObj aniMouth4;
	
	
		/// <summary>
		/// Shared by all four parts; beginEnter resets it to MAX_HP.
		/// </summary>
		public int curHP = MAX_HP;
		private Clock outClock = new Clock( 1f );
		private RangeClock poisonDartClock = new RangeClock( 5f , 8f );
	

		private Point curPos;

		private bool bHasItem = true;

	
		private List<PoisonDart> vPoisonDart = new List<PoisonDart>();

		/// <summary>
		/// One clip per HP stage. Index 0 starts in beginEnter, and onDmg moves to index i+1 when
		/// threshold i is crossed.
		/// </summary>
		private static readonly string[] vInsideSoundName = new string[]{
			"Toad Monster HP 99" ,
			"Toad Monster HP 75" ,
			"Toad Monster HP 50" ,
			"Toad Monster HP 25" ,
			"Toad Monster Hp 10"
		};

		private static SoundClipR endSound;
	
	
		/// <summary>
		/// Static, so the clips are loaded once and shared by every instance.
		/// </summary>
		private static SoundClipR2[] vInsideSound;
	
		public ToadInside( Point _initPos ) {
			if ( vInsideSound == null ){
				vInsideSound = new SoundClipR2[5];
				for ( int i = 0 ; i < vInsideSound.Length ; ++i ){
					vInsideSound[i] = SoundClipR2.Query();
					vInsideSound[i].load( "Sound/Animal/Toad/" + vInsideSoundName[i] );
				}
			}
			curPos = _initPos;


			if ( endSound == null ){
				endSound = SoundClipR.Query( "Sound/Animal/Toad/Toad Monster HP End" );
			}
			Object prefab = AssetPrefabMan.loadPrefab( "Character/ToadInside" );
			goToadInside = GameObject.Instantiate( prefab ) as GameObject;
			// The prefab stays hidden until beginEnter shows it.
			goToadInside.SetActive( false );
	
			initToadMouth1();
			initToadMouth2();
			initToadMouth4();
			toIdleAni();
	
			toadBodyL.enable( false );
			toadBodyR.enable( false );
			toadCannonL.enable( false );
			toadCannonR.enable( false );

			hero = Game.theOne.curStage.getMainObj() as Hero;
			outClock.setEnd();
		}

		public void onDmg( int dmg ) {
			int preHP = curHP;
			// Taken before subtracting, so the threshold loop can tell which boundary this hit
			// crossed.
			float preRate = (float)curHP / MAX_HP;
			curHP -= dmg;
			if ( curHP <= 0 ) {
				curHP = 0;
			}
			// Runs once, on the hit that first brings HP to zero. Later hits at zero skip it and
			// match no threshold, because both rates are 0.
			if ( preHP > 0 && curHP == 0 ) {
				endSound.play();
				mode = MODE.OUT;
				aniGreenBall.setLoopAni( "End" );
				aniMouth4.setLoopAni( "End" );
				outClock.restart();
				return;
			}
			float rate = (float)curHP / MAX_HP;
			string[] aniName = new string[] { "Idle_75%" , "Idle_50%" , "Idle_25%" , "Idle_10%" };
			float[] vStatus = new float[] { 0.75f , 0.50f , 0.25f , 0.10f };
			// Only the first crossed threshold applies. From 1600 (0.80), a 200 hit leaves 1400
			// (0.70), crossing 0.75, so Idle_75% plays and sound 1 replaces sound 0. A hit from
			// 0.80 to 0.40 also picks only the 75% stage.
			for ( int i = 0; i < vStatus.Length ; ++i ){
				if ( preRate >= vStatus[i] && rate <= vStatus[i] ) {
					aniMouth4.setLoopAni( aniName[i] );
					vInsideSound[i].stop();
					vInsideSound[i + 1].play( 1f , true );
					break;
				}
			}

		}
	
		#region Mouth1
		private void initToadMouth1() {
			toadMouth1 = UnityUtility.findChildR( goToadInside , "ToadMouth1" );
			vGOGreenBallPos = new GameObject[15];
			for ( int i = 0 ; i < 15 ; ++i ) {
				vGOGreenBallPos[i] = UnityUtility.findChildR( toadMouth1 , "GREEN_BALL_" + i );
			}
	
			vGreenBallExplodeTime = new float[15];
			for ( int i = 0 ; i < 15 ; ++i ) {
				// Ball i explodes 2.5 + 0.2*i seconds into a sweep, so ball 0 at 2.5 s and ball 14
				// at 5.3 s.
				vGreenBallExplodeTime[i] = 2.5f + i * 0.2f;
			}
			aniGreenBall = new AniObj();
			aniGreenBall.attach( null , toadMouth1 );
		}
	
		#endregion Mouth1
	
		#region Mouth2
		private void initToadMouth2() {
			// Each part is placed 10 units left or right of curPos, reset and entered into the
			// stage before init links it back here. Left parts get a forced right facing and right
			// parts a forced left facing.
			toadCannonL = Game.theOne.curStage.createObj( SID.TOAD_CANNON ) as ToadCannon;
			toadCannonL.bNoWriteEditor = true;
			toadCannonL.defPos = curPos;
			toadCannonL.defPos.x -= 10f;
			toadCannonL.reset();
			toadCannonL.resetToDefPos();
			toadCannonL.onEnterStage( Game.theOne.curStage );
			toadCannonL.bFaceRight = true;
			toadCannonL.init( true , this );
			toadCannonL.enable( false );
			toadCannonL.bTmpDisable = true;
			toadCannonR = Game.theOne.curStage.createObj( SID.TOAD_CANNON ) as ToadCannon;
			toadCannonR.bNoWriteEditor = true;
			toadCannonR.defPos = curPos;
			toadCannonR.defPos.x += 10f;
			toadCannonR.reset();
			toadCannonR.resetToDefPos();
			toadCannonR.onEnterStage( Game.theOne.curStage );
			toadCannonR.bFaceRight = true;
			toadCannonR.init( false , this );
			toadCannonR.enable( false );
	
			toadBodyL = Game.theOne.curStage.createObj( SID.TOAD_BODY ) as ToadBody;
			toadBodyL.bNoWriteEditor = true;
			toadBodyL.defPos = curPos;
			toadBodyL.defPos.x -= 10f;
			toadBodyL.reset();
			toadBodyL.resetToDefPos();
			toadBodyL.onEnterStage( Game.theOne.curStage );
			toadBodyL.bFaceRight = true;
			toadBodyL.init( true , this );
			toadBodyL.enable( false );
			toadBodyR = Game.theOne.curStage.createObj( SID.TOAD_BODY ) as ToadBody;
			toadBodyR.bNoWriteEditor = true;
			toadBodyR.defPos = curPos;
			toadBodyR.defPos.x += 10f;
			toadBodyR.reset();
			toadBodyR.resetToDefPos();
			toadBodyR.onEnterStage( Game.theOne.curStage );
			toadBodyR.bFaceRight = true;
			toadBodyR.init( false , this );
			toadBodyR.enable( false );
	

		}
		#endregion Mouth2
	
		#region Mouth 4
		public void initToadMouth4() {
			GameObject goMouth4 = UnityUtility.findChildR( goToadInside , "ToadMouth4" );
			aniMouth4 = new AniObj();
			aniMouth4.attach( null , goMouth4 );
		}
		#endregion
	
		private void toIdleAni() {
			aniGreenBall.setLoopAni( "Idle" );
			aniMouth4.setLoopAni( "Idle_99%" );
		}
	
		/// <summary>
		/// Resets HP, animations and the first sound, and moves the parts to pos plus dx, 10 units
		/// to each side. The prefab goes at the hero's x, on the ground below the hero.
		/// </summary>
		public void beginEnter( Point pos , float dx ) {
			toIdleAni();
			vInsideSound[0].play( 1f , true );
			mode = MODE.NORMAL;
			curHP = MAX_HP;
			toadCannonL.enable( true );
			toadCannonR.enable( true );
			toadCannonL.bTmpDisable = false;
			toadCannonR.bTmpDisable = false;
			toadCannonL.defPos = new Point( pos.x - 10f + dx , pos.y );
			toadCannonL.resetToDefPos();
			toadCannonR.defPos = new Point( pos.x + 10f + dx , pos.y );
			toadCannonR.resetToDefPos();
	
			toadBodyL.defPos = new Point( pos.x - 10f + dx , pos.y );
			toadBodyL.resetToDefPos();
			toadBodyR.defPos = new Point( pos.x + 10f + dx , pos.y );
			toadBodyR.resetToDefPos();
			toadBodyL.enable( true );
			toadBodyR.enable( true );
			toadBodyL.bTmpDisable = false;
			toadBodyR.bTmpDisable = false;
			outClock.setEnd();
	
			Hero h = Game.theOne.curStage.getMainObj() as Hero;
	
			Point bottomPoint = new Point();
			Game.theOne.curStage.physicMan.getGround( h.pos , ref bottomPoint );
	
			goToadInside.SetActive( true );
			goToadInside.transform.position = new Vector3( h.pos.x , bottomPoint.y , 0.5f );
			GameObject goRectInside = UnityUtility.findChildR( goToadInside , "InsideRect" );
			Rect insideRect = new Rect( goRectInside.GetComponent<BoxCollider2D>() );
			// Removes the room from an earlier entry so repeated entries do not stack collision
			// rooms.
			if ( insideLG != null ) {
				Game.theOne.curStage.physicMan.delExtLine( insideLG );
			}
			insideLG = Game.theOne.curStage.physicMan.addExtRoom( insideRect , true , true , true );
	
			if ( bHasItem ){
				bHasItem = false;
			}
		}
	
		public void beginLeave() {
			// Stops every stage sound, since any one of them may be playing.
			for ( int i = 0 ; i < vInsideSound.Length ; ++i ){
				vInsideSound[i].stop();
			}
			if ( insideLG != null ) {
				Game.theOne.curStage.physicMan.delExtLine( insideLG );
				insideLG = null;
			}
			goToadInside.SetActive( false );
		}
		public void work( float timePass ) {
			switch ( mode ) {
			case MODE.NORMAL:
				workNormal( timePass );
				break;
			case MODE.OUT:
				workOut( timePass );
				break;
			}
		}
	
		private void workNormal( float timePass ) {

			switch ( greenBallMode ) {
			case GREEN_BALL_MODE.IDLE:
			{
				poisonDartClock.work( timePass );
				// When the clock expires, the sweep time restarts at zero and a coin flip picks
				// attack A with ascending ball order or attack B with descending order.
				if ( poisonDartClock.bEnd ){
					poisonDartClock.restart();
					curGreenBallTime = 0f;
					if ( UnityEngine.Random.Range( 0 , 2 ) == 0 ){
						greenBallMode = GREEN_BALL_MODE.EXPLODE_R;
						aniGreenBall.setAni( "Attack_A" , 1f , 1f , true , true);
					}else{
						greenBallMode = GREEN_BALL_MODE.EXPLODE_L;
						aniGreenBall.setAni( "Attack_B" , 1f , 1f , true , true );
					}
				}
				break;
			}
			case GREEN_BALL_MODE.EXPLODE_R:
			case GREEN_BALL_MODE.EXPLODE_L:
				preGreenBallTime = curGreenBallTime;
				curGreenBallTime += Time.deltaTime;
				for ( int i = 0 ; i < vGreenBallExplodeTime.Length ; ++i ) {
					float et = vGreenBallExplodeTime[i];
					// A ball fires when its time falls between the previous and the current sweep
					// time, so one long frame can fire several balls.
					if ( preGreenBallTime <= et && curGreenBallTime >= et ) {
						Point p;
						int realIndex;
						if ( greenBallMode == GREEN_BALL_MODE.EXPLODE_R ){
							realIndex = i;
						}else{
							// Reverses the order, so EXPLODE_L sweeps from ball 14 down to ball 0.
							realIndex = vGreenBallExplodeTime.Length - i - 1;
						}
						p = new Point( vGOGreenBallPos[realIndex].transform.position.x , vGOGreenBallPos[realIndex].transform.position.y );
						EffectMan.AddEffectInternal( "Character/Toad/Inside/Inside_L1/Inside_L1_attack_1_exlpode" , 3f , 3f , p , -2f , EffectInfo.FLIP.NULL );
						// Each dart aims at where the hero's center is at the moment of the
						// explosion.
						vPoisonDart.Add( new PoisonDart( p , hero.centerPos ) );
						// The last scheduled time, 5.3 s, ends the sweep and returns to IDLE.
						if ( i == vGreenBallExplodeTime.Length - 1 ) {
							greenBallMode = GREEN_BALL_MODE.IDLE;
							aniGreenBall.setLoopAni( "Idle" );
						}
					}
				}
				break;
			}
		}
	
		private void workOut( float timePass ) {
			outClock.work( timePass );
			// Once the clock has ended, turns off all four parts, ends every poison and bounce
			// dart, and releases the parts' buff effects.
			if ( outClock.bEnd ) {
				toadCannonL.bTmpDisable = true;
				toadCannonR.bTmpDisable = true;
				toadCannonL.enable( false );
				toadCannonR.enable( false );
				toadBodyL.bTmpDisable = true;
				toadBodyR.bTmpDisable = true;
				toadBodyL.enable( false );
				toadBodyR.enable( false );
				for ( int i = 0 ; i < vPoisonDart.Count ; ++i ){
					vPoisonDart[i].setEnd();
				}
				vPoisonDart.Clear();
				toadCannonL.clearBounceDart();
				toadCannonR.clearBounceDart();
				toadBodyL.buffEffectman.release();
				toadBodyR.buffEffectman.release();
				toadCannonL.buffEffectman.release();
				toadCannonR.buffEffectman.release();
			}
		}
	
		public void release() {
			if ( goToadInside != null ) {
				GameObject.Destroy( goToadInside );
				goToadInside = null;
			}
	
			// Removal from physics is skipped when Game.theOne is null; the field is cleared
			// either way.
			if ( insideLG != null ) {
				if ( Game.theOne != null ) {
					Game.theOne.curStage.physicMan.delExtLine( insideLG );
				}
				insideLG = null;
			}
	
		}
	}

}
