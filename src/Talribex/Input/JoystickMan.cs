/*
 * Polls the joystick buttons and the Horizontal and Vertical axes into one bool per JKEY each time
 * work runs; isDown and isAnyKeyDown only read that snapshot. checkType guesses the pad family
 * from the connected joystick names, and the family decides which button numbers the face keys
 * use.
 */
using UnityEngine;

namespace Talribex.Input
{
	using Input = UnityEngine.Input;

	// 搖桿: 按鈕用 JoystickButtonN, 方向用 Horizontal/Vertical 軸
	public class JoystickMan
	{
		public enum TYPE { XBOX, PS, SWITCH, COUNT };

		public static bool bDisableSteamInput;

		const float AXIS_DEAD = 0.5f;

		bool[] vDown = new bool[(int)JKEY.COUNT];

		public TYPE checkType()
		{
			string[] vName = Input.GetJoystickNames();
			if (vName != null)
			{
				for (int i = 0; i < vName.Length; i++)
				{
					// Uses a lower-cased substring match over every name. The first name that
					// matches a PS or Switch pattern decides the type; otherwise the result is
					// XBOX.
					string name = vName[i].ToLower();
					if (name.Contains("wireless controller") || name.Contains("playstation") || name.Contains("dualshock"))
						return TYPE.PS;
					if (name.Contains("pro controller") || name.Contains("switch"))
						return TYPE.SWITCH;
				}
			}
			return TYPE.XBOX;
		}

		static KeyCode buttonKey(JKEY key, TYPE type)
		{
			switch (key)
			{
				// On PS pads, A_CROSS, B_CIRCLE and X_SQUARE read buttons 1, 2 and 0, instead of
				// 0, 1 and 2 on other pads.
				case JKEY.A_CROSS: return type == TYPE.PS ? KeyCode.JoystickButton1 : KeyCode.JoystickButton0;
				case JKEY.B_CIRCLE: return type == TYPE.PS ? KeyCode.JoystickButton2 : KeyCode.JoystickButton1;
				case JKEY.X_SQUARE: return type == TYPE.PS ? KeyCode.JoystickButton0 : KeyCode.JoystickButton2;
				case JKEY.Y_TRIANBLE: return KeyCode.JoystickButton3;
				case JKEY.L_BUTTON: return KeyCode.JoystickButton4;
				case JKEY.R_BUTTON: return KeyCode.JoystickButton5;
				case JKEY.SELECT: return KeyCode.JoystickButton6;
				case JKEY.MENU_START: return KeyCode.JoystickButton7;
				case JKEY.L_TRIGGER: return KeyCode.JoystickButton8;
				case JKEY.R_TRIGGER: return KeyCode.JoystickButton9;
			}
			return KeyCode.None;
		}

		public void work(TYPE type)
		{
			for (int i = 0; i < vDown.Length; i++)
			{
				// Keys with no button, such as the direction keys, come out false here and are
				// then set from the axes below.
				KeyCode kc = buttonKey((JKEY)i, type);
				vDown[i] = kc != KeyCode.None && Input.GetKey(kc);
			}
			float h = Input.GetAxisRaw("Horizontal");
			float v = Input.GetAxisRaw("Vertical");
			// With AXIS_DEAD at 0.5, an axis value of -0.7 sets both LEFT_1 and DPAD_LEFT, while
			// -0.3 sets neither.
			vDown[(int)JKEY.LEFT_1] = vDown[(int)JKEY.DPAD_LEFT] = h < -AXIS_DEAD;
			vDown[(int)JKEY.RIGHT_1] = vDown[(int)JKEY.DPAD_RIGHT] = h > AXIS_DEAD;
			vDown[(int)JKEY.UP_1] = vDown[(int)JKEY.DPAD_UP] = v > AXIS_DEAD;
			vDown[(int)JKEY.DOWN_1] = vDown[(int)JKEY.DPAD_DOWN] = v < -AXIS_DEAD;
		}

		public bool isDown(JKEY key) { return vDown[(int)key]; }

		public bool isAnyKeyDown()
		{
			for (int i = 0; i < vDown.Length; i++)
				if (vDown[i])
					return true;
			return false;
		}

		public void clear()
		{
			for (int i = 0; i < vDown.Length; i++)
				vDown[i] = false;
		}
	}
}
