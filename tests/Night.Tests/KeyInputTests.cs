/*
 * Tests CmdState on its own, without a game. The frame helper advances JoystickMan and then
 * CmdState once per simulated frame, and UnityLoop supplies the key and axis state between frames.
 */
using Talribex.Input;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 按鍵指令: 按下的那個frame是 PRESS, 按住是 DOWN, 放開的那個frame是 RELEASE;
    // 固定鍵或兩個可換的鍵任一個都算; 連結的指令跟著任一個被連結的指令; 等放開(setWaitUp)時按住不算;
    // 搖桿的方向軸也能按下指令.
    public class KeyInputTests
    {
        /// <summary>
        /// The joystick is updated first so the command reads this frame's joystick state;
        /// bJoystick decides whether the command reads the joystick at all.
        /// </summary>
        static void frame(CmdState cs, JoystickMan jm, bool bJoystick)
        {
            jm.work(JoystickMan.TYPE.XBOX);
            cs.work(true, bJoystick, jm);
        }

        [Fact]
        public void cmdPressDownRelease()
        {
            JoystickMan jm = new JoystickMan();
            // No fixed key, with F11 as its only swappable key.
            CmdState cs = new CmdState(KeyCode.None, KeyCode.F11);

            frame(cs, jm, false);
            Assert.True(cs.check(KS.UP));
            Assert.False(cs.check(KS.PRESS));

            UnityLoop.KeyDown(KeyCode.F11);
            frame(cs, jm, false);
            Assert.True(cs.check(KS.PRESS));
            Assert.True(cs.check(KS.DOWN));

            frame(cs, jm, false);
            frame(cs, jm, false);
            Assert.False(cs.check(KS.PRESS));
            Assert.True(cs.check(KS.DOWN));
            // The trigger time counts frames held: the press frame plus two more gives 3.
            Assert.Equal(3, cs.getTriggerTime());

            UnityLoop.KeyUp(KeyCode.F11);
            frame(cs, jm, false);
            Assert.True(cs.check(KS.RELEASE));
            Assert.True(cs.check(KS.UP));
            // Releasing resets the held-frame count to 0.
            Assert.Equal(0, cs.getTriggerTime());

            frame(cs, jm, false);
            // RELEASE holds for one frame only; the frame after it is plain UP.
            Assert.False(cs.check(KS.RELEASE));
        }

        [Fact]
        public void fixedOrEitherSlotKey()
        {
            JoystickMan jm = new JoystickMan();
            // F12 is the fixed key, and F13 and F14 are the two swappable slots.
            CmdState cs = new CmdState(KeyCode.F12, new KeyCode[] { KeyCode.F13, KeyCode.F14 });

            UnityLoop.KeyDown(KeyCode.F14);
            frame(cs, jm, false);
            Assert.True(cs.bDown);
            UnityLoop.KeyUp(KeyCode.F14);
            frame(cs, jm, false);
            Assert.False(cs.bDown);

            UnityLoop.KeyDown(KeyCode.F12);
            frame(cs, jm, false);
            Assert.True(cs.bPress);
            UnityLoop.KeyUp(KeyCode.F12);

            // 換掉第一個鍵後, 舊的鍵不再算
            cs.setKeyCode(0, KeyCode.F15);
            UnityLoop.KeyDown(KeyCode.F13);
            frame(cs, jm, false);
            Assert.False(cs.bDown);
            UnityLoop.KeyUp(KeyCode.F13);
        }

        [Fact]
        public void linkedCmdFollowsAnyLink()
        {
            JoystickMan jm = new JoystickMan();
            CmdState left = new CmdState(KeyCode.None, KeyCode.Keypad4);
            CmdState right = new CmdState(KeyCode.None, KeyCode.Keypad6);
            // moveX has no keys of its own (null array), so its state comes only from its linked
            // commands.
            CmdState moveX = new CmdState(KeyCode.None, (KeyCode[])null);
            moveX._linkCmd(new CmdState[] { left, right });

            UnityLoop.KeyDown(KeyCode.Keypad6);
            frame(left, jm, false);
            frame(right, jm, false);
            // The linked commands must be worked first; workLinkCmd then takes their state for
            // this frame.
            moveX.workLinkCmd();
            Assert.True(moveX.check(KS.PRESS));

            UnityLoop.KeyUp(KeyCode.Keypad6);
            frame(left, jm, false);
            frame(right, jm, false);
            moveX.workLinkCmd();
            Assert.True(moveX.check(KS.RELEASE));
        }

        [Fact]
        public void waitUpIgnoresHeldKey()
        {
            JoystickMan jm = new JoystickMan();
            CmdState cs = new CmdState(KeyCode.None, KeyCode.Keypad8);

            UnityLoop.KeyDown(KeyCode.Keypad8);
            frame(cs, jm, false);
            Assert.True(cs.bPress);

            cs.setWaitUp();
            frame(cs, jm, false);
            // After setWaitUp, a key that is still held does not count as down.
            Assert.False(cs.bDown);

            UnityLoop.KeyUp(KeyCode.Keypad8);
            frame(cs, jm, false);
            UnityLoop.KeyDown(KeyCode.Keypad8);
            // Once the key has been released, pressing it again registers a new PRESS.
            frame(cs, jm, false);
            Assert.True(cs.bPress);
            UnityLoop.KeyUp(KeyCode.Keypad8);
        }

        [Fact]
        public void joystickAxisPressesLinkedCmd()
        {
            JoystickMan jm = new JoystickMan();
            CmdState cs = new CmdState(KeyCode.None, KeyCode.None);
            // No keys; the command responds only to the joystick key DOWN_1, set by a vertical
            // axis of -1.
            cs.setLinkJKey(JKEY.DOWN_1);

            UnityLoop.SetAxis("Vertical", -1f);
            frame(cs, jm, false);
            // With joystick reading off, the held axis has no effect.
            Assert.False(cs.bDown);
            frame(cs, jm, true);
            Assert.True(cs.bPress);
            Assert.True(jm.isAnyKeyDown());

            UnityLoop.SetAxis("Vertical", 0f);
            frame(cs, jm, true);
            // Returning the axis to 0 releases the command, and the joystick reports no key down.
            Assert.True(cs.bRelease);
            Assert.False(jm.isAnyKeyDown());
        }
    }
}
