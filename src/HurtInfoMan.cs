/*
 * Table of named damage definitions and how they are applied to a stage actor. HurtInfoMan builds
 * a fixed list in its constructor, exposes itself through the static theOne, and advances every
 * entry's cooldown clock in work; callers look entries up by name and gate hits through checkTime
 * before calling doAttrib.
 */
using System;
using System.Collections.Generic;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using Night;
using AE_Overlap = Talribex.ActSystem.AE_Overlap;

public class HurtInfo {
    public String                 uniqueName = "";
    public ItemNight.ELEMENT element;
    public Int32                  dmg;
    public Point                  force      = new Point(10, 0); 
    public AE_Overlap.HURT        hurtType;
    public Boolean                bCanDodge;
    public Clock cooldownClock;

    /// <summary>
    /// A null clock means no cooldown; otherwise a hit is allowed only once the clock has ended,
    /// and that same call restarts it, so asking consumes the cooldown.
    /// </summary>
    public Boolean checkTime() {
        if (cooldownClock == null) {
            return true;
        }

        if (cooldownClock.bEnd) {
            cooldownClock.restart();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the passed amount rather than the dmg field and applies no knockback or ice effect.
    /// </summary>
    public void doAttribBlock(StageActObj so, int dmg) {
        so.unitAttr.HP.add(-dmg);
        if (so is Hero && Hero.bNoHeroDeath) {
            if (so.unitAttr.HP.cur <= 0) {
                so.unitAttr.HP.full();
            }
        }

        so.showDamageInfo(dmg);
    }
    
    public void doAttrib(StageActObj so) {
        so.unitAttr.HP.add(-dmg);
        // With Hero.bNoHeroDeath set, a hero that drops to zero HP or below is refilled to full
        // instead.
        if (so is Hero && Hero.bNoHeroDeath) {
            if (so.unitAttr.HP.cur <= 0) {
                so.unitAttr.HP.full();
            }
        }

        so.showDamageInfo(dmg);
        
        // Both fall types go through startActFallBack with the whole force; every other type uses
        // startActHurt with force split into x and y.
        if (hurtType == AE_Overlap.HURT.HIT_FALL_BACK || hurtType == AE_Overlap.HURT.HIT_FALL_HIGH) {
            so.startActFallBack(force, hurtType);
        } else {
            so.startActHurt(force.x, force.y, true, hurtType);
        }

        if (element == ItemNight.ELEMENT.ICE) {
            so.addIceSlow();
        }
    }

    /// <summary>
    /// In the shown code cooldowns advance only through this call, driven by HurtInfoMan.work.
    /// </summary>
    public void work(Single timePass) {
        if (cooldownClock != null) {
            cooldownClock.work(timePass);
        }
    }
}

public class HurtInfoMan {
    static public HurtInfoMan                  theOne;
    private       List<HurtInfo> vHurtInfo = new List<HurtInfo>();

    public HurtInfoMan() {
        // Each new instance replaces theOne.
        theOne = this;

        HurtInfo hi;
        
        // Entries that set no hurtType or force keep the enum default and the (10, 0) force.
        hi              = new HurtInfo();
        hi.uniqueName = "水馬_前腳踢";
        hi.dmg          = 10;
        hi.cooldownClock = new Clock(0.1f);
        hi.bCanDodge     = true;
        vHurtInfo.Add(hi);

        hi              = new HurtInfo();
        hi.uniqueName = "水馬_水柱/橫向";
        hi.dmg          = 10;
        hi.cooldownClock = new Clock(0.2f);
        hi.hurtType      = AE_Overlap.HURT.HIT_FALL_BACK;
        hi.force         = new Point(20, 20);
        hi.bCanDodge     = true;
        vHurtInfo.Add(hi);

        hi              = new HurtInfo();
        hi.uniqueName = "水馬_水柱/下上掃";
        hi.dmg          = 10;
        hi.cooldownClock = new Clock(0.2f);
        hi.hurtType      = AE_Overlap.HURT.HIT_FALL_BACK;
        hi.force         = new Point(20, 20);
        hi.bCanDodge     = true;
        vHurtInfo.Add(hi);
    }

    public void work(Single timePass) {
        for (Int32 i = 0; i < vHurtInfo.Count; i++) {
            vHurtInfo[i].work(timePass);
        }
    }

    public HurtInfo find(String infoName) {
        // An empty name never matches.
        if (infoName == "") {
            return null;
        }

        // The first entry with an equal name wins, so a duplicate name shadows later entries.
        for (Int32 i = 0; i < vHurtInfo.Count; i++) {
            if (vHurtInfo[i].uniqueName == infoName) {
                return vHurtInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null both for an unknown name and for an entry still cooling down, so callers cannot
    /// tell the two apart.
    /// </summary>
    public HurtInfo checkTime(String infoName) {
        if (infoName == "") {
            return null;
        }
        
        for (Int32 i = 0; i < vHurtInfo.Count; i++) {
            if (vHurtInfo[i].uniqueName == infoName) {
                if (vHurtInfo[i].checkTime()) {
                    return vHurtInfo[i];
                }
                
                return null;
            }
        }

        return null;
    }
}
