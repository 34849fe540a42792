/*
 * Detects short input combos by keeping a timestamped buffer of command presses and matching its
 * newest entries against fixed sequences. work runs once per frame: it advances an unscaled clock,
 * empties the buffer once its newest press is older than the allowed gap, then appends each
 * watched command pressed that frame. check reads that buffer and, for the requested SUB, tests
 * its sequences either at the very end of the buffer or just before a required final command.
 * reset returns the newest horizontal press still in the buffer and empties it.
 */
using UnityEngine;
using System.Collections.Generic;

using Night;
using CMD = Night.KeyMan.CMD;

public class ComboKey {
	/// <summary>
	/// Pairs a recorded command with the accuTime reading of the frame it was pressed in; presses
	/// from the same frame share one time.
	/// </summary>
	class CmdTime { public CMD cmd; public float time; public CmdTime(CMD c, float t) { cmd = c; time = t; } }

	/// <summary>
	/// Combo kinds that check understands; NULL and COUNT fall through every branch, so check
	/// returns false for them.
	/// </summary>
	public enum SUB {
		NULL,
		BACK_FRONT, // 左右鍵在技能的開頭(左)與結尾(右)
		UP_DOWN, // ▲▼或是▲左右▼
		DOWN_UP, // ▼▲或是▼左右▲
		DOWN_LEFT_OR_RIGHT, // ▼左右
		FRONT_FRONT, // 前前(無方向鍵)
		FAST_HIT, // X X X
		DOWN_FRONT, // ▼前
		DOWN_BACK, // ▼後
		JUMP_JUMP, // JUMP X2
		
		COUNT
	};

	/// <summary>
	/// One label per SUB value in declaration order, so vKeyStr[(int)sub] works for NULL through
	/// JUMP_JUMP; its ten entries match COUNT.
	/// </summary>
	public static string[] vKeyStr = new string[]{
		"無",
		"後->前",
		"上->下",
		"下->上",
		"下->左,右(無方向)",
		"前->前(無方向)",
		"連打",
		"下->前(根據主角方向)",
		"下->後(根據主角方向)",
		"跳,跳",
	};

	/// <summary>
	/// Seconds of unscaled time summed by work; every timestamp in vCmd is a reading of this clock,
	/// so gaps are plain differences.
	/// </summary>
	float accuTime = 0;
	const float TIME_GAP_KEYBOARD = 0.25f;
	const float TIME_GAP_JOYSTICK = 0.45f;
	 /// <summary>
	 /// Largest allowed gap between presses, chosen on every read from the current input device:
	 /// 0.25 s for keyboard, 0.45 s otherwise. Night.Game.theOne must be set whenever work or check
	 /// runs.
	 /// </summary>
	 float TIME_GAP { get {
		var keyMan = Night.Game.theOne.keyMan;
		if (keyMan.isCurInputKeyboard()) return TIME_GAP_KEYBOARD;
		return TIME_GAP_JOYSTICK;
	} }
	/// <summary>
	/// 0.175 s, used only by the plain FAST_HIT check, so each of three attacks must follow the
	/// previous within 175 ms.
	/// </summary>
	const float FAST_HIT_TIME_GAP = 175f/1000;
	/// <summary>
	/// Only these nine commands are recorded; presses in one frame are appended in this order,
	/// which decides the sequence a same-frame pair forms.
	/// </summary>
	static CMD[] vCheckCmd = new CMD[]{
		CMD.MOVE_LEFT,
		CMD.MOVE_RIGHT,
		CMD.UP,
		CMD.DOWN,
		CMD.ATTACK,
		CMD.JUMP,
		CMD.SPECIAL_ATTACK,
		CMD.ROLL,
		CMD.PARRY
	 	};  // 須check的cmd
	List<CmdTime> vCmd = new List<CmdTime>(); // 真正儲存cmd(加上時間戳記)

