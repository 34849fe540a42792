/*
 * When triggered on a StageObj, starts its shadow animation with this event's timing, distance and
 * start and end colours. The shadow component is enabled first if it is missing. Saving adds only
 * a version byte.
 */
using Talribex.ActSystem;
using Talribex.IO;
using UnityEngine;

namespace Night {
public class AE_ShadowCell : Talribex.ActSystem.AE_ShadowCell {
	public override void updateActName(string oriName, string newName) {
	}

	public override void onTrigger(Talribex.ActSystem.ActInfo _info) {
		if (_info.stageObj is StageObj) {
			StageObj stageObj = (StageObj)_info.stageObj;
			if (stageObj.shadowAni == null) {
				stageObj.enableShadowAni();
			}
			stageObj.shadowAni.start(shadowTime, shadowGapTime, shadowDist, cellTime, initColor, endColor);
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
}
}
