/*
 * When its timer runs out, starts the named action on the owning StageActObj and returns whether
 * the start succeeded; other objects return false. The action name is saved after a version byte
 * and picked through the action list. Renamed actions are not followed.
 */
using Talribex.ActSystem;
using Talribex.IO;

namespace Night {
public class AE_TimeAct : Talribex.ActSystem.AE_Time {
	protected string timeActName = "";

	public override void updateActName(string oriName, string newName) {
	}

	public override bool onTimeUp(Talribex.ActSystem.ActInfo _info) {
		if (_info.stageObj is StageActObj) {
			return ((StageActObj)_info.stageObj).actSys.startAct(timeActName) != null;
		}
		return false;
	}

	public override void write(BinWriter io) {
		base.write(io);
		byte ver = 0;
		io.write(ver);
		io.write(timeActName);
	}

	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
		io.read(out timeActName);
	}

	public override void makeGUI(FN_ActionList fnActList) {
		if (!ActEvent.bOnyEditSound) {
			base.makeGUI(fnActList);
			timeActName = fnActList(timeActName);
		}
	}
}
}
