/*
 * Lets the player rebind eight commands, one per row, to a keyboard key or a joystick button.
 * `work` is driven each frame. In the list state, up and down move the focus with wraparound,
 * confirm enters a wait state, and cancel or menu hides the window and writes the config. While
 * waiting, the first new press after every key has been released is bound to the focused command,
 * and Escape aborts in keyboard mode. `update` redraws all key labels, the focus frame and the
 * wait prompt after each change.
 */
using UnityEngine;

namespace Night
{
    // 按鍵設定: 選一個指令, 按確定後等下一個按下的鍵, 綁到該指令
    public class KeyboardSetupWnd
    {
        /// <summary>
        /// This order fixes the row order and the focus index. Each entry's name must match a
        /// TextMeshPro child under the group.
        /// </summary>
        static KeyMan.CMD[] vCmd = new KeyMan.CMD[] {
            KeyMan.CMD.ATTACK, KeyMan.CMD.JUMP, KeyMan.CMD.SPECIAL_ATTACK, KeyMan.CMD.ROLL,
            KeyMan.CMD.USE_ITEM, KeyMan.CMD.PARRY, KeyMan.CMD.SWITCH_ITEM, KeyMan.CMD.SWITCH_WEAPON };

        GameObject goGroup;
        TMPro.TextMeshPro[] vtmKey = new TMPro.TextMeshPro[vCmd.Length];
        GameObject goFocus;
        GameObject goWaitKey;
        int curFocus;
        bool bWaitKey;
        /// <summary>
        /// Set when entering the wait state so the confirm press that opened it is not taken as the
        /// new binding.
        /// </summary>
        bool bWaitRelease;
        protected bool bKeyboard = true;
        /// <summary>
        /// True while closed; work does nothing until open clears it.
        /// </summary>
        public bool bEnd = true;

        public KeyboardSetupWnd(GameObject goParent, GameObject _goGroup)
        {
            goGroup = _goGroup != null ? _goGroup : SubUI.FindChild(goParent, "KEYBOARD_SETUP_UI");
            for (int i = 0; i < vCmd.Length; i++)
                vtmKey[i] = SubUI.FindChild(goGroup, vCmd[i].ToString()).GetComponent<TMPro.TextMeshPro>();
            goFocus = SubUI.FindChild(goGroup, "FOCUS_FRAME");
            goWaitKey = SubUI.FindChild(goGroup, "WAIT_KEY");
        }

        public void hide()
        {
            goGroup.SetActive(false);
            bEnd = true;
        }

        public void open(KeyMan keyMan, bool _bKeyboard)
        {
            bKeyboard = _bKeyboard;
            goGroup.SetActive(true);
            bEnd = false;
            bWaitKey = false;
            curFocus = 0;
            update(keyMan);
        }

        public KeyMan.CMD curCmd { get { return vCmd[curFocus]; } }

        void update(KeyMan keyMan)
        {
            for (int i = 0; i < vCmd.Length; i++)
            {
                short cmd = (short)vCmd[i];
                // Each label shows either the command's keyboard key or its joystick button,
                // depending on mode.
                vtmKey[i].text = bKeyboard ? keyMan.getCmdKeyCode(cmd).ToString() : keyMan.getCmdJKey(cmd).ToString();
            }
            goFocus.transform.localPosition = vtmKey[curFocus].transform.localPosition;
            goWaitKey.SetActive(bWaitKey);
        }

        // 這個frame剛按下的鍵; 沒有時 false
        bool getPressKey(KeyMan keyMan, out KeyCode keyCode, out Talribex.Input.JKEY jkey)
        {
            keyCode = KeyCode.None;
            jkey = Talribex.Input.JKEY.NULL;
            if (bKeyboard)
            {
                // Only KeyCodes below Mouse0 are tried, so mouse buttons and Unity's joystick
                // KeyCodes are never bound. The first pressed code in enum order wins.
                foreach (KeyCode kc in System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (kc != KeyCode.None && kc < KeyCode.Mouse0 && Input.GetKeyDown(kc))
                    {
                        keyCode = kc;
                        return true;
                    }
                }
                return false;
            }
            foreach (Talribex.Input.JKEY k in System.Enum.GetValues(typeof(Talribex.Input.JKEY)))
            {
                if (k != Talribex.Input.JKEY.NULL && keyMan.joystickMan.isDown(k))
                {
                    jkey = k;
                    return true;
                }
            }
            return false;
        }

        void workWaitKey(KeyMan keyMan)
        {
            KeyCode keyCode;
            Talribex.Input.JKEY jkey;
            bool bPress = getPressKey(keyMan, out keyCode, out jkey);
            if (bWaitRelease)
            {
                // Keeps waiting while any key is newly pressed or any command is still held.
                // Holding the confirm key that opened the wait therefore delays listening until it
                // is released.
                bWaitRelease = bPress || keyMan.isDownAnyCmd();
                return;
            }
            if (!bPress)
                return;
            short cmd = (short)curCmd;
            if (bKeyboard)
            {
                if (keyCode == KeyCode.Escape)
                {
                    GameUI.PlaySound(GameUI.SOUND.CANCEL);
                    bWaitKey = false;
                    update(keyMan);
                    return;
                }
                // A keyboard binding replaces the key and keeps the command's current joystick
                // button; the joystick branch keeps the current keyboard key instead.
                keyMan.setCmdKeyCode(cmd, keyCode, KeyCode.None, keyMan.getCmdJKey(cmd));
            }
            else
                keyMan.setCmdKeyCode(cmd, keyMan.getCmdKeyCode(cmd), KeyCode.None, jkey);
            GameUI.PlaySound(GameUI.SOUND.BIND_KEY);
            bWaitKey = false;
            update(keyMan);
        }

        public void work(KeyMan keyMan)
        {
            if (bEnd || keyMan == null)
                return;
            if (bWaitKey)
            {
                workWaitKey(keyMan);
                return;
            }
            if (keyMan.isPressCancel() || keyMan.isPressMenu())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hide();
                // Bindings are written to the config only when the window is left.
                Game.theOne.writeConfig();
                return;
            }
            if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                bWaitKey = true;
                bWaitRelease = true;
            }
            else if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Wraps upward; from row 0, (0 + 8 - 1) % 8 = 7 selects the last row.
                curFocus = (curFocus + vCmd.Length - 1) % vCmd.Length;
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curFocus = (curFocus + 1) % vCmd.Length;
            }
            else
                return;
            // Reached only after a confirm or a focus move, so idle frames skip the redraw.
            update(keyMan);
        }
    }
}
