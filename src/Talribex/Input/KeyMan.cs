/*
 * Polls Unity input through work and keeps the results for later queries. work first updates the
 * joystick manager, then a fixed table of keyboard and mouse keys, then every registered command
 * state. It then records the mouse in screen, main-camera world and UI coordinates, and finally
 * decides whether keyboard or joystick was used last. Commands are registered in index order and
 * afterwards addressed by that short index. Linked commands are refreshed only through
 * workLinkCmdKey, which work does not call. Subclasses supply the menu, confirm and cancel tests.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex;
using Talribex.Input;
using Talribex.Geometry;

namespace Talribex.Input
{
    using Input = UnityEngine.Input;

    public abstract class KeyMan
    {
        public enum DIR_KEY { NULL, UP, DOWN } ;
        public enum INPUT_TYPE { KEYBOARD, PC_JOYSTICK, XBOX, PS, SWITCH, COUNT };
        public INPUT_TYPE curInputType = INPUT_TYPE.KEYBOARD;
        protected JoystickMan.TYPE curJoystickType;

        /// <summary>
        /// Without a Steam input instance, this returns the type detected in the constructor.
        /// Otherwise PS3 and PS4 pads map to PS, the Switch Pro pad maps to SWITCH, and any other
        /// reported type maps to XBOX.
        /// </summary>
        public JoystickMan.TYPE getCurJoystickType()
        {
            if (SteamInputManager.Instance == null)
                return this.curJoystickType;

            var vType = SteamInputManager.Instance.getInputType();
            if (vType == Steamworks.ESteamInputType.k_ESteamInputType_PS4Controller
                || vType == Steamworks.ESteamInputType.k_ESteamInputType_PS3Controller
                )
                return JoystickMan.TYPE.PS;

            if (vType == Steamworks.ESteamInputType.k_ESteamInputType_SwitchProController)
                return JoystickMan.TYPE.SWITCH;

            return JoystickMan.TYPE.XBOX;
        }

        /// <summary>
        /// Indexed by command number. That index is the position in the list, set by the order of
        /// registerCmd calls.
        /// </summary>
        protected List<CmdState> vCmdState = new List<CmdState>();
        /// <summary>
        /// One state per KEY value, refreshed by workKey on each work call.
        /// </summary>
        private KeyState[] vKeyboardState = new KeyState[(int)KEY.END];
        public JoystickMan joystickMan = new JoystickMan();

        protected bool bUseKeyboard = true;
        protected bool bUseJoystick = true;

        /// <summary>
        /// Fills the static KeyState.vKSName with the names of the KS values by index, so every
        /// construction rewrites this shared table. The joystick type detected here is the one work
        /// later passes to joystickMan.
        /// </summary>
        public KeyMan()
        {
            for (int i = 0; i < vKeyboardState.Length; i++)
                    vKeyboardState[i] = new KeyState();
            for (int i = 0; i < KeyState.vKSName.Length; i++)
                KeyState.vKSName[i] = ((KS)i).ToString();
            curJoystickType = joystickMan.checkType();
        }

        /// <summary>
        /// cmd must already be registered, or the list indexer throws ArgumentOutOfRangeException.
        /// The same holds for every method here that takes a command index.
        /// </summary>
        public void linkCmdJKey(short cmd, JKEY key)
        {
            vCmdState[cmd].setLinkJKey(key);
        }
       
        /// <summary>
        /// Appends a command bound to ekc and the keys in vKey. cmd must equal the current count,
        /// but a mismatch is only logged and the state is still appended, so it lands at index
        /// Count rather than cmd. For example, registering 0, 1 and then 3 puts command 3 at index
        /// 2.
        /// </summary>
        public CmdState registerCmd( short cmd, KeyCode ekc, KeyCode[] vKey)
        {
            CmdState cs = new CmdState(ekc, vKey);
            if (cmd != vCmdState.Count)
                Debug.Log("KeyMan registerCmd fail A: " + cmd);
            vCmdState.Add(cs);
            return cs;
        }

        public KeyCode getCmdKeyCode(short cmd)
        {
            return vCmdState[cmd].getKeyCode();
        }

        public JKEY getCmdJKey( short cmd)
        {
            return vCmdState[cmd].getJKEY();
        }

        /// <summary>
        /// Overwrites key slots 0 and 1 and the linked joystick key of one command.
        /// </summary>
        public void setCmdKeyCode(short cmd, KeyCode keyCode0, KeyCode keyCode1, JKEY jkey)
        {
            vCmdState[cmd].setKeyCode(0, keyCode0);
            vCmdState[cmd].setKeyCode(1, keyCode1);
            vCmdState[cmd].setLinkJKey(jkey);
        }

        public CmdState registerCmd(short cmd, KeyCode ekc, KeyCode key)
        {
            CmdState cs = new CmdState(ekc, key);
            if (cmd != vCmdState.Count)
                Debug.Log("KeyMan registerCmd fail B: " + cmd);
            vCmdState.Add(cs);
            return cs;
        }
        

        /// <summary>
        /// Registers a command with KeyCode.None and no key list. The same index rule applies as
        /// for the other overloads.
        /// </summary>
        public CmdState registerCmd(short cmd)
        {
            CmdState cs = new CmdState(KeyCode.None, null);

            if (cmd != vCmdState.Count)
                Debug.Log("KeyMan registerCmd fail C: " + cmd);

            vCmdState.Add(cs);
            return cs;
        }
        /// <summary>
        /// Gives command cmd the states of the commands listed in vCmd, resolved by index at call
        /// time, so those must already be registered. The link takes effect when workLinkCmdKey
        /// runs.
        /// </summary>
        public void _linkCmd( short cmd, short[] vCmd)
        {
            var vKeyState = new CmdState[vCmd.Length];
            for(int i = 0; i < vKeyState.Length; i++){
                vKeyState[i] = vCmdState[vCmd[i]];
            }

            vCmdState[cmd]._linkCmd( vKeyState);
        }
        
        /// <summary>
        /// Reads only the raw Escape key, not any registered command.
        /// </summary>
        public bool isDownMenu()
        {
            if (isDown(KEY.ESCAPE))
                return true;
            return false;
        }

        public abstract bool isPressMenu();
        public abstract bool isPressConfirm();
        public abstract bool isPressCancel();

        /// <summary>
        /// All three mouse positions are refreshed only by work.
        /// </summary>
        public Point mouseScreenPos { get { return mMouseScreenPos; } }
        Point mMouseScreenPos;
        public Point mouseWorldPos { get { return mMouseWorldPos; } }
        Point mMouseWorldPos;
        public Point mouseUIPos { get { return mMouseUIPos; } }
        Point mMouseUIPos;

        /// <summary>
        /// Raw key queries against the fixed KEY table; the KS value picks which state of the key
        /// is tested.
        /// </summary>
        public bool isPress(KEY key) { return vKeyboardState[(int)key].check(KS.PRESS); }
        public bool isDown(KEY key) { return vKeyboardState[(int)key].check(KS.DOWN); }
        public bool isUp(KEY key) { return vKeyboardState[(int)key].check(KS.UP); }
        public bool isRelease(KEY key) { return vKeyboardState[(int)key].check(KS.RELEASE); }

        /// <summary>
        /// Stored as the BIT_WASD flag in bit.
        /// </summary>
        public bool bWASD { get { return bit.check(BIT_WASD); } set { bit.copy(BIT_WASD, value); } }

        public bool check(short key, KS ks)
        {
            return vCmdState[key].check(ks);
        }

        /// <summary>
        /// The same queries as isPress and the rest, but for registered commands by index.
        /// </summary>
        public bool isCmdPress(short key) { return vCmdState[key].check(KS.PRESS); }
        public int getTriggerTime(short key) { return vCmdState[key].getTriggerTime(); }
        public bool isCmdDown(short key) { return vCmdState[key].check(KS.DOWN); }
        public bool isCmdUp(short key) { return vCmdState[key].check(KS.UP); }
        public bool isCmdRelease(short key) { return vCmdState[key].check(KS.RELEASE); }

        protected void setCmdWaitUp(short key) { vCmdState[key].setWaitUp(); }

        public bool isDownAnyJoystick() { return joystickMan.isAnyKeyDown(); }

        /// <summary>
        /// True if any command reports down; an empty registry gives false.
        /// </summary>
        public bool isDownAnyCmd()
        {
            for (int i = 0; i < vCmdState.Count; i++)
                if (vCmdState[i].bDown)
                    return true;
            return false;
        }
        
        public bool isPressAny()
        {
            for (int i = 0; i < vCmdState.Count; i++)
                if (vCmdState[i].bPress)
                    return true;
            return false;
        }

        /// <summary>
        /// Clears keyboard and joystick states. Command states are left as they are.
        /// </summary>
        public void resetKeyState()
        {
            for (int i = 0; i < vKeyboardState.Length; i++)
                vKeyboardState[i].clear(false);

            joystickMan.clear();
        }

        public void setKeyState()
        {
            
        }

        /// <summary>
        /// Maps each KEY slot to the Unity key it follows. Slot names don't always match the key
        /// read: NUMLOCK follows Insert, KEY_PAD_0 and KEY_PAD_1 follow PageUp and PageDown, and
        /// SELECT follows joystick 1 button 7. SHIFT and CONTROL count as held if either side is.
        /// </summary>
        void workKey()
        {
            vKeyboardState[(int)KEY.MOUSE_LEFT].work(Input.GetKey(KeyCode.Mouse0));
            vKeyboardState[(int)KEY.MOUSE_RIGHT].work( Input.GetKey(KeyCode.Mouse1));
            vKeyboardState[(int)KEY.MOUSE_MIDDLE].work(Input.GetKey(KeyCode.Mouse2));
            vKeyboardState[(int)KEY.ENTER].work(Input.GetKey(KeyCode.Return));
            vKeyboardState[(int)KEY.SHIFT].work(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
            vKeyboardState[(int)KEY.CONTROL].work(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
            vKeyboardState[(int)KEY.NUMLOCK].work(Input.GetKey(KeyCode.Insert));
            vKeyboardState[(int)KEY.DEL].work(Input.GetKey(KeyCode.Delete));
            vKeyboardState[(int)KEY.BS].work(Input.GetKey(KeyCode.Backspace));
            vKeyboardState[(int)KEY.LEFT].work(Input.GetKey(KeyCode.LeftArrow));
            vKeyboardState[(int)KEY.RIGHT].work(Input.GetKey(KeyCode.RightArrow));
            vKeyboardState[(int)KEY.UP].work(Input.GetKey(KeyCode.UpArrow));
            vKeyboardState[(int)KEY.DOWN].work(Input.GetKey(KeyCode.DownArrow));
            vKeyboardState[(int)KEY.F1].work(Input.GetKey(KeyCode.F1));
            vKeyboardState[(int)KEY.F2].work(Input.GetKey(KeyCode.F2));
            vKeyboardState[(int)KEY.F3].work(Input.GetKey(KeyCode.F3));
            vKeyboardState[(int)KEY.F4].work(Input.GetKey(KeyCode.F4));
            vKeyboardState[(int)KEY.F5].work(Input.GetKey(KeyCode.F5));
            vKeyboardState[(int)KEY.F6].work(Input.GetKey(KeyCode.F6));
            vKeyboardState[(int)KEY.F7].work(Input.GetKey(KeyCode.F7));
            vKeyboardState[(int)KEY.F8].work(Input.GetKey(KeyCode.F8));
            vKeyboardState[(int)KEY.F9].work(Input.GetKey(KeyCode.F9));
            vKeyboardState[(int)KEY.SPACE].work(Input.GetKey(KeyCode.Space));
            vKeyboardState[(int)KEY.SELECT].work(Input.GetKey(KeyCode.Joystick1Button7));
            vKeyboardState[(int)KEY.ESCAPE].work(Input.GetKey(KeyCode.Escape));
            vKeyboardState[(int)KEY.NUM1].work(Input.GetKey(KeyCode.Alpha1));
            vKeyboardState[(int)KEY.NUM2].work(Input.GetKey(KeyCode.Alpha2));
            vKeyboardState[(int)KEY.NUM3].work(Input.GetKey(KeyCode.Alpha3));
            vKeyboardState[(int)KEY.NUM4].work(Input.GetKey(KeyCode.Alpha4));
            vKeyboardState[(int)KEY.KEY_PAD_0].work(Input.GetKey(KeyCode.PageUp));
            vKeyboardState[(int)KEY.KEY_PAD_1].work(Input.GetKey(KeyCode.PageDown));
        }

        void workCmdKey()
        {
            // Each command is told which devices are enabled and gets the joystick manager that
            // was updated earlier in the same work call.
            for (int i = 0; i < vCmdState.Count; i++)
            {
                vCmdState[i].work(bUseKeyboard, bUseJoystick, joystickMan);
            }
        }

        public void workLinkCmdKey()
        {
            for (int i = 0; i < vCmdState.Count; i++)
            {
                vCmdState[i].workLinkCmd();
            }
        }

        public bool isCurInputKeyboard() { return curInputType == INPUT_TYPE.KEYBOARD; }
        
        /// <summary>
        /// Parallel to vKeyboardIconName. Both hold 71 entries, and the name at an index labels the
        /// key at the same index, so any edit must keep the two arrays in step.
        /// </summary>
        protected static KeyCode[] vValidKeyboardKey = {
            KeyCode.Plus,KeyCode.Comma,KeyCode.Alpha0,KeyCode.Alpha1,KeyCode.Alpha2,
	        KeyCode.Alpha3,KeyCode.Alpha4,KeyCode.Alpha5,KeyCode.Alpha6,KeyCode.Alpha7,KeyCode.Alpha8,
	        KeyCode.Alpha9,KeyCode.LeftBracket,KeyCode.RightBracket,KeyCode.A,KeyCode.B,
            KeyCode.C,KeyCode.D,KeyCode.E,KeyCode.F,KeyCode.G,KeyCode.H,KeyCode.I,KeyCode.J,KeyCode.K,KeyCode.L,KeyCode.M,KeyCode.N,
	        KeyCode.O,KeyCode.P,KeyCode.Q,KeyCode.R,KeyCode.S,KeyCode.T,KeyCode.U,KeyCode.V,KeyCode.W,KeyCode.X,KeyCode.Y,KeyCode.Z,
	        KeyCode.LeftAlt, KeyCode.RightAlt,KeyCode.Backspace, KeyCode.CapsLock,KeyCode.LeftControl,KeyCode.RightControl, KeyCode.Delete,KeyCode.Period,
	        KeyCode.UpArrow,KeyCode.DownArrow,KeyCode.LeftArrow,KeyCode.RightArrow, KeyCode.End,KeyCode.Return, KeyCode.Home, KeyCode.Insert,
            KeyCode.Mouse0,KeyCode.Mouse1,KeyCode.Mouse2,KeyCode.PageDown,KeyCode.PageUp,KeyCode.QuestionMark,
	        KeyCode.BackQuote, KeyCode.Quote,KeyCode.Semicolon,KeyCode.LeftShift, KeyCode.RightShift,KeyCode.Slash,
	        KeyCode.Space,KeyCode.Tab, KeyCode.Escape
            };

        protected static string[] vKeyboardIconName = {
            "+",",","0","1","2",
	        "3","4","5","6","7","8",
	        "9","[","]","A","B",
            "C","D","E","F","G","H","I","J","K","L","M","N",
	        "O","P","Q","R","S","T","U","V","W","X","Y","Z",
	        "Alt","Alt","Bs","Cap","Ctrl","Ctrl","De","Dot",
	        "Up","Down","Left","Right","En","Enter",
                "Ho","In",
            "LeftMouse","RightMouse","MidMouse", "PageDown", "PageUp", "question mark", 
	        "~","Quotes","semicolon","Shift","Shift","Slash",
	        "Space","Tab","Esc"
        };
        /// <summary>
        /// Mouse buttons appear in vValidKeyboardKey but must not count as keyboard use in
        /// checkCurInputType.
        /// </summary>
        static KeyCode[] vSkipMouseKey = new KeyCode[] { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2 };


        /// <summary>
        /// Any held keyboard key sets KEYBOARD; after that, any joystick key sets PC_JOYSTICK, so
        /// when both happen on the same frame the joystick wins. With no input the previous type
        /// stays. This method only ever sets KEYBOARD or PC_JOYSTICK.
        /// </summary>
        public void checkCurInputType()
        {
            for (int i = 0; i < KeyMan.vValidKeyboardKey.Length; i++)
            {
                bool bSkip = false;
                KeyCode key = KeyMan.vValidKeyboardKey[i];
                for (int j = 0; j < vSkipMouseKey.Length; j++)
                {
                    if (key == vSkipMouseKey[j])
                    {
                        bSkip = true;
                        break;
                    }
                }
                if (bSkip)
                    continue;

                    if (Input.GetKey(key))
                {
                    curInputType = INPUT_TYPE.KEYBOARD;
                    break;
                }
            }
            
            if (curInputType != INPUT_TYPE.PC_JOYSTICK && joystickMan.isAnyKeyDown())
                curInputType = INPUT_TYPE.PC_JOYSTICK;
        }

        /// <summary>
        /// Turning off only the joystick clears the joystick state. Turning off the keyboard, or
        /// both devices, clears nothing here.
        /// </summary>
        public virtual void useKeyboardJoystick(bool _bKeyboard, bool _bJoystick)
        {
            this.bUseKeyboard = _bKeyboard;
            this.bUseJoystick = _bJoystick;

            if (!bUseKeyboard
            || !bUseJoystick)
            {
                if (bUseKeyboard)
                    joystickMan.clear();
            }           
        }

        /// <summary>
        /// Meant to run once per frame. The joystick is updated before the commands so command
        /// states see this frame's pad input, and the input type is checked last so it reflects
        /// this frame.
        /// </summary>
        public virtual  void work( bool bFaceRight)
        {
            joystickMan.work( curJoystickType);        
            workKey();
            workCmdKey();


            mMouseScreenPos = new Point( Input.mousePosition.x, Input.mousePosition.y);

            // Needs a camera tagged MainCamera, since Camera.main is null otherwise.
            Vector3 vPos = Camera.main.ScreenToWorldPoint( Input.mousePosition);        
            mMouseWorldPos.x = vPos.x;
            mMouseWorldPos.y = vPos.y;

            // The UI position uses WndMan's own conversion, separate from the main camera.
            vPos = Talribex.GUI.WndMan.ScreenToWorldPoint(Input.mousePosition);
            mMouseUIPos.x = vPos.x;
            mMouseUIPos.y = vPos.y;


            checkCurInputType();
        }

        private BIT bit;
        const int BIT_WASD = 0x1;

    }
}
