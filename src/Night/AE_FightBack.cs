/*
 * When triggered, stores itself as the acting object's current fight-back event; this assumes the
 * object is a StageActObj. Saving adds a version byte.
 */
using Talribex.ActSystem;
using Talribex.IO;

namespace Night {
public class AE_FightBack : Talribex.ActSystem.AE_FightBack {
	public override void updateActName(string oriName, string newName) {
	}

	public override void onTrigger(Talribex.ActSystem.ActInfo _info) {
		((StageActObj)_info.stageObj).aeFightBack = this;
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
}
}
