/*
 * Script command that sets, clears or flips the on flag of a named object record on the current
 * stage. It creates the record if it is missing, then moves straight on to the next command.
 */
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Script;

namespace Night {
public class CmdToggleSwtch : ScriptCmd {
	public CmdToggleSwtch() {
		addParamStr("unique string name");
		addParamStr("ON/OFF/TOGGLE");
	}

	public override Talribex.Geometry.Point getBoxSize() {
		return new Talribex.Geometry.Point(140f, 20f);
	}

	public override void preWork(ScriptEvent se, VarTable localVT) {
		string recordName = getParamStr(0);
		string state = getParamStr(1);
		ObjRecord objRecord = Game.theOne.curStage.objRecordMan.getRecord(recordName);
		if (objRecord == null) {
			objRecord = Game.theOne.curStage.objRecordMan.addRecord(recordName);
		}
		if (objRecord != null) {
			// Matching is exact, so any other state string leaves the flag unchanged.
			if (state == "ON") {
				objRecord.bOn = true;
			} else if (state == "OFF") {
				objRecord.bOn = false;
			} else if (state == "TOGGLE") {
				objRecord.bOn = !objRecord.bOn;
			}
		}
		// The command finishes inside preWork by starting nextCmd, which is why work does nothing.
		se.beginCmd(nextCmd, localVT);
	}

	public override void work(ScriptEvent se, VarTable localVT) {
	}

	public override string getInfo() {
		// Shows the record name and the requested state, for example "door1 = ON".
		return (string)vParam[0] + " = " + (string)vParam[1];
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
