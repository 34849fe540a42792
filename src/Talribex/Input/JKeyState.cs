/*
 * Tracks one input's state from frame to frame. work must run once per frame with the current down
 * flag and the elapsed time. It moves the previous down state into bPreDown and sets bPress only
 * on the frame the input goes down. check maps a KS query onto these flags. A press opens a
 * 0.3-second hold window that counts down on later work calls.
 */
using UnityEngine;

namespace Talribex.Input
{
    class JKeyState
    {
        private const float PRESS_HOLD_TIME = 0.3f;

        public string axisName = "";
        public bool bPreDown;
        public bool bPress;
        public bool bDown;
        private float pressHoldTime;

        public void clear()
        {
            bPreDown = false;
            bPress = false;
            bDown = false;
        }

        public bool check(KS state)
        {
            if (state == KS.PRESS)
            {
                return bPress;
            }
            else if (state == KS.DOWN)
            {
                return bDown;
            }
            else if (state == KS.UP)
            {
                return !bDown;
            }
            else if (state == KS.RELEASE)
            {
                return isRelease();
            }

            return false;
        }

        public bool isPressHold()//按下保持动作
        {
            // True while the input is held and within 0.3 s of the press. With 0.1 s frames, the
            // window reads 0.2, 0.1, then 0, when it turns false.
            return bDown && pressHoldTime > 0;
        }

        public bool isRelease()//释放的瞬间
        {
            if (bDown)
            {
                return false;
            }
            else
            {
                return bPreDown;
            }
        }

        public void forceHoldNoPress()//强制设置为按下而没有press
        {
            // A zero window makes isPressHold false. bPreDown set to true blocks both a release
            // now and a press on the next work call while the input stays down.
            bPreDown = true;
            bPress = false;
            bDown = true;
            pressHoldTime = 0f;
        }

        public void work(bool bCurDown, float timePass)
        {
            bPreDown = bDown;
            bDown = bCurDown;

            // Decrements before the press check, so a press frame starts at the full 0.3.
            pressHoldTime -= timePass;
            if (bDown && bPreDown == false)
            {
                bPress = true;
                pressHoldTime = PRESS_HOLD_TIME;
            }
            else
            {
                bPress = false;
            }
        }
    }
}
