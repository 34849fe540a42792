/*
 * Turns a held key or command into discrete triggers, like keyboard auto-repeat: one trigger on
 * the frame the key goes down, then, once it has been held past the pre-delay, one trigger per
 * repeat interval until release. Call work once per frame; bTrigger and the return value report
 * that frame's result.
 */
using UnityEngine;
using Talribex.Time;
namespace Night {
    public class CmdBuffer {
        enum MODE {
            WAIT_KEY,
            PRE_DELAY,
            REPEAT
        };
        /// <summary>
        /// Starting in PRE_DELAY rather than WAIT_KEY means a key already held when the buffer is
        /// created gives no press trigger. It only starts repeating after the delay, or resets on
        /// release.
        /// </summary>
        MODE mode = MODE.PRE_DELAY;
        bool bPreDown;
        KeyMan.CMD cmd;
        public bool bTrigger;
        Clock preDelay = new Clock(0.35f);
        Clock repeatCounter = new Clock(0.08f);
        public CmdBuffer() { }
        public CmdBuffer(KeyMan.CMD _cmd) {
            cmd = _cmd;
        }
        public bool work(bool bDown) {
            bTrigger = false;
            if (mode == MODE.WAIT_KEY) {
                // Only a rising edge fires here. Holding the key through the delay gives no extra
                // trigger until REPEAT begins.
                if (!bPreDown && bDown) {
                    preDelay.restart();
                    mode = MODE.PRE_DELAY;
                    bTrigger = true;
                }
            } else if (mode == MODE.PRE_DELAY) {
                if (!bDown) {
                    mode = MODE.WAIT_KEY;
                } else {
                    // Unscaled time keeps the delay and repeats running while the game's time
                    // scale is paused or slowed.
                    preDelay.work(Time.unscaledDeltaTime);
                    if (preDelay.bEnd) {
                        mode = MODE.REPEAT;
                        repeatCounter.restart();
                    }
                }
            } else if (mode == MODE.REPEAT) {
                if (!bDown) {
                    mode = MODE.WAIT_KEY;
                } else {
                    repeatCounter.work(Time.unscaledDeltaTime);
                    if (repeatCounter.bEnd) {
                        repeatCounter.restart();
                        bTrigger = true;
                    }
                }
            }
            bPreDown = bDown;
            return bTrigger;
        }
        public bool work(KeyMan keyMan) {
            return work(keyMan.isDown(cmd));
        }
    } 
}
