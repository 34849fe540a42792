/*
 * Sways a bush or ground sprite around its z axis when a tracked body touches it. Start records
 * the resting rotation, arms an idle RangeClock and registers with BushMan.theOne. BushMan then
 * calls checkCamera and, for visible bushes, one of the two check methods, and each of those runs
 * work to advance the animation. The sway only moves while those check calls keep arriving, one
 * step per call.
 */
using UnityEngine;
using System;
using Talribex.Sound;
using Talribex.Geometry;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

public class Bush2D : MonoBehaviour {
    public bool bInCamera;
    bool bPreOverlap;
    SpriteRenderer spriteRender;
    const float MIN_SHAKE_TIME = 0.4f;
    const float MAX_SHAKE_TIME = 0.8f;
    Vector3 oriRotate = new Vector3(0, 0, 0);

    public enum SUB {
        BUSH,
        GROUND,
    };
    public SUB sub;
    Rect curRect;
    float curZ;

    RangeClock shakeClock;
    float shakeTime;
    // Use this for initialization
    void Start() {
        oriRotate = transform.localEulerAngles;
        curZ = 0;

        // Both bounds are MIN_SHAKE_TIME, and setEnd leaves the clock finished so nothing shakes
        // until the first contact.
        shakeClock = new RangeClock(MIN_SHAKE_TIME, MIN_SHAKE_TIME);
        shakeClock.setEnd();

        BushMan.theOne.add(this);

        if (spriteRender == null)
            spriteRender = GetComponent<SpriteRenderer>();

        if (spriteRender != null) {
            curRect = new Rect( spriteRender.bounds );
            // The hit box is the sprite bounds narrowed by 1.5 units on each side, so a body must
            // come that far in before it counts as touching.
            curRect.left += 1.5f;
            curRect.right -= 1.5f;
        }
    }

    public void checkCamera(Rect rect) {
        if (spriteRender == null)
            spriteRender = GetComponent<SpriteRenderer>();
        bInCamera = curRect.isOverlap(rect);
    }

    public bool _checkStandOn(Rect objRect, float speedX, float timePass) {
        if (spriteRender == null)
            return false;

        if (objRect.isOverlap(curRect)) {
            if (shakeClock.bEnd) {
                shakeTime = 0;
                shakeClock.restart();
            }
            bPreOverlap = true;
        } else {
            bPreOverlap = false;
        }

        work(timePass);
        return bPreOverlap;
    }


    public bool _checkWalkBy(Rect objRect, float speedX, float timePass) {
        if (spriteRender == null)
            return false;

        if (objRect.isOverlap(curRect)) {
            
            // Entering starts the sway from phase zero; moving while still inside only rearms the
            // clock and keeps shakeTime, so the sine carries on without a jump.
            if (!bPreOverlap) {
                shakeTime = 0;
                shakeClock.restart();
            } else {
                if (speedX != 0) {
                    shakeClock.restart();
                }
            }
            bPreOverlap = true;

        } else {
            bPreOverlap = false;
        }

        work(timePass);
        return bPreOverlap;
    }

    void work(float timePass) {
        shakeClock.work(timePass);
        if (shakeClock.bEnd) {
            if (curZ != 0) {
                // After the clock ends, the tilt is stepped toward zero by timePass times 20 on
                // each call, then written back onto the resting rotation.
                curZ = Talribex.Math.stepNear(0, curZ, timePass * 20.0f);
                transform.localEulerAngles = new Vector3(oriRotate.x, oriRotate.y, oriRotate.z + curZ);
            }
        } else {        
            shakeTime += timePass;
            // The tilt in degrees is a sine of the elapsed shake time scaled by the clock's
            // curRateDown; at shakeTime 0.1 the sine term is sin(2), about 0.91.
            curZ = Mathf.Sin(shakeTime*20.0f);
            curZ *= shakeClock.curRateDown;
            transform.localEulerAngles = new Vector3(oriRotate.x, oriRotate.y, oriRotate.z + curZ);
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
