/*
 * One game command, read from a fixed key, two rebindable keys and an optional joystick key, or
 * else from other commands it is linked to. Plain commands are updated by work each frame. Linked
 * ones skip work and are updated by workLinkCmd from their targets' bDown, so the targets must run
 * work earlier in the same frame.
 */
using UnityEngine;

namespace Talribex.Input
{
	using Input = UnityEngine.Input;

	// 一個指令: 固定鍵 + 兩個可換的鍵 + 搖桿鍵, 或連結其它指令(任一按住即按住)
	public class CmdState : KeyState
	{
		KeyCode fixKey;
		KeyCode[] vKey = new KeyCode[2];
		JKEY linkJKey = JKEY.NULL;
		CmdState[] vLinkCmd;

		public CmdState(KeyCode ekc, KeyCode[] _vKey)
		{
			fixKey = ekc;
			if (_vKey != null)
			{
				// Copies at most two keys; extra entries are ignored and missing slots stay
				// KeyCode.None.
				for (int i = 0; i < _vKey.Length && i < vKey.Length; i++)
					vKey[i] = _vKey[i];
			}
		}

		public CmdState(KeyCode ekc, KeyCode key)
		{
			fixKey = ekc;
			vKey[0] = key;
		}

		public void setLinkJKey(JKEY key) { linkJKey = key; }
		public JKEY getJKEY() { return linkJKey; }
		public KeyCode getKeyCode() { return vKey[0]; }
		public KeyCode getKeyCode(int slot) { return vKey[slot]; }
		public void setKeyCode(int slot, KeyCode key) { vKey[slot] = key; }

		public void _linkCmd(CmdState[] _vLinkCmd) { vLinkCmd = _vLinkCmd; }

		bool isKeyboardDown()
		{
			if (fixKey != KeyCode.None && Input.GetKey(fixKey))
				return true;
			for (int i = 0; i < vKey.Length; i++)
			{
				if (vKey[i] != KeyCode.None && Input.GetKey(vKey[i]))
					return true;
			}
			return false;
		}

		public void work(bool bUseKeyboard, bool bUseJoystick, JoystickMan joystickMan)
		{
			if (vLinkCmd != null)
				return;
			bool b = false;
			if (bUseKeyboard)
				b = isKeyboardDown();
			// The joystick is checked only when no keyboard key is held.
			if (!b && bUseJoystick && linkJKey != JKEY.NULL)
				b = joystickMan.isDown(linkJKey);
			work(b);
		}

		public void workLinkCmd()
		{
			if (vLinkCmd == null)
				return;
			bool b = false;
			for (int i = 0; i < vLinkCmd.Length; i++)
			{
				if (vLinkCmd[i].bDown)
				{
					b = true;
					break;
				}
			}
			work(b);
		}
	}
}
