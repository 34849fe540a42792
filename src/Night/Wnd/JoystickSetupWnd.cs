/*
 * Key-binding window for joystick buttons that uses the JOYSTICK_SETUP_UI group when none is
 * given. `open` still overwrites `bKeyboard` from its argument.
 */
using UnityEngine;

namespace Night
{
    // 手把設定: 和按鍵設定一樣, 綁的是手把的鍵
    public class JoystickSetupWnd : KeyboardSetupWnd
    {
        public JoystickSetupWnd(GameObject goParent, GameObject goGroup)
            : base(goParent, goGroup != null ? goGroup : SubUI.FindChild(goParent, "JOYSTICK_SETUP_UI"))
        {
            bKeyboard = false;
        }
    }
}
