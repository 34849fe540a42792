/*
 * Whenever bDoDelete is set, the next Update destroys the GameObjects that
 * UnityUtility.getInActivelGO gathers for this object, stores their count in inActiveCount and
 * clears the flag, so it runs once per request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DelInActiveObj : MonoBehaviour {
	public int inActiveCount = 0;
	public bool bDoDelete = false;
	private void Update() {
		if( bDoDelete == true ) {
			List< GameObject > vobj = new List<GameObject> ();
			UnityUtility.getInActivelGO( this.gameObject, vobj );
			inActiveCount = vobj.Count;
			for( int i = 0 ; i < vobj.Count ; i ++ ) {
				GameObject.Destroy( vobj[i] );
			}
			vobj.Clear();
			bDoDelete = false;
		}
	}
}
