/*
 * Applies contact damage from a static hazard to the hero and monsters. Start registers the
 * component with HurtObjMan and picks one of three hit-area shapes, each backed by an array of
 * rects. Each call to work, driven by HurtObjMan, refreshes those rects, skips everything when
 * their union is off camera, then tests the hero and each monster. A hit scales damage by
 * difficulty, plays a hurt reaction and any element effect, and restarts the target's
 * hurtLineTime, which keeps workObj from hitting that target again until the timer ends.
 */
using UnityEngine;

using Talribex.Geometry ;

using System.Collections.Generic ;
using Talribex.SideScroller ;
using Night ;
using Game = Night.Game;
using Talribex.AI;
using Rect = Talribex.Geometry.Rect;
using StageObj = Talribex.SideScroller.StageObj;

public class HurtObj : MonoBehaviour {

	public int damage = 10 ;

	public enum TYPE  { BOX_2D, AUTO_SPRITE_CIRLCE, AUTO_CHILD_SPRITE_RECT } ;

	TYPE type = TYPE.AUTO_SPRITE_CIRLCE ;
	BoxCollider2D [] vBox2D ;
	GameObject goSprite ;
	float spriteCircleRadius ;
	SpriteRenderer [] vChildSprite ;

	public int attackHurtSound;
	public ItemNight.ELEMENT element;
	public int elementDamage;

	/// <summary>
	/// World-space hit rects: one per box collider or per sprite renderer, or a single rect for the
	/// sprite-circle case. Start sizes the array and work refills it.
	/// </summary>
	Rect [] vHurtRect ;
	
	// Use this for initialization
	void Start () {
		HurtObjMan.theOne.add(this);
		
		// Shapes are chosen in order. Box colliders on this object come first. Next is more than
		// one sprite renderer, where the count includes this object's own renderer. Otherwise a
		// single sprite on this object is used.
		vBox2D = GetComponents<BoxCollider2D>() ;
		if ( vBox2D.Length != 0 ) {
			type = TYPE.BOX_2D ;
			vHurtRect = new Rect[vBox2D.Length] ;
			return ;
		}
		
		vChildSprite = gameObject.GetComponentsInChildren<SpriteRenderer>() ;
		if ( vChildSprite.Length > 1 ) {
			type = TYPE.AUTO_CHILD_SPRITE_RECT ;
			vHurtRect = new Rect[ vChildSprite.Length ] ;
			return ;
		}
		
		type = TYPE.AUTO_SPRITE_CIRLCE ;
		vHurtRect = new Rect [1] ;
		goSprite = this.gameObject ;
		SpriteRenderer s =  this.gameObject.GetComponent<SpriteRenderer>() ;
		// Uses 45% of half the sprite width. For example, a sprite 2 units wide gives radius 0.45,
		// and work builds a 0.9-unit square around the sprite's position.
		spriteCircleRadius = ( s.bounds.size.x / 2 ) * 0.45f ;
		
	}
	
	/// <summary>
	/// Multiplies by the FormulaTable rate for the current difficulty and truncates toward zero, so
	/// 10 at rate 0.75 gives 7. Any other difficulty returns the input unchanged.
	/// </summary>
	int calcDifficultDamage ( int oriDmg ) {
		if ( Game.theOne.difficult==Game.DIFFICULT.EASY ) {
			return (int)( oriDmg*FormulaTable.theOne.hurtObjDmgRate_Easy ) ;
		}
		else if ( Game.theOne.difficult==Game.DIFFICULT.HARD ) {
			return (int)( oriDmg*FormulaTable.theOne.hurtObjDmgRate_Hard ) ;
		}
		return oriDmg ;
	}
	
	void OnDestroy () {
		HurtObjMan.theOne.del(this);
	}
	
