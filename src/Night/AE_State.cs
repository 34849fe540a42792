/*
 * Adds four flags to the base state event: no-hit-turn, dodge, no-stop and block. They are packed
 * into one BIT value and exposed as properties. They are saved after a version byte, and all but
 * no-hit-turn can be toggled in the editor.
 */
using Talribex.ActSystem;
using Talribex.IO;

namespace Night {
public class AE_State : Talribex.ActSystem.AE_State {
	public enum HURT_DIR {
		BOTH,
		BACK,
		FRONT,
		NONE
	}

	/// <summary>
	/// Each constant is a distinct single-bit mask, so the flags can be set independently in the
	/// same BIT value.
	/// </summary>
	private const int BIT_NO_HIT_TURN = 8;

	private const int BIT_DODGE = 16;

	private const int BIT_NO_STOP = 32;

	private const int BIT_BLOCK = 64;

	private BIT bit;

	public bool bNoHitTurn {
		get {
			return bit.check(BIT_NO_HIT_TURN);
		}
		set {
			bit.copy(BIT_NO_HIT_TURN, value);
		}
	}

	public bool bDodge {
		get {
			return bit.check(BIT_DODGE);
		}
		set {
			bit.copy(BIT_DODGE, value);
		}
	}

	public bool bNoStop {
		get {
			return bit.check(BIT_NO_STOP);
		}
		set {
			bit.copy(BIT_NO_STOP, value);
		}
	}

	public bool bBlock {
		get {
			return bit.check(BIT_BLOCK);
		}
		set {
			bit.copy(BIT_BLOCK, value);
		}
	}

	public override void updateActName(string oriName, string newName) {
	}

	public override void write(BinWriter io) {
		base.write(io);
		byte ver = 0;
		io.write(ver);
		// The whole BIT value is stored after version 0, so read must consume it in the same
		// position.
		bit.write(io);
	}

	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
		bit.read(io);
	}

	public override void makeGUI(FN_ActionList fnActList) {
		if (!ActEvent.bOnyEditSound) {
			base.makeGUI(fnActList);
			bDodge = Talribex.Editor.ED_GUI.Toggle("閃躲攻擊(無敵)", bDodge, 200);
			bNoStop = Talribex.Editor.ED_GUI.Toggle("動作不中斷(會受傷)", bNoStop, 200);
			bBlock = Talribex.Editor.ED_GUI.Toggle("劍格擋(減傷)", bBlock, 200);
		}
	}
}
}
