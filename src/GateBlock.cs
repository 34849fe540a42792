/*
 * Moves a child "Block" object between its initial local position and the position of a child
 * "EndPos". It keeps a matching physics block in the stage and lets the hero ride it. Callers pick
 * a target with toInit, toEnd, toEndInit or toggle, and an outside caller advances the motion
 * through work. updatePhysic rebuilds the block and checks whether the hero stands on it, while
 * two display objects show which end the gate is heading for. The mode is saved through
 * ComponentRWMan, and on load instantModePos jumps the block to the end of any move in progress.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Physic;
using Rect = Talribex.Geometry.Rect;

[System.Serializable]
public class GateBlock : MonoBehaviour, ComponentRW
{
	private enum MODE
	{
		INIT_POS = 0,
		TO_INIT_POS = 1,
		END_POS = 2,
		TO_END_POS = 3,
		TO_END_INIT = 4
	};

	public float	speed = 5;
	public string	uniqueName = "";
	[SerializeField]
	private Vector3 initPos = new Vector3(-1.0f,-1.0f,-1.0f );
	private GameObject blockGO;
	private GameObject endGO;
	public GameObject initDiplayGO;
	public GameObject endDisplayGO;

	private Point curPos;
	private Point endPos;
	private MODE mode;
	private BoxCollider2D box2D;
	private LineGroup extLG;
	/// <summary>
	/// Once disable sets this, updatePhysic no longer re-adds the physics block.
	/// </summary>
	private bool bDisable;

	Night.Hero hero;

	// Use this for initialization
	void Start () {
		hero = (Night.Hero)Night.Game.theOne.curStage.getMainObj();

		blockGO = UnityUtility.findChildR( gameObject, "Block" );
		if( initPos.x == -1.0f && initPos.y == -1.0f && initPos.z == -1.0f ) {
			initPos = blockGO.transform.localPosition;
		}
		blockGO.transform.localPosition = initPos;
		
		box2D = GetComponentInChildren<BoxCollider2D>();

		endGO = UnityUtility.findChildR( gameObject, "EndPos" );
		endPos = new Point( endGO );
		curPos = new Point( blockGO );
		Night.Game.theOne.curStage.componentRWMan.add( this );
		instantModePos();

		updateDisplay();
	}
	

	public
	void	toInstantInitPos()
	{
		mode = MODE.TO_INIT_POS;
		// Jumps straight to the initial position instead of moving there.
		instantModePos();
	}

	public
	void	toInit()
	{
		mode = MODE.TO_INIT_POS;
		updateDisplay();
	}
	
	public
	void	toEnd()
	{
		mode = MODE.TO_END_POS;
		updateDisplay();
	}

	public
	void	toEndInit()
	{
		mode = MODE.TO_END_INIT;
		updateDisplay();
	}

	public
	void	disable()
	{
		bDisable = true;
		if( extLG != null ) {
			Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
			extLG = null;
		}
	}

	public
	void	toggle()
	{
		// Only the two init-bound modes head for the end; every other mode, TO_END_INIT included,
		// heads back to init.
		if( mode == MODE.TO_INIT_POS || mode == MODE.INIT_POS ) {
			mode = MODE.TO_END_POS;
		} else {
			mode = MODE.TO_INIT_POS;
		}
		updateDisplay();
	}



	public
	void	preWrite()
	{
		// Both display objects are activated before saving, and afterWrite restores the display
		// for the current mode, so the two calls must wrap the save.
		if( initDiplayGO != null ) initDiplayGO.SetActive( true );
		if( endDisplayGO != null ) endDisplayGO.SetActive( true );
	}

	private
	void	updateDisplay()
	{
		if( mode == MODE.TO_INIT_POS || mode == MODE.INIT_POS ) {
			if( initDiplayGO != null ) initDiplayGO.SetActive( true );
			if( endDisplayGO != null ) endDisplayGO.SetActive( false );
		}else{
			if( initDiplayGO != null ) initDiplayGO.SetActive( false );
			if( endDisplayGO != null ) endDisplayGO.SetActive( true );
		}
	}

	public
	void	afterWrite()
	{
		updateDisplay();
	}

	void	OnDestroy()
	{
		if( Night.Game.theOne != null ) {
			Night.Game.theOne.curStage.physicMan.delExtLine( extLG );
			Night.Game.theOne.curStage.componentRWMan.del( this );
		}
	}

	void	updatePhysic( float preY, float newY, Talribex.Geometry.Rect oriRect )
	{
		if( bDisable ) return;

		Talribex.Geometry.Rect rc = new Talribex.Geometry.Rect( box2D );
		if( extLG == null ) {
			extLG = Night.Game.theOne.curStage.physicMan.addExtBlock( rc, true, true, true, true );
		} else {
			extLG.setBlock( rc, true, true, true, true );
		}

		if( hero != null ) {
			// The hero check is skipped unless the hero overlaps the block horizontally.
			if( rc.left	> hero.rect.right ) return;
			if( rc.right	< hero.rect.left ) return;

			// The hero code receives preY, newY and the rectangle from before the move, along with
			// the block's current rectangle and line group.
			hero.checkStandOnUpDownGateBlock( preY, newY, oriRect, rc, extLG );
		}
	}

	void	instantModePos()
	{
		// Moves in progress finish at once; TO_END_INIT is not converted and leaves curPos
		// unchanged.
		if( mode == MODE.TO_END_POS ) mode = MODE.END_POS;
		else if( mode == MODE.TO_INIT_POS ) mode = MODE.INIT_POS;
		
		if( mode == MODE.INIT_POS ) curPos = new Point( initPos );
		else if( mode == MODE.END_POS ) curPos = endPos;
		
		if( blockGO != null )
			blockGO.transform.localPosition = new Vector3( curPos.x, curPos.y, blockGO.transform.localPosition.z );

		Talribex.Geometry.Rect oriRect = new Talribex.Geometry.Rect( box2D );
		updatePhysic( curPos.y, curPos.y, oriRect );
	}

	public
	void	work(float timePass)
	{
		// Motion pauses while the side menu is showing a sub UI.
		if( Night.GameUI.theOne.sideMenuWnd.state == Night.SideMenuWnd.STATE.SUB_UI ) return;
		if( mode == MODE.TO_END_POS ) {
			float preY = curPos.y;
			Rect oriRect = new Rect( box2D );
			// Each step covers up to speed × timePass, e.g. 5 × 0.02 = 0.1 units; a true result
			// switches the mode to END_POS.
			bool b = curPos.moveTo( endPos, speed * timePass );
			blockGO.transform.localPosition = new Vector3( curPos.x, curPos.y, blockGO.transform.localPosition.z );
			updatePhysic( preY, curPos.y, oriRect );
			if( b ) mode = MODE.END_POS;
		} else if( mode == MODE.TO_END_INIT ) {
			float preY = curPos.y;
			Rect oriRect = new Rect( box2D );
			bool b = curPos.moveTo( endPos, speed * timePass );
			blockGO.transform.localPosition = new Vector3( curPos.x, curPos.y, blockGO.transform.localPosition.z );
			// On reaching the end, the block jumps back to the initial position and continues as
			// TO_INIT_POS.
			if( b ) {
				curPos = new Point( initPos );
				blockGO.transform.localPosition = new Vector3( initPos.x, initPos.y, blockGO.transform.localPosition.z );
				mode = MODE.TO_INIT_POS;
			}
			// preY still holds the height from before any jump, so the hero check sees the whole
			// change made this call.
			updatePhysic( preY, curPos.y, oriRect );

		} else if( mode == MODE.TO_INIT_POS ) {
			float preY = curPos.y;
			Rect oriRect = new Rect( box2D );
			bool b = curPos.moveTo( new Point(initPos), speed * timePass );
			blockGO.transform.localPosition = new Vector3( curPos.x, curPos.y, blockGO.transform.localPosition.z );
			updatePhysic( preY, curPos.y, oriRect );
			if( b ) mode = MODE.INIT_POS;
		}
	}
	
	public
	string	getUniqueName()	{ return	uniqueName; }

	public
	void	write(BinWriter io)
	{
		byte version = 0;
		io.write( version );
		io.write( (byte)mode );	
	}
	
	public
	void	read(BinReader io)
	{
		byte version = 0;
		io.read( out version );
		mode = (MODE)io.readByte();
		// Load applies the saved mode at once, placing the block and its physics without
		// animating.
		instantModePos();
		updateDisplay();

		version ++;
	}
}