	/// <summary>
	/// Sequences are listed oldest to newest. The plain check form uses only the two-press
	/// left/right swaps; the rest, with a leading attack, a middle up or down, or a repeated side,
	/// are tried only when a final command is given.
	/// </summary>
	static CMD[] vPattern1_BACK_FRONT = new CMD[]{CMD.MOVE_LEFT, CMD.MOVE_RIGHT};
	static CMD[] vPattern2_BACK_FRONT = new CMD[]{CMD.MOVE_RIGHT, CMD.MOVE_LEFT};
	static CMD[] vPattern3_BACK_FRONT = new CMD[]{CMD.ATTACK, CMD.MOVE_LEFT, CMD.MOVE_RIGHT};
	static CMD[] vPattern4_BACK_FRONT = new CMD[]{CMD.ATTACK, CMD.MOVE_RIGHT, CMD.MOVE_LEFT};
	static CMD[] vPattern5_BACK_FRONT = new CMD[]{CMD.MOVE_RIGHT, CMD.MOVE_LEFT, CMD.MOVE_RIGHT};
	static CMD[] vPattern6_BACK_FRONT = new CMD[]{CMD.MOVE_LEFT, CMD.MOVE_RIGHT, CMD.MOVE_LEFT};
	static CMD[] vPattern7_BACK_FRONT = new CMD[]{CMD.MOVE_LEFT, CMD.UP, CMD.MOVE_RIGHT};
	static CMD[] vPattern8_BACK_FRONT = new CMD[]{CMD.MOVE_RIGHT, CMD.UP, CMD.MOVE_LEFT};
	static CMD[] vPattern9_BACK_FRONT = new CMD[]{CMD.MOVE_LEFT, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern10_BACK_FRONT = new CMD[]{CMD.MOVE_RIGHT, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern11_BACK_FRONT = new CMD[]{CMD.SPECIAL_ATTACK, CMD.MOVE_LEFT, CMD.MOVE_RIGHT};
	static CMD[] vPattern12_BACK_FRONT = new CMD[]{CMD.SPECIAL_ATTACK, CMD.MOVE_RIGHT, CMD.MOVE_LEFT};

	static CMD[] vPattern1_UP_DOWN = new CMD[]{CMD.UP, CMD.DOWN};
	static CMD[] vPattern2_UP_DOWN = new CMD[]{CMD.ATTACK, CMD.UP, CMD.DOWN};
	static CMD[] vPattern3_UP_DOWN = new CMD[]{CMD.SPECIAL_ATTACK, CMD.UP, CMD.DOWN};
	static CMD[] vPattern4_UP_DOWN = new CMD[]{CMD.UP, CMD.MOVE_LEFT, CMD.DOWN};
	static CMD[] vPattern5_UP_DOWN = new CMD[]{CMD.UP, CMD.MOVE_RIGHT, CMD.DOWN};

	static CMD[] vPattern1_DOWN_UP = new CMD[]{CMD.DOWN, CMD.UP};
	static CMD[] vPattern2_DOWN_UP = new CMD[]{CMD.ATTACK, CMD.DOWN, CMD.UP};
	static CMD[] vPattern3_DOWN_UP = new CMD[]{CMD.SPECIAL_ATTACK, CMD.DOWN, CMD.UP};
	static CMD[] vPattern4_DOWN_UP = new CMD[]{CMD.DOWN, CMD.MOVE_LEFT, CMD.UP};
	static CMD[] vPattern5_DOWN_UP = new CMD[]{CMD.DOWN, CMD.MOVE_RIGHT, CMD.UP};

	/// <summary>
	/// Matching is by exact command, so DOWN_LEFT_OR_RIGHT accepts either side regardless of
	/// facing, unlike DOWN_FRONT and DOWN_BACK, whose identical arrays are picked by facing inside
	/// check.
	/// </summary>
	static CMD[] vPattern1_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern2_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern3_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.ATTACK, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern4_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.ATTACK, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern5_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.MOVE_RIGHT, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern6_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.MOVE_LEFT, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern7_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.MOVE_LEFT, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern8_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.MOVE_RIGHT, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern9_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.ATTACK, CMD.MOVE_RIGHT, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern10_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.ATTACK, CMD.MOVE_LEFT, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern11_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.SPECIAL_ATTACK, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern12_DOWN_LEFT_OR_RIGHT = new CMD[]{CMD.SPECIAL_ATTACK, CMD.DOWN, CMD.MOVE_RIGHT};

	// DOWN_FRONT : 根據左右
	static CMD[] vPattern1_DOWN_FRONT = new CMD[]{CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern2_DOWN_FRONT = new CMD[]{CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern3_DOWN_FRONT = new CMD[]{CMD.ATTACK, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern4_DOWN_FRONT = new CMD[]{CMD.ATTACK, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern5_DOWN_FRONT = new CMD[]{CMD.MOVE_RIGHT, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern6_DOWN_FRONT = new CMD[]{CMD.MOVE_LEFT, CMD.DOWN, CMD.MOVE_RIGHT};
	static CMD[] vPattern7_DOWN_FRONT = new CMD[]{CMD.SPECIAL_ATTACK, CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern8_DOWN_FRONT = new CMD[]{CMD.SPECIAL_ATTACK, CMD.DOWN, CMD.MOVE_RIGHT};

	// DOWN_BACK : 根據左右
	static CMD[] vPattern1_DOWN_BACK = new CMD[]{CMD.DOWN, CMD.MOVE_LEFT};
	static CMD[] vPattern2_DOWN_BACK = new CMD[]{CMD.DOWN, CMD.MOVE_RIGHT};

	static CMD[] vPattern1_FRONT_FRONT = new CMD[]{CMD.MOVE_RIGHT, CMD.MOVE_RIGHT};
	static CMD[] vPattern2_FRONT_FRONT = new CMD[]{CMD.MOVE_LEFT, CMD.MOVE_LEFT};

	static CMD[] vPattern1_FAST_HIT = new CMD[]{CMD.ATTACK, CMD.ATTACK, CMD.ATTACK};

	static CMD[] vPattern1_JUMP_JUMP = new CMD[]{CMD.JUMP, CMD.JUMP};

	/// <summary>
	/// True when the newest press is left or right, is no older than TIME_GAP now, and follows a
	/// DOWN by strictly less than TIME_GAP; e.g. DOWN at 1.00 then MOVE_RIGHT at 1.10, checked at
	/// 1.20 with a 0.25 s gap, passes.
	/// </summary>
	bool _checkDownFront() // 方向鍵的前有按下，會對角
	{
		if (vCmd.Count >= 2) {
			if ((accuTime - vCmd[vCmd.Count-1].time) > TIME_GAP) return false;
			if (vCmd[vCmd.Count-1].cmd == CMD.MOVE_LEFT || vCmd[vCmd.Count-1].cmd == CMD.MOVE_RIGHT) {
				if (vCmd[vCmd.Count-2].cmd == CMD.DOWN && (vCmd[vCmd.Count-1].time - vCmd[vCmd.Count-2].time) < TIME_GAP) {
					return true;
				}
			}
		}
		return false;
	}

	bool checkCmdPatternExt(CMD[] vCmdPattern, CMD extCmd, float extTimeGap)
	{
		// Pattern plus the final command must fit, which also keeps index-i non-negative in the
		// loops below.
		if (vCmd.Count < (vCmdPattern.Length+1)) return false; // 加1是多要避開原來的鍵
		int index = vCmd.Count - 1 - 1;
		int patternIndex = vCmdPattern.Length - 1;
		for (int i=0; i<vCmdPattern.Length; ++i) {
			if (vCmd[index-i].cmd != vCmdPattern[patternIndex-i]) return false;
		}
		if (vCmd[vCmd.Count - 1].cmd != extCmd) return false; // extCmd 是多到的那一個
		// Only gaps inside the pattern are tested; the gap to extCmd is bounded only by work
		// emptying the buffer once its newest press is older than TIME_GAP.
		for (int i=0; i<vCmdPattern.Length-1; ++i) { // 1. -1 : 最後一個鍵屬於最後按鍵是構不到的
			if ((vCmd[index-i].time - vCmd[index-i-1].time) > extTimeGap) return false;
		}
		return true;
	}

	bool checkCmdPattern(CMD[] vCmdPattern, float extTimeGap)
	{
		if (vCmd.Count < vCmdPattern.Length) return false;
		int index = vCmd.Count - 1;
		int patternIndex = vCmdPattern.Length - 1;
		for (int i=0; i<vCmdPattern.Length; ++i) {
			if (vCmd[index-i].cmd != vCmdPattern[patternIndex-i]) return false;
		}
		for (int i=0; i<vCmdPattern.Length-1; ++i) { // 1. -1 : 最後一個鍵屬於最後按鍵是構不到的
			if ((vCmd[index-i].time - vCmd[index-i-1].time) > extTimeGap) return false;
		}
		return true;
	}

	/// <summary>
	/// Walks from newest to oldest and returns the first MOVE_LEFT or MOVE_RIGHT found, or CMD.NULL
	/// if there is none, then empties the buffer, so any partial combo is lost.
	/// </summary>
	public Night.KeyMan.CMD reset() { // 清除時回傳最後一個透過左右cmd
		Night.KeyMan.CMD c = Night.KeyMan.CMD.NULL;
		for (int i=vCmd.Count-1; i>=0; --i) {
			if (vCmd[i].cmd == Night.KeyMan.CMD.MOVE_RIGHT) {
				c = vCmd[i].cmd; break; }
			if (vCmd[i].cmd == Night.KeyMan.CMD.MOVE_LEFT) {
				c = vCmd[i].cmd; break; }
		}
		vCmd.Clear();
		return c;
	}

	/// <summary>
	/// Returns true as soon as one sequence listed for sub matches. With finalCmd NULL the sequence
	/// must end the buffer; otherwise it must sit just before a newest press equal to finalCmd.
	/// bCurFaceRight turns DOWN_FRONT and DOWN_BACK into a concrete side.
	/// </summary>
	public bool check(SUB sub, CMD finalCmd, bool bCurFaceRight) // 希望由那一個鍵產生的
	{
		if (finalCmd == CMD.NULL) {
			if (sub == SUB.BACK_FRONT) {
				if (checkCmdPattern(vPattern1_BACK_FRONT, TIME_GAP)) return true;
				if (checkCmdPattern(vPattern2_BACK_FRONT, TIME_GAP)) return true;
			} else if (sub == SUB.UP_DOWN) {
				if (checkCmdPattern(vPattern1_UP_DOWN, TIME_GAP)) return true;
			} else if (sub == SUB.DOWN_UP) {
				if (checkCmdPattern(vPattern1_DOWN_UP, TIME_GAP)) return true;
			} else if (sub == SUB.DOWN_LEFT_OR_RIGHT) {
				if (checkCmdPattern(vPattern1_DOWN_LEFT_OR_RIGHT, TIME_GAP)) return true;
				if (checkCmdPattern(vPattern2_DOWN_LEFT_OR_RIGHT, TIME_GAP)) return true;
			} else if (sub == SUB.DOWN_FRONT) {
				// Facing right, front is MOVE_RIGHT (pattern 2); facing left, it is MOVE_LEFT
				// (pattern 1).
				if (bCurFaceRight) {
					if (checkCmdPattern(vPattern2_DOWN_FRONT, TIME_GAP)) return true;
				} else {
					if (checkCmdPattern(vPattern1_DOWN_FRONT, TIME_GAP)) return true;
				}
			} else if (sub == SUB.DOWN_BACK) {
				// Back is the side opposite the facing: MOVE_LEFT when facing right.
				if (bCurFaceRight) {
					if (checkCmdPattern(vPattern1_DOWN_BACK, TIME_GAP)) return true;
				} else {
					if (checkCmdPattern(vPattern2_DOWN_BACK, TIME_GAP)) return true;
				}
			} else if (sub == SUB.FRONT_FRONT) {
				if (checkCmdPattern(vPattern1_FRONT_FRONT, TIME_GAP)) return true;
				if (checkCmdPattern(vPattern2_FRONT_FRONT, TIME_GAP)) return true;
			} else if (sub == SUB.FAST_HIT) {
				if (checkCmdPattern(vPattern1_FAST_HIT, FAST_HIT_TIME_GAP)) return true;
			} else if (sub == SUB.JUMP_JUMP) {
				if (checkCmdPattern(vPattern1_JUMP_JUMP, TIME_GAP)) return true;
			}
		} else {
			if (sub == SUB.BACK_FRONT) {
				if (checkCmdPatternExt(vPattern1_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern2_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern3_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern4_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern5_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern6_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern7_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern8_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern9_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern10_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern11_BACK_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern12_BACK_FRONT, finalCmd, TIME_GAP)) return true;
			} else if (sub == SUB.UP_DOWN) {
				if (checkCmdPatternExt(vPattern1_UP_DOWN, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern2_UP_DOWN, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern3_UP_DOWN, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern4_UP_DOWN, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern5_UP_DOWN, finalCmd, TIME_GAP)) return true;
			} else if (sub == SUB.DOWN_UP) {
				if (checkCmdPatternExt(vPattern1_DOWN_UP, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern2_DOWN_UP, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern3_DOWN_UP, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern4_DOWN_UP, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern5_DOWN_UP, finalCmd, TIME_GAP)) return true;
			} else if (sub == SUB.DOWN_LEFT_OR_RIGHT) {
				if (checkCmdPatternExt(vPattern1_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern2_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern3_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern4_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern5_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern6_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern7_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern8_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern9_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern10_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern11_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern12_DOWN_LEFT_OR_RIGHT, finalCmd, TIME_GAP)) return true;
			} else if (sub == SUB.DOWN_FRONT) {
				// Even-numbered DOWN_FRONT sequences end on MOVE_RIGHT and odd ones on MOVE_LEFT,
				// so each facing tests four sequences.
				if (bCurFaceRight) {
					if (checkCmdPatternExt(vPattern2_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
					if (checkCmdPatternExt(vPattern4_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
					if (checkCmdPatternExt(vPattern6_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
					if (checkCmdPatternExt(vPattern8_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
				} else {
					if (checkCmdPatternExt(vPattern1_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
					if (checkCmdPatternExt(vPattern3_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
					if (checkCmdPatternExt(vPattern5_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
					if (checkCmdPatternExt(vPattern7_DOWN_FRONT, finalCmd, TIME_GAP)) return true;
				}
			} else if (sub == SUB.DOWN_BACK) {
				if (bCurFaceRight) {
					if (checkCmdPatternExt(vPattern1_DOWN_BACK, finalCmd, TIME_GAP)) return true;
				} else {
					if (checkCmdPatternExt(vPattern2_DOWN_BACK, finalCmd, TIME_GAP)) return true;
				}
			} else if (sub == SUB.FRONT_FRONT) {
				if (checkCmdPatternExt(vPattern1_FRONT_FRONT, finalCmd, TIME_GAP)) return true;
				if (checkCmdPatternExt(vPattern2_FRONT_FRONT, finalCmd, TIME_GAP)) return true;
			} else if (sub == SUB.FAST_HIT) {
				if (checkCmdPatternExt(vPattern1_FAST_HIT, finalCmd, TIME_GAP)) return true;
			} else if (sub == SUB.JUMP_JUMP) {
				if (checkCmdPattern(vPattern1_JUMP_JUMP, TIME_GAP)) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Call once per frame before check, which sees only presses recorded here; a null keyMan skips
	/// the frame entirely, clock included.
	/// </summary>
	public void work(Night.KeyMan keyMan) {
		if (keyMan == null) return;

		// Unscaled time keeps combo timing unaffected by Time.timeScale.
		accuTime += Time.unscaledDeltaTime;

		// Clearing runs before this frame's presses are recorded, so a press after a pause longer
		// than TIME_GAP starts a fresh buffer; while each press comes within TIME_GAP of the
		// previous one, the buffer keeps growing.
		if (vCmd.Count >= 1) {
			int index = vCmd.Count - 1;
			if ((accuTime - vCmd[index].time) > TIME_GAP) { // 表示最後一個都超時
				vCmd.Clear();
			}
		}

		for (int i=0; i<vCheckCmd.Length; ++i) {
			CMD cmd = vCheckCmd[i];
			// Each watched command for which isPress is true gets the same timestamp, so a
			// same-frame pair has gap 0 and passes every gap test.
			if (keyMan.isPress(cmd)) {
				vCmd.Add(new CmdTime(cmd, accuTime));
			}
		}
	}
};
