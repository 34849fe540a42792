/*
 * Deals timed damage to the hero from polygon hit areas placed under a child named "HurtBox". Each
 * of that child's children becomes a HurtPolygonTime, whose object name gives a frame range.
 * Update advances a local clock, and for the first polygon that is active and touches the hero's
 * rect, applies the HurtInfo found by hurtInfoName. restart rewinds the clock so the timed
 * sequence plays again.
 */
using UnityEngine ;

using Talribex.ActSystem ;
using Talribex.Geometry ;
using Talribex.Render ;

using System.Collections.Generic ;
using Night ;
using Rect = Talribex.Geometry.Rect;

class HurtPolygonTime {
	PolygonCollider2D polygon2D ;
	GameObject goPolyorBox ;
	float timeBegin ;
	float timeEnd ;

	Point [] vPoints ;
	
	public HurtPolygonTime ( GameObject go ) {
		goPolyorBox = go ;
		polygon2D = go.GetComponent<PolygonCollider2D>() ;
		
		
		// The object name must be "begin-end" in frames, for example "12-30". ActEvent.frameToTime
		// converts both parts to seconds.
		string [] vt = go.name.Split ('-') ;
		timeBegin = ActEvent.frameToTime ( Parse.Int(vt[0])  );
		timeEnd   = ActEvent.frameToTime ( Parse.Int(vt[1])  );
		
		// Without a PolygonCollider2D, vPoints stays null and checkOverlap returns false.
		if ( polygon2D != null ) {
			vPoints = new Point[ polygon2D.points.Length ] ;
		}
	}

	public bool checkOverlap ( Rect objRect, float curTime ) {
		// The time window includes both ends.
		if ( curTime < timeBegin ) return false ;
		if ( curTime > timeEnd ) return false ;
		
		if ( vPoints != null ) {
			for ( int i = 0; i < vPoints.Length; ++i ) {
				// Points are converted to world space on every check, so the test follows the
				// object's current transform.
				Vector3 p = goPolyorBox.gameObject.transform.TransformPoint ( polygon2D.points[i] ) ;
				vPoints[i] = new Point ( p.x, p.y ) ;
			}
		}

		if ( vPoints == null ) return false ;
		// A hit is any vertex inside the rect or any edge crossing it. The final test after the
		// loop covers the closing edge from the last vertex back to the first.
		for ( int i = 0; i < vPoints.Length; ++i ) {
			if ( objRect.isPointInside ( vPoints[i] ) ) return true ;
		}
		
		Line l = new Line () ;
		for ( int i = 0; i < vPoints.Length-1; ++i ) {
			l.p1 = vPoints [i] ;
			l.p2 = vPoints [i+1] ;
			if ( objRect.isOverlap ( l ) ) return true ;
		}
		l.p1 = vPoints [0] ;
		l.p2 = vPoints [vPoints.Length-1] ;
		if ( objRect.isOverlap ( l ) ) return true ;
			
		
		return false ;
	}
	
	public void draw ( DrawTool dt ) {
	}
	
	
}

public class HurtPolygonTimeCom : MonoBehaviour {
	public static List<HurtPolygonTimeCom> vHPTC = new List<HurtPolygonTimeCom> () ;

	public string hurtInfoName = "" ;
	
	float curTime ;
	HurtPolygonTime [] vHurtPolygonTime ;
	
	Hero hero ;
	
	// Use this for initialization
	void Start () {
		vHPTC.Add ( this );

		GameObject goHB = UnityUtility.findChildR ( this.gameObject, "HurtBox" );
		GameObject [] vHurtBoxGO = UnityUtility.getChildGO(goHB)  ;


		vHurtPolygonTime = new HurtPolygonTime [vHurtBoxGO.Length ];
		for ( int i = 0; i < vHurtPolygonTime.Length; ++ i ) {
			vHurtPolygonTime[i] = new HurtPolygonTime (  vHurtBoxGO[i] ) ;
		}

		curTime = 0 ;
		
		// Only the stage's main object is checked, and only when it is a Hero.
		hero = Game.theOne.curStage.getMainObj ()  as Hero ;
	}

	public void restart () {
		curTime = 0 ;
	}

	// Update is called once per frame
	void Update () {
		curTime += Time.deltaTime ;
		if ( hero == null ) return ;
		for ( int i = 0; i < vHurtPolygonTime.Length; ++i ) {
			if ( vHurtPolygonTime[i].checkOverlap ( hero.rect, curTime ) ) {
				HurtInfo hi  = HurtInfoMan.theOne.find ( hurtInfoName ) ;
				// A dodgeable HurtInfo ends this frame's checks without damage while the hero is
				// dodging.
				if ( hi != null && hi.bCanDodge && hero.actSys.isDodge() ) {
					break ;
				}
				Kelpie kelpie = null ;
				if ( hurtInfoName.Contains("水馬") ) {
					kelpie = Game.theOne.curStage.getObjInType(SID.KELPIE) as Kelpie ;
				}
        
				// Damage applies only when the HurtInfo exists and its checkTime passes; either
				// way, the loop stops at this polygon.
				if ( hi!=null&&hi.checkTime() ) {
					
					bool bBlock = false;
					
					int damage = hi.dmg ;
					// When hurtInfoName contains the given string and the hero faces the kelpie in
					// an act whose name contains the block string, the hit counts as blocked.
					// calcBlockDamage then recomputes the damage, and doAttribBlock applies it
					// instead of doAttrib.
					if ( hurtInfoName.Contains("水馬") ) {
						if ( hero.isFaceTarget ( kelpie ) ) {
							if ( hero.actSys.curAct.name.IndexOf ( "格擋" ) >= 0 ) {
								bBlock = true;
								hero.calcBlockDamage ( hi.dmg, out damage, 0.5f, kelpie.bFaceRight ) ;
								hi.doAttribBlock( hero, damage );
								hero.actSys.startAct ( "格擋/受傷" );
							}
						}
					}

					if ( !bBlock ) {
						hi.doAttrib ( hero ) ;
					}
				}
				
				if ( hurtInfoName.Contains("水馬") ) {
					if ( kelpie != null ) {
						hero.faceTo ( kelpie ) ;
					}
				}
				break ;
			}
		}
	}

	public static void Draw ( DrawTool dt ) {
		for ( int i = 0; i < HurtPolygonTimeCom.vHPTC.Count; ++i ) {
			HurtPolygonTimeCom.vHPTC[i].draw ( dt ) ;
		}
	}
	public void draw ( DrawTool dt ) {
	
		for ( int i = 0; i < vHurtPolygonTime.Length; ++ i ) {
			vHurtPolygonTime[i].draw (dt) ;
		}
		
	}
}
