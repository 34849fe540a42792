/*
 * Drives a lever that plays a use animation and sound, then returns to its off state. It can be
 * gated on a key item taken from the hero's backpack. Start registers the lever with the stage's
 * ComponentRWMan; write and read persist the mode and whether the key has been taken. While a
 * required key is missing, both lever visuals stay hidden.
 */
using UnityEngine;
using Talribex.IO;

[System.Serializable]
public class AniLever : MonoBehaviour, ComponentRW
{
	public string	uniqueName = "";

	public float aniTime = 3.2f;
	private Talribex.Time.Clock openClock = new Talribex.Time.Clock( 2.0f );

	public GameObject goOff;
	public GameObject goUse;

	private enum MODE
	{
		OFF = 0,
		TO_USE = 1,
	};
	/// <summary>
	/// Value of keyItemID that means the lever works without any key.
	/// </summary>
	const int NO_NEED_KEY_ITEM = -1;
	public int keyItemID = NO_NEED_KEY_ITEM;
	private bool bHasKeyItem = false;

	private MODE mode;

	// Use this for initialization
	void Start () {
		Night.Game.theOne.curStage.componentRWMan.add( this );

		updateDisplay();
	}

	public bool	isKeyReady()
	{
		if( keyItemID == NO_NEED_KEY_ITEM ) return true;
		// The first successful check consumes one key item from the hero's bag; after that
		// bHasKeyItem stays true and no further items are taken.
		if( bHasKeyItem == false ) {
			Night.Hero hero = Night.Game.theOne.curStage.getMainObj() as Night.Hero;
			if( hero.itemBag.getItemCount( keyItemID, false ) > 0 ) {
				hero.delBackpackItemID( keyItemID, 1 );
				bHasKeyItem = true;
				updateDisplay();
			}
		}
		return bHasKeyItem;
	}

	public
	void	toUse()
	{
		// Only an idle lever starts the animation; calls made while it is in use just refresh the
		// display.
		if( mode == MODE.OFF ) {
			if( goUse != null ) {
				foreach( var ani in goUse.GetComponentsInChildren<Animator>() ) {
					ani.Play("");
				}
				Talribex.Sound.SoundClipR.PlaySondInGO( goUse );
			}
			mode = MODE.TO_USE;
			openClock.setMax( aniTime );
			openClock.restart();
		}

		updateDisplay();
	}

	void	updateDisplay()
	{
		if( mode == MODE.OFF ) {
			if( goOff != null ) goOff.SetActive( true );
			if( goUse != null ) goUse.SetActive( false );
		} else if( mode == MODE.TO_USE ) {
			if( goOff != null ) goOff.SetActive( false );
			if( goUse != null ) goUse.SetActive( true );
		}

		// This runs after the mode branch, so a missing key overrides it and hides both objects.
		if( keyItemID != NO_NEED_KEY_ITEM ) {
			if( bHasKeyItem == false ) {
				if( goOff != null ) goOff.SetActive( false );
				if( goUse != null ) goUse.SetActive( false );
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
		if( Night.Game.theOne != null )
			Night.Game.theOne.curStage.componentRWMan.del( this );
	}
	
	// Update is called once per frame
	void	Update () {
		if( mode == MODE.TO_USE ) {
			openClock.work( Time.deltaTime );
			if( openClock.bEnd ) {
				// Returning to OFF when the clock ends lets the lever be used again.
				mode = MODE.OFF;
				updateDisplay();
			}
		}
	}

	public
	string	getUniqueName()	{ return	uniqueName; }

	public
	void	write(BinWriter io)
	{
		byte version = 1;
		io.write( version );
		// The in-progress state is never written; saving also resets the live mode to OFF.
		if( mode == MODE.TO_USE ) {
			mode = MODE.OFF;
		}
		io.write( (byte)mode );
		//v1
		io.write( bHasKeyItem );
	}

	public
	void	read(BinReader io)
	{
		byte version = 0;
		io.read( out version );
		mode = (MODE)io.readByte();
		if( mode == MODE.TO_USE ) {
			mode = MODE.OFF;
		}

		// Version 0 data has no key flag, so in that case bHasKeyItem keeps its current value.
		if( version >= 1 ) {
			io.read( out bHasKeyItem );
		}
		updateDisplay();

		version ++;
	}
}
