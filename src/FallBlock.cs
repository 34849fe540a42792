/*
 * Implements a block that hangs until hit, then falls under its own gravity, breaking destructible
 * tiles along its path until it lands on static ground. Start registers it for saving, adds a
 * platform line along its top edge to the stage physics, and creates a hit dummy whose callback
 * starts the fall. Arrows can also start the fall through the static CheckArrow. Each frame Update
 * moves a falling block and the platform line with it, and snaps a loaded non-hanging block onto
 * the ground below. All instances share a static list used for arrow checks and for re-adding hit
 * dummies.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Time;
using Talribex.Sound;
using Talribex.IO;
using Night;
using Rect = Talribex.Geometry.Rect;
using Floor = Talribex.Physic.Floor;

[System.Serializable]
public class FallBlock : MonoBehaviour, ComponentRW
{
	[SerializeField]
	private Vector3 initPos = new Vector3(-1.0f, -1.0f, -1.0f );
	public float hitVolume = 1.0f;
	public float groundVolume = 1.0f;
	private enum MODE
	{
		HOOK = 0,
		FALL = 1,
		GROUND = 2,
		/// <summary>
		/// Set by saving; Update resolves it by snapping the block to the ground and switching to
		/// GROUND.
		/// </summary>
		READ_GROUND = 3
	};

	public string uniqueName = "";

	private MODE mode;
	float curSpeedY = 0;
	private BoxCollider2D box2D;
	private LineGroup extLG;
	private AudioClip hitAudioClip;
	private AudioClip groundAudioClip;

	private Rect hitRect;

	static private List<FallBlock> vFallBlock = new List<FallBlock>();
	static public void		AddToStage()
	{
		foreach( var fb in vFallBlock ) {
			fb.addToStage();
		}
	}

	public
	void	addToStage()
	{
		hitRect = new Talribex.Geometry.Rect( box2D );
		BeHitDummy ld = Night.Game.theOne.curStage.createObj( SID.BE_HIT_DUMMY ) as BeHitDummy;
		ld.fnBeHit = beginFall;
		ld.setPos( hitRect.bottomPos );
		ld.setSize( hitRect.width, hitRect.height );
		ld.onEnterStage( Game.theOne.curStage );

		// Both the dummy's hit callback and the arrow check go through beginFall, which acts only
		// while hanging, so any later hit does nothing.
		ld.init( beginFall, box2D );
	}

	private
	void	_forceBeginFall()
	{
		mode = MODE.FALL;
	}

	private
	void beginFall()
	{
		if( mode == MODE.HOOK ) {
            SoundClipR.Play(hitAudioClip, hitVolume);
			_forceBeginFall();
		}
	}

	public bool		checkArrow( Line arrowLine )
	{
		if( mode == MODE.HOOK ) {
			if( hitRect.isOverlap( arrowLine ) ) {
				beginFall();
				return true;
			}
		}
		return false;
	}

	public static bool	CheckArrow( Line arrowLine )
	{
		for( int i = 0; i < vFallBlock.Count; i++ ) {
			if( vFallBlock[i] == null ) continue;
			if( vFallBlock[i].checkArrow( arrowLine ) ) return true;
		}
		return false;
	}

	// Use this for initialization
	void Start () {
		// A block without a name gets a new GUID on each Start, so its name differs from one run
		// to the next.
		if( uniqueName == "" ) {
			uniqueName = System.Guid.NewGuid().ToString();
		}
		Night.Game.theOne.curStage.componentRWMan.add( this );
		vFallBlock.Add( this );

		if( initPos.x == -1.0f && initPos.y == -1.0f && initPos.z == -1.0f ) {
			initPos = gameObject.transform.position;
		}
		gameObject.transform.position = initPos;
		
		box2D = GetComponent<BoxCollider2D>();
		Rect rc = new Rect( box2D );
		extLG = Night.Game.theOne.curStage.physicMan.addExtLine( Floor.TYPE.PLATFORM, rc.topLine );

		addToStage();
	}

	public
	void	preWrite()
	{
	}

	public
	void	afterWrite()
	{
	}

	public
	string	getUniqueName()	{ return	uniqueName; }

	public
	void	write(BinWriter io)
	{
		byte version = 0;
		io.write( version );
		
		// A fallen or falling block is saved as READ_GROUND, and its live mode is set to that too.
		// After loading or saving, it settles straight onto the ground instead of resuming the
		// fall.
		if( mode != MODE.HOOK ) {
			mode = MODE.READ_GROUND;
		}
		io.write( (byte)mode );
	}
	
	public
	void	read(BinReader io)
	{
		byte version = 0;
		io.read( out version );
		mode = (MODE)io.readByte();
		version++;
	}

	void	OnDestroy()
	{
		vFallBlock.Remove( this );
		
		if( Night.Game.theOne != null ) {
			Night.Game.theOne.curStage.componentRWMan.del( this );
			Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
		}
	}

	void	doReadGround()
	{
		Rect hrc = new Rect( box2D );
		Point obp = hrc.bottomPos;
		Point hitPos = new Point();
		Floor floor = Night.Game.theOne.curStage.physicMan.getGround( obp, ref hitPos );
		if( floor != null ) {
			gameObject.transform.Translate( 0, hitPos.y - hrc.bottom, 0 );
			Rect rc = new Rect( box2D );
			extLG.setFirstFloor( rc.topLine );
			mode = MODE.GROUND;
		}
	}

	// Update is called once per frame
	void	Update () {
		if( mode == MODE.READ_GROUND ) {
			doReadGround();
		}else if( mode == MODE.FALL ) {
			Rect hrc = new Rect( box2D );
			Point obp = hrc.bottomPos;
			float timePass = Night.Game.theOne.timeInfo.timePass;;
			// Gravity adds -65 per second to the speed, capped at -60. With timePass 0.1 the speed
			// goes from 0 to -6.5 and the block moves -0.65; the cap is reached after about 0.92
			// s.
			curSpeedY  += -65.0f * timePass;
			if( curSpeedY < -60.0f ) curSpeedY = -60.0f;
			gameObject.transform.Translate(0, curSpeedY * timePass, 0);

			Rect rc = new Rect( box2D );
			Point bp = rc.bottomPos;
			Line line = new Line( bp, obp );
			// The break area runs from the old top down to the new bottom, covering everything the
			// block swept through this frame.
			Rect destroyRect = hrc;
			destroyRect.bottom = rc.bottom;
			Night.Game.theOne.curStage.layerMan.breakDestructive( destroyRect, false );
			Point hitPos = new Point();
			Floor floor = Night.Game.theOne.curStage.physicMan.checkGround( line, ref hitPos );
			if( floor != null ) {
				// Only a static floor ends the fall. On any floor the block is snapped to the hit
				// height and given an upward speed of 12, so on a non-static floor it bounces and
				// keeps falling.
				if( Night.Game.theOne.curStage.physicMan.isStaticLine( floor ) )  {
                    Talribex.Sound.SoundClipR.Play(groundAudioClip, groundVolume);
					mode = MODE.GROUND;
				}

				curSpeedY = 12;
				gameObject.transform.Translate(0, hitPos.y - rc.bottom, 0);
			}
			
			// The platform line is moved to the block's new top edge each frame.
			rc = new Rect( box2D );
			extLG.setFirstFloor( rc.topLine );
		}
	}
}
