/*
 * When a trail begins, starts the weapon trail of a Hero or Dephil for the given length; other
 * stage objects get no trail. Saving adds a version byte, and the base editor fields are hidden in
 * sound-only edit mode.
 */
using Talribex.ActSystem;
using Talribex.IO;

namespace Night {
public class AE_Trail : Talribex.ActSystem.AE_Trail {
	public override void updateActName(string oriName, string newName) {
	}

	public override void onBeginTrail(Talribex.ActSystem.ActInfo info, float timeLen) {
		if (info.stageObj is Hero) {
			((Hero)info.stageObj).weaponTrail.begin(timeLen);
		} else if (info.stageObj is Dephil) {
			((Dephil)info.stageObj).weaponTrail.begin(timeLen);
		}
	}

	public override void write(BinWriter io) {
		base.write(io);
		byte ver = 0;
		io.write(ver);
	}

	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
	}

	public override void makeGUI(FN_ActionList fnActList) {
		if (!ActEvent.bOnyEditSound) {
			base.makeGUI(fnActList);
		}
	}
}
}
