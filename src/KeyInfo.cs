/*
 * Shows either the one-line or the two-line child object according to line, and re-applies the
 * choice every frame.
 */
using UnityEngine;

public class KeyInfo : MonoBehaviour {

	GameObject goOneLine ;
	GameObject goTowLine ;
	
	public enum LINE  { ONE, TWO }
	public LINE line ;
	
	LINE preLine ;
	
	// Use this for initialization
	void Start () {
		goOneLine = UnityUtility.findChildR ( gameObject, "One Line" ) ;
		goTowLine = UnityUtility.findChildR ( gameObject, "Two Lines" ) ;
		
	}
	
	/// <summary>
	/// Turns both children on. afterWrite then applies line at once instead of waiting for the next
	/// Update.
	/// </summary>
	public void preWrite () {
		if ( goOneLine != null ) goOneLine.SetActive ( true ) ;
		if ( goTowLine != null ) goTowLine.SetActive ( true ) ;
		
	}
	
	public void afterWrite () {
		Update ();
	}
	
	// Update is called once per frame
	void Update () {
			if ( line == LINE.ONE ) {
				if ( goOneLine != null ) goOneLine.SetActive ( true ) ;
				if ( goTowLine != null ) goTowLine.SetActive ( false ) ;
				
			}
			else  if ( line == LINE.TWO ) {
				if ( goOneLine != null ) goOneLine.SetActive ( false ) ;
				if ( goTowLine != null ) goTowLine.SetActive ( true ) ;
				
			}
	}
}
