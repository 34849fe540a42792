/*
 * Maps game commands to keyboard keys and joystick buttons, and adds repeat-buffered presses for
 * menus. The constructor registers each CMD with reg or registerCmd. It ties the derived commands
 * (MOVE_X, RUN_LEFT/RUN_RIGHT, FRONT/BACK) to the move commands through _linkCmd. Each frame, work
 * relinks FRONT and BACK to the current facing, then runs the base update and the linked-command
 * pass. It records the last move direction pressed, refreshes the per-command repeat buffers read
 * by isBufferPress, and finally feeds comboKey.
 */
using UnityEngine;
using Talribex.Input;

namespace Night
{
    // 遊戲的按鍵: 鍵盤 + 搖桿, 依 CMD 註冊的預設按鍵表
    public class KeyMan : Talribex.Input.KeyMan
    {
        public enum CMD : short
        {
            NULL = 0,
            UP,
            JUMP,
            ATTACK,
            SPECIAL_ATTACK,
            ROLL,
            USE_ITEM,
            DOWN,
            MOVE_LEFT,
            MOVE_RIGHT,
            SWITCH_ITEM,
            SWITCH_WEAPON,
            MOVE_X,
            FRONT,
            BACK,
            RUN_LEFT,
            MENU_START,
            PARRY,
            RUN_RIGHT,
            COUNT
        };

        // 提示圖示用的指令
        public enum CMD_SLOT
        {
            UP, DOWN, ATTACK, JUMP, SPECIAL_ATTACK, ROLL, USE_ITEM, PARRY, MENU_START, COUNT
        };
        /// <summary>
        /// Indexed by (int)CMD_SLOT, so its order must match CMD_SLOT entry for entry.
        /// </summary>
        static CMD[] vSlotCmd = new CMD[] { CMD.UP, CMD.DOWN, CMD.ATTACK, CMD.JUMP, CMD.SPECIAL_ATTACK, CMD.ROLL, CMD.USE_ITEM, CMD.PARRY, CMD.MENU_START };

        /// <summary>
        /// Enum.GetNames lists names by value, so vCMDName[(int)cmd] is that command's name, with
        /// NULL and COUNT included.
        /// </summary>
        public static string[] vCMDName = System.Enum.GetNames(typeof(CMD));

        const float BUFFER_FIRST_TIME = 0.4f;
        const float BUFFER_REPEAT_TIME = 0.1f;

        public ComboKey comboKey = new ComboKey();

        /// <summary>
        /// There is one slot per CMD value. vHoldTime counts hold time toward the next repeat, and
        /// vBuffer holds this frame's buffered press.
        /// </summary>
        float[] vHoldTime = new float[(int)CMD.COUNT];
        bool[] vBuffer = new bool[(int)CMD.COUNT];
        /// <summary>
        /// Starts as CMD.NULL and changes only when MOVE_LEFT or MOVE_RIGHT is pressed in work.
        /// </summary>
        CMD lastMoveCmd = CMD.NULL;