	void _workObj ( StageActObj so, Rect curRect ) {
		Point p = new Point ( 10,10);
		
		int realDamage = calcDifficultDamage ( damage ) ;
		
		if ( so is Hero ) {
			Hero hero = (Hero)so ;
			// A dead hero takes no damage here; when bNoHeroDeath is set, its HP is only refilled.
			if ( hero.isDead() ) {
				if ( Hero.bNoHeroDeath ) {
				 	if ( hero.unitAttr.HP.cur <= 0 ) {
						hero.unitAttr.HP.full();
					}
				}
			}
			else {
				so.dmgHP_Hero ( realDamage, Night.StageObj.LOST_HP.HIT ) ;
				if ( Hero.bNoHeroDeath ) {
					if ( hero.unitAttr.HP.cur <= 0 ) {
						hero.unitAttr.HP.full();
					}
				}
				
				if ( hero.isDead() ) {
					hero.tryDeathRevine() ;
				}
				
				string [] vNoHurtActName = Hero.vNoHurtActName ;               
                // While the hero is in an act listed in Hero.vNoHurtActName, damage still lands,
                // but reduceSlopeSpeed replaces the hurt reaction.
                if ( so.actSys.checkAct ( vNoHurtActName ) ) {
					hero.reduceSlopeSpeed () ;
				}
				else if ( hero.unitAttr.bDead ) {
					hero.doDeathAct (true) ;
				}
				else {
					hero.startActHurt(p.x,p.y,true, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK, null, 0.4f);
				}
			}
		}
		else  {
			so.dmgHP_Monster ( realDamage, Night.StageObj.LOST_HP.HIT ) ;
			if ( curRect.centerX > so.pos.x ) p.x = -p.x ;
			
			so._beHitAI(null, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK, new Point(10,0), 0.5f, 30, true);
		}

		// The element effect comes on top of the base hit. elementDamage is first reduced by the
		// target's resistance, then scaled by difficulty. ICE and CURSE do not use the amount.
		if (element != ItemNight.ELEMENT.NULL) {
			int realDmg = ItemSpell.calcElementResistInt (so, elementDamage, element);
			realDmg = calcDifficultDamage (realDmg);
			if(element == ItemNight.ELEMENT.BLEED)
			{
				so.addBleedEffect(realDmg);
			}
			else if(element == ItemNight.ELEMENT.FIRE)
			{
				so.addBurnEffect(realDmg);
			}
			else if(element == ItemNight.ELEMENT.ICE)
			{
				so.buffEffectman.addIceSlow(so);
			}
			else if(element == ItemNight.ELEMENT.POISON)
			{
				so.addSpellPoison(realDmg);
			}
			else if(element == ItemNight.ELEMENT.CURSE)
			{
				so.buffEffectman.addCurse(null);
			}
			else if(element == ItemNight.ELEMENT.THUNDER)
			{
				so.addThunderEffect(realDmg);
			}
		}

		so.showDamageInfo (realDamage);
		DamageSound.theOne.play (attackHurtSound, DamageSound.DEF_HUMAN_BLODY);

		so.showBloodHero ( so.centerPos, so.bFaceRight ) ;
		// Restarting this timer makes workObj skip the target until the timer ends, so an
		// overlapping hazard does not hit every frame.
		so.hurtLineTime.restart () ;
	}
	
	void workObj ( StageActObj so ) {
		// A target is skipped if it is disabled or its AI graph has the named AI work. It is also
		// skipped if it is an IceMan or MineTumor, is still in hurt cooldown, or has no current
		// act. The hero is further skipped when climbing or when its act name contains the given
		// string.
		if ( !so.bEnable ) return ;
		if ( so.aiGraph != null ) {
			AIWork aw = so.aiGraph.getAIWork ( "空中追擊" );
			if ( aw != null ) return ;
		}
		if ( so is IceMan ) return ;
        
		if (! so.hurtLineTime.bEnd ) return ;
		if ( so.actSys==null ) return ;
		if ( so.actSys.curAct==null ) return ;
		if ( so is MineTumor ) return ;
        if ( so is Hero ) {
			Hero hero = (Hero)so ;
			if ( hero.actSys.curAct.name.IndexOf ( "擊飛" ) >= 0 ) return ;
			if ( hero.isClimbAct () ) return ;
		}

		
		// Only the first overlapping rect counts, so one call deals at most one hit per target.
		for ( int i = 0; i < vHurtRect.Length; ++i ) {
			if ( vHurtRect[i].isOverlap( so.rect ) ) {
				_workObj ( so, vHurtRect[i] ) ;
				return ;
			}
		}
	}
	
	public void work ( Rect viewRect, Hero hero, List<StageObj> vMonster ) {
		Rect unionRect = new Rect () ;
		// Box rects are rebuilt from the colliders on every call, so they follow moving colliders.
		if ( type == TYPE.BOX_2D ) {
			for ( int i = 0; i < vBox2D.Length; ++i ) {
				vHurtRect[i] = new Rect ( vBox2D[i] ) ;
			}
		}
		else if ( type == TYPE.AUTO_SPRITE_CIRLCE ) {
			// An inactive sprite ends the whole call, so neither the view check nor any target
			// test runs.
			if ( !goSprite.gameObject.activeInHierarchy ) return ;
			
			Vector3 sp = goSprite.transform.position ;
			vHurtRect[0].left   = sp.x - spriteCircleRadius ;
			vHurtRect[0].right  = sp.x + spriteCircleRadius ;
			vHurtRect[0].top    = sp.y + spriteCircleRadius ;
			vHurtRect[0].bottom = sp.y - spriteCircleRadius ;
		}
		else if ( type == TYPE.AUTO_CHILD_SPRITE_RECT ) {
			for ( int i = 0; i < vChildSprite.Length; ++i ) {
				SpriteRenderer sr = vChildSprite[i] ;
				vHurtRect[i].left   = sr.bounds.min.x ;
				vHurtRect[i].right  = sr.bounds.max.x ;
				vHurtRect[i].top    = sr.bounds.max.y ;
				vHurtRect[i].bottom = sr.bounds.min.y ;
			}
		}
		
		// The union of all hit rects is tested against the view rect, so off-screen hazards skip
		// the per-target checks.
		for ( int i = 0; i < vHurtRect.Length; ++i ) {
			unionRect.extend ( vHurtRect[i] ) ;
		}
		if ( !unionRect.isOverlap(viewRect) ) return ;
		
		workObj ( hero ) ;
		for ( int j = 0; j < vMonster.Count; ++j ) {
		 	workObj ( (StageActObj)vMonster[j] ) ;
		}
	}

	
}
