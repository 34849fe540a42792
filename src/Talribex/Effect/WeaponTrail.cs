/*
 * Drives a weapon trail through three states: idle, active and fading. begin starts it for a given
 * time, which work counts down by each frame's timePass; then a 0.2 s fade runs before the trail
 * is stopped. During the fade, an active overlap group switches it back to active. onChangeStage
 * skips one work call, and onChangeWeapon delays work and fetches the trail from the owner's
 * weapon group once the wait ends.
 */
using Talribex.Geometry;
using Talribex.Overlap;
using Talribex.SideScroller;
using UnityEngine;
using Night;

namespace Talribex.Effect
{
    public class WeaponTrail
    {
        enum TRAIL_STATE
        {
            NULL, ACTIVE, FADE
        }

        TRAIL_STATE trailState = TRAIL_STATE.NULL;
        private XftWeapon.XWeaponTrail weaponTrail = null;
        private const float MAX_TRAIL_FADE_TIME = 0.2f;
        float trailFadeTime = MAX_TRAIL_FADE_TIME;
        float trailTime;
        int skipCounter = 0;
        AniObjRec preAniObj = null;

        int waitCounter = 0;
        StageActObj so;

        bool bFirstTime = true;
        
        public void onChangeStage()
        {
            if (weaponTrail != null)
            {
                // Makes the next work call return right after weaponTrail.work(), skipping all
                // state handling for that call.
                skipCounter = 1;
                weaponTrail.StopSmoothly(0.01f);
            }
        }

        public void getLine(Line[] vLine, float r)
        {
            if (weaponTrail != null)
            {
                weaponTrail.getLine(vLine, r);
            }
        }

        public void begin(float _timeLen)
        {
            // The very first begin call only clears this flag; it neither starts the trail nor
            // changes the state.
            if (bFirstTime)
            {
                bFirstTime = false;
                return;
            }

            trailTime = _timeLen;
            if (weaponTrail != null)
            {
                _update();
                weaponTrail.Activate();
            }
            trailState = TRAIL_STATE.ACTIVE;
        }

        public void fade()
        {
            trailState = TRAIL_STATE.FADE;
            trailFadeTime = MAX_TRAIL_FADE_TIME;
        }

        private void _update()
        {
            if (preAniObj == null) return;
        }

        public void onChangeWeapon(StageActObj _so)
        {
            // work returns on the next three calls and fetches the trail on the fourth: 4→3, 3→2
            // and 2→1 return, while 1→0 calls getTrail and carries on.
            waitCounter = 4;
            so = _so;
        }

        private void getTrail()
        {
            // Uses the so field set by onChangeWeapon, not the parameter of work. The field must
            // hold a Hero or a Dephil, since weaponGroup is assigned only for those two.
            WeaponGroup weaponGroup = null;
            int curWeaponOffset = 0;
            bool isActive = true;
            if (so is Hero)
            {
                Hero hero = so as Hero;
                // Only the sword and the axe get a trail; any other hero weapon makes the current
                // trail stop and be dropped.
                if (hero.getCurWeaponType() != ItemNight.WEAPON.SWORD &&
                    hero.getCurWeaponType() != ItemNight.WEAPON.AXE)
                {
                    isActive = false;
                }

                weaponGroup = hero.equipMesh.weaponGroup;
                curWeaponOffset = hero.curWeaponOffset;
            }
            else if (so is Dephil)
            {
                weaponGroup = (so as Dephil).equipMesh.weaponGroup;
                curWeaponOffset = 0;
            }
            if (isActive)
            {
                weaponTrail = weaponGroup.getXWeaponTrail(curWeaponOffset);
                if (weaponTrail != null)
                {
                    // A newly fetched trail is stopped at once; it shows again only when begin or
                    // the FADE branch calls Activate.
                    weaponTrail.StopSmoothly(0.01f);
                }
            }
            else if (weaponTrail != null)
            {
                weaponTrail.StopSmoothly(0.01f);
                weaponTrail = null;
            }
        }

        public void work(StageActObj so, AniObjRec aniObj, OverlapGroup activeOverlapGroup, StageInfo info, bool bHideWeapon)
        {
            preAniObj = aniObj;
            if (weaponTrail != null)
            {
                // Runs on every call, before the skip and wait checks.
                weaponTrail.work();
            }

            //xft컴포넌트 켜질때 skip
            if (skipCounter > 0)
            {
                skipCounter--;
                return;
            }
            if (waitCounter > 0)
            {
                waitCounter--;
                if (waitCounter == 0)
                {
                    getTrail();
                }
                else
                {
                    return;
                }
            }

            // fade() sets FADE from any state, NULL included, and resets the timer to 0.2. While
            // bHideWeapon stays true and timePass is below 0.2, the timer restarts each call and
            // never reaches zero.
            if (bHideWeapon)
            {
                fade();
            }

            _update();
            if (trailState == TRAIL_STATE.NULL) return;
            if (trailState == TRAIL_STATE.ACTIVE)
            {
                // trailTime is set only by begin: begin(0.5) fades once about 0.5 s of timePass
                // has built up.
                trailTime -= info.timeInfo.timePass;
                if (trailTime <= 0)
                {
                    fade();
                }
            }
            else if (trailState == TRAIL_STATE.FADE)
            {
                trailFadeTime -= info.timeInfo.timePass;
                if (trailFadeTime <= 0)
                {
                    trailState = TRAIL_STATE.NULL;
                    if (weaponTrail != null)
                    {
                        weaponTrail.StopSmoothly(0.01f);
                    }
                    
                }
                else
                {
                    // Reactivation keeps the current trailTime. If the fade began because
                    // trailTime ran out, it is already at or below zero, so the next call fades
                    // again with a fresh 0.2 timer.
                    if (activeOverlapGroup.bActiveOn)
                    {
                        if (weaponTrail != null)
                        {
                            weaponTrail.gameObject.SetActive(true);
                            weaponTrail.Activate();
                        }
                        trailState = TRAIL_STATE.ACTIVE;
                    }
                }
            }
        }
    }
}