        public KeyMan()
        {
            reg(CMD.NULL, KeyCode.None, KeyCode.None, JKEY.NULL);
            reg(CMD.UP, KeyCode.UpArrow, KeyCode.W, JKEY.UP_1);
            reg(CMD.JUMP, KeyCode.Space, KeyCode.Z, JKEY.A_CROSS);
            reg(CMD.ATTACK, KeyCode.None, KeyCode.X, JKEY.X_SQUARE);
            reg(CMD.SPECIAL_ATTACK, KeyCode.None, KeyCode.C, JKEY.Y_TRIANBLE);
            reg(CMD.ROLL, KeyCode.None, KeyCode.LeftShift, JKEY.R_BUTTON);
            reg(CMD.USE_ITEM, KeyCode.None, KeyCode.V, JKEY.B_CIRCLE);
            reg(CMD.DOWN, KeyCode.DownArrow, KeyCode.S, JKEY.DOWN_1);
            reg(CMD.MOVE_LEFT, KeyCode.LeftArrow, KeyCode.A, JKEY.LEFT_1);
            reg(CMD.MOVE_RIGHT, KeyCode.RightArrow, KeyCode.D, JKEY.RIGHT_1);
            reg(CMD.SWITCH_ITEM, KeyCode.None, KeyCode.Q, JKEY.L_BUTTON);
            reg(CMD.SWITCH_WEAPON, KeyCode.None, KeyCode.E, JKEY.R_TRIGGER);
            // These commands get no keys of their own; they are tied to other commands through
            // _linkCmd below and in linkFace.
            registerCmd((short)CMD.MOVE_X);
            registerCmd((short)CMD.FRONT);
            registerCmd((short)CMD.BACK);
            registerCmd((short)CMD.RUN_LEFT);
            reg(CMD.MENU_START, KeyCode.Escape, KeyCode.None, JKEY.MENU_START);
            reg(CMD.PARRY, KeyCode.None, KeyCode.F, JKEY.L_TRIGGER);
            registerCmd((short)CMD.RUN_RIGHT);

            _linkCmd((short)CMD.MOVE_X, new short[] { (short)CMD.MOVE_LEFT, (short)CMD.MOVE_RIGHT });
            _linkCmd((short)CMD.RUN_LEFT, new short[] { (short)CMD.MOVE_LEFT });
            _linkCmd((short)CMD.RUN_RIGHT, new short[] { (short)CMD.MOVE_RIGHT });
            // Sets FRONT and BACK for facing right until work relinks them from the actual facing.
            linkFace(true);
        }

        void reg(CMD cmd, KeyCode fixKey, KeyCode key, JKEY jkey)
        {
            registerCmd((short)cmd, fixKey, key);
            linkCmdJKey((short)cmd, jkey);
        }

        // 前/後 依面向連到左右
        void linkFace(bool bFaceRight)
        {
            // Facing right, FRONT is MOVE_RIGHT and BACK is MOVE_LEFT; facing left swaps them.
            short front = (short)(bFaceRight ? CMD.MOVE_RIGHT : CMD.MOVE_LEFT);
            short back = (short)(bFaceRight ? CMD.MOVE_LEFT : CMD.MOVE_RIGHT);
            _linkCmd((short)CMD.FRONT, new short[] { front });
            _linkCmd((short)CMD.BACK, new short[] { back });
        }

        public bool isPress(CMD cmd) { return isCmdPress((short)cmd); }
        public bool isDown(CMD cmd) { return isCmdDown((short)cmd); }
        public bool isUp(CMD cmd) { return isCmdUp((short)cmd); }
        public bool isRelease(CMD cmd) { return isCmdRelease((short)cmd); }
        public bool isCmdDown(CMD cmd) { return isCmdDown((short)cmd); }

        public override bool isPressMenu() { return isPress(CMD.MENU_START); }
        public override bool isPressConfirm() { return isPress(KEY.ENTER) || isPress(CMD.JUMP); }
        public override bool isPressCancel() { return isPress(KEY.BS) || isPress(CMD.ATTACK); }

        public bool isPressMenuUp() { return isPress(CMD.UP); }
        public bool isPressMenuDown() { return isPress(CMD.DOWN); }
        public bool isPressMenuLeft() { return isPress(CMD.MOVE_LEFT); }
        public bool isPressMenuRight() { return isPress(CMD.MOVE_RIGHT); }

        // 按下時一次, 按住一陣子後連發
        public bool isBufferPress(CMD cmd) { return vBuffer[(int)cmd]; }
        public bool isBufferMenuUp() { return isBufferPress(CMD.UP); }
        public bool isBufferMenuDown() { return isBufferPress(CMD.DOWN); }
        public bool isBufferMenuLeft() { return isBufferPress(CMD.MOVE_LEFT); }
        public bool isBufferMenuRight() { return isBufferPress(CMD.MOVE_RIGHT); }
        public bool isBufferPreCategory() { return isBufferPress(CMD.SWITCH_ITEM); }
        public bool isBufferNextCategory() { return isBufferPress(CMD.SWITCH_WEAPON); }

