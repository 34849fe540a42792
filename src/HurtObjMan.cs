/*
 * Keeps the list of live HurtObj components and runs each of them per call. HurtObj adds itself in
 * Start and removes itself in OnDestroy. work reads the camera's far rect once and passes it to
 * every entry.
 */
using UnityEngine ;

using System.Collections.Generic ;

using Talribex.SideScroller ;
using Talribex.Geometry ;

using Night ;
using Game = Night.Game;
using Rect = Talribex.Geometry.Rect;
using StageObj = Talribex.SideScroller.StageObj;

public class HurtObjMan {
	public static HurtObjMan theOne ;

	List<HurtObj> vHurtObj = new List<HurtObj> () ;
	
	/// <summary>
	/// Each construction replaces the static theOne that HurtObj registers with.
	/// </summary>
	public HurtObjMan () {
		theOne = this ;
	}
	
	public void work ( Hero hero, List<StageObj> vMonster ) {
		Rect viewRect = Game.theOne.curStage.camera.getFarRect ();
		for ( int i = 0; i < vHurtObj.Count; ++i ) {
			vHurtObj[i].work ( viewRect, hero, vMonster ) ;
		}
	}
	
	public void add ( HurtObj ho ) {
		vHurtObj.Add ( ho ) ;
	}
	public void del ( HurtObj ho ) {
		vHurtObj.Remove ( ho ) ;
	}
	
}
