/*
 * Damages the main hero at most once per component, using child boxes under a "HurtBox" child that
 * are each active only within a time window counted from Start. Each box's window is parsed from
 * its object name, and the damage applied comes from a named HurtInfo looked up in HurtInfoMan.
 */
using System;
using Talribex.Geometry;
using Night;
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

internal class HurtBoxTime {
    private BoxCollider2D box2D;
    private Single timeBegin;
    private Single timeEnd;

    public HurtBoxTime(GameObject go) {
        box2D = go.GetComponent<BoxCollider2D>();
        // The name must hold two numbers joined by '-', e.g. "0.5-1.2" makes the box hit from 0.5
        // to 1.2 seconds inclusive; a name without '-' throws on vs[1].
        String[] vs = go.name.Split('-');
        timeBegin = Parse.Float(vs[0]);
        timeEnd   = Parse.Float(vs[1]);
    }

    public Boolean checkOverlap(Rect objRect, Single curTime) {
        if (curTime < timeBegin) {
            return false;
        }
        
        if (curTime > timeEnd) {
            return false;
        }

        // The rect is rebuilt from the collider on each check, so it follows a moving box.
        Rect r = new Rect(box2D);
        if (r.isOverlap(objRect)) {
            return true;
        }

        return false;
    }
}

public class HurtBoxTimeCom : MonoBehaviour {
    public String                   hurtInfoName = "";
    private Single                 curTime = 0;
    private HurtBoxTime[] vHurtBoxTime;
    private Boolean                bHurtHero = false;
    private Hero                hero;

    // Use this for initialization
    void Start() {
        bHurtHero = false;

        GameObject[]    vGo  = UnityUtility.getChildGO(UnityUtility.findChildR(gameObject, "HurtBox"));
        vHurtBoxTime = new HurtBoxTime[vGo.Length];
        for (Int32 i = 0; i < vHurtBoxTime.Length; i++) {
            vHurtBoxTime[i] = new HurtBoxTime(vGo[i]);
        }

        curTime = 0;

        hero = Game.theOne.curStage.getMainObj() as Hero;
    }

    // Update is called once per frame
    void Update() {
        // Time keeps advancing even while no hero is found.
        curTime += Time.deltaTime;

        if (hero == null) {
            return;
        }

        if (!bHurtHero) {
            for (Int32 i = 0; i < vHurtBoxTime.Length; i++) {
                if (vHurtBoxTime[i].checkOverlap(hero.rect, curTime)) {
                    HurtInfo hi = HurtInfoMan.theOne.find(hurtInfoName);
                    if (hi != null) {
                        if (hi.checkTime()) {
                            hi.doAttrib(hero);
                        }
                    }

                    // Set even when the HurtInfo is missing or cooling down, so a blocked hit is
                    // not retried.
                    bHurtHero = true;
                    return;
                }
            }
        }
    }
}
