/*
 * Each time it works, it makes itself the action system's current hurt gate if it is always active
 * or if the current and animation times fall within its range. It then returns the base class's
 * work result unchanged.
 */
using Talribex.ActSystem;
using Talribex.IO;

namespace Night {
public class AE_HurtGate : Talribex.ActSystem.AE_HurtGate {
	public override void updateActName(string oriName, string newName) {
	}

	public override bool work(Talribex.ActSystem.ActInfo _info) {
		if (isAlways()) {
			((ActionSys)_info.sys).curHurtGate = this;
		} else if (isRange() && checkRange(_info.sys.curTime, _info.sys.curAniTime)) {
			((ActionSys)_info.sys).curHurtGate = this;
		}
		return base.work(_info);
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
