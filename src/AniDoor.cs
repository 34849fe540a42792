/*
 * Drives a one-way door through closed, opening and open states. It switches which display objects
 * are active and keeps a rectangular physics block in the stage while the door is not open. toOpen
 * starts the opening animation, sound and clock. Update ticks the clock, drops the block partway
 * through, and switches to open when the clock ends. Start registers the door with the stage's
 * ComponentRWMan so its mode is saved and restored by name, and read re-applies physics and
 * display.
 */
using UnityEngine;
using Talribex.IO;

[System.Serializable]
public class AniDoor : MonoBehaviour, ComponentRW
{
	public string uniqueName = "";
	public float aniTime = 3.2f;
	/// <summary>
	/// Each toOpen replaces this clock's length with aniTime, so the value given here is not the
	/// one used for timing.
	/// </summary>
	private Talribex.Time.Clock openClock = new Talribex.Time.Clock( 2.0f );

	private BoxCollider2D box2D;
	public GameObject goBlock;
	public GameObject goClosed;
	public GameObject goOpening, goOpend;
	public GameObject goLeverClose;
	public GameObject goLeverOpen;

	private enum MODE
	{
		CLOSE = 0,
		TO_OPEN = 1,
		OPEN = 2
	};

	private MODE mode;
	/// <summary>
	/// Handle of the block added to the stage physics; it is null whenever no block is registered.
	/// </summary>
	private Talribex.Physic.LineGroup extLG;

	// Use this for initialization
	void Start () {
		Night.Game.theOne.curStage.componentRWMan.add( this );

		if( goBlock != null ) {
			// In every mode but OPEN, updatePhysic builds the block rectangle from this collider.
			box2D = goBlock.GetComponent<BoxCollider2D>();
		}

		updatePhysic();
		updateDisplay();
	}

	public
	void	toOpen()
	{
		// Only a closed door can start opening; calls in any other mode just refresh the display.
		if( mode == MODE.CLOSE ) {
			if( goOpening != null ) {
				foreach( var ani in goOpening.GetComponentsInChildren<Animator>() ) {
					ani.Play("");
				}
				Talribex.Sound.SoundClipR.PlaySondInGO( goOpening );
			}
			mode = MODE.TO_OPEN;
			openClock.setMax( aniTime );
			openClock.restart();
		}

		updateDisplay();
	}

	void	updateDisplay()
	{
		if( mode == MODE.OPEN ) {
			if( goClosed != null ) goClosed.SetActive( false );
			if( goOpening != null ) goOpening.SetActive( false );
			if( goOpend != null ) goOpend.SetActive( true );
			if( goLeverClose != null ) goLeverClose.SetActive( false );
			if( goLeverOpen != null ) goLeverOpen.SetActive( true );
		} else if( mode == MODE.CLOSE ) {
			if( goClosed != null ) goClosed.SetActive( true );
			if( goOpening != null ) goOpening.SetActive( false );
			if( goOpend != null ) goOpend.SetActive( false );
			if( goLeverClose != null ) goLeverClose.SetActive( true );
			if( goLeverOpen != null ) goLeverOpen.SetActive( false );
		} else if( mode == MODE.TO_OPEN ) {
			if( goClosed != null ) goClosed.SetActive( false );
			if( goOpening != null ) goOpening.SetActive( true );
			if( goOpend != null ) goOpend.SetActive( false );
			if( goLeverClose != null ) goLeverClose.SetActive( false );
			if( goLeverOpen != null ) goLeverOpen.SetActive( true );
		}
	}

	public
	void	updatePhysic()
	{
		if( mode == MODE.OPEN ) {
			if( extLG != null ) {
				Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
				extLG = null;
			}
		} else {
			// Any existing block is removed before a new one is added from the collider's current
			// rectangle, so repeated calls replace the block rather than stack copies.
			if( extLG != null ) {
				Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
				extLG = null;
			}
			if( extLG == null ) {
				Talribex.Geometry.Rect rc = new Talribex.Geometry.Rect( box2D );
				extLG = Night.Game.theOne.curStage.physicMan.addExtBlock( rc, true, true, true, true );
			}
		}
	}

	public
	void	preWrite()
	{
	}

	public
	void	afterWrite()
	{
	}

	void	OnDestroy()
	{
		if( Night.Game.theOne != null ) {
			Night.Game.theOne.curStage.componentRWMan.del( this );
			if( extLG != null ) {
				Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
				extLG = null;
			}
		}
	}

	// Update is called once per frame
	void	Update () {
		if( mode == MODE.TO_OPEN ) {
			openClock.work( Time.deltaTime );
			if( openClock.bEnd ) {
				mode = MODE.OPEN;
				updateDisplay();
				updatePhysic();
			} else {
				// Once the clock's rate exceeds 0.5, the block is taken out while the animation
				// still plays, so the passage clears before the door reaches OPEN.
				if( openClock.rate > 0.5f ) {
					Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
					extLG = null;			
				}
			}
		}
    }

	public
	string	getUniqueName()	{ return	uniqueName; }

	public
	void	write(BinWriter io)
	{
		byte version = 0;
		io.write( version );
		// Only a version byte and the mode are stored, one byte each.
		io.write( (byte)mode );
	}

	public
	void	read(BinReader io)
	{
		byte version = 0;
		io.read( out version );
		mode = (MODE)io.readByte();
		// An opening in progress is not resumed after loading; it is restored as fully open, with
		// the block removed and the open visuals shown.
		if( mode == MODE.TO_OPEN ) {
			mode = MODE.OPEN;
		}
		updatePhysic();
		updateDisplay();

		version ++;
	}
}