        public bool getMoveCmd(ref CMD cmd)
        {
            bool bLeft = isDown(CMD.MOVE_LEFT);
            bool bRight = isDown(CMD.MOVE_RIGHT);
            // With both held, the direction pressed most recently wins, as recorded by work.
            if (bLeft && bRight)
                cmd = lastMoveCmd;
            else if (bLeft)
                cmd = CMD.MOVE_LEFT;
            else if (bRight)
                cmd = CMD.MOVE_RIGHT;
            else
                return false;
            return true;
        }

        public bool getMoveDir(ref float radian)
        {
            float dx = 0, dy = 0;
            if (isDown(CMD.MOVE_LEFT)) dx -= 1;
            if (isDown(CMD.MOVE_RIGHT)) dx += 1;
            if (isDown(CMD.UP)) dy += 1;
            if (isDown(CMD.DOWN)) dy -= 1;
            // Opposite keys cancel. Left with right and no up or down gives dx=dy=0, returns false
            // and leaves radian unchanged. Left with up gives Atan2(1, -1) ≈ 2.356 rad (135°).
            if (dx == 0 && dy == 0)
                return false;
            radian = Mathf.Atan2(dy, dx);
            return true;
        }

        public string getCurJoystickSetupIconName(CMD_SLOT slot)
        {
            short cmd = (short)vSlotCmd[(int)slot];
            if (isCurInputKeyboard())
            {
                KeyCode kc = getCmdKeyCode(cmd);
                // The icon name is taken from vKeyboardIconName at the same index as the matching
                // entry in vValidKeyboardKey; keys not in that list fall back to the KeyCode name.
                for (int i = 0; i < vValidKeyboardKey.Length; i++)
                {
                    if (vValidKeyboardKey[i] == kc)
                        return "KEY_" + vKeyboardIconName[i];
                }
                return "KEY_" + kc.ToString();
            }
            // Joystick icons are named as the joystick type, an underscore, then the command's
            // JKEY name.
            return getCurJoystickType().ToString() + "_" + getCmdJKey(cmd).ToString();
        }

        public override void work(bool bFaceRight)
        {
            // Relinking comes first, so FRONT and BACK follow the facing passed in for this frame
            // before the base update runs.
            linkFace(bFaceRight);
            base.work(bFaceRight);
            workLinkCmdKey();

            // If both are pressed in the same frame, MOVE_LEFT is recorded.
            if (isPress(CMD.MOVE_LEFT))
                lastMoveCmd = CMD.MOVE_LEFT;
            else if (isPress(CMD.MOVE_RIGHT))
                lastMoveCmd = CMD.MOVE_RIGHT;

            // Unscaled delta time keeps the menu repeat speed unaffected by Time.timeScale.
            float timePass = Time.unscaledDeltaTime;
            for (int i = 0; i < vBuffer.Length; i++)
            {
                vBuffer[i] = false;
                // Releasing resets the hold time, so the next press starts a fresh delay.
                if (!isCmdDown((short)i))
                {
                    vHoldTime[i] = 0;
                    continue;
                }
                if (isCmdPress((short)i))
                {
                    vBuffer[i] = true;
                    // The negative start makes the first repeat wait BUFFER_FIRST_TIME +
                    // BUFFER_REPEAT_TIME. Pressed at 0 s, the command fires again at about 0.5 s,
                    // then every 0.1 s while held.
                    vHoldTime[i] = -BUFFER_FIRST_TIME;
                    continue;
                }
                vHoldTime[i] += timePass;
                if (vHoldTime[i] >= BUFFER_REPEAT_TIME)
                {
                    vBuffer[i] = true;
                    // The hold time is reset to 0 rather than reduced, so leftover time past the
                    // threshold is dropped.
                    vHoldTime[i] = 0;
                }
            }

            comboKey.work(this);
        }
    }
}
