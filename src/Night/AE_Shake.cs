/*
 * Starts a camera shake on the current stage with a chosen strength and maximum time, both
 * editable and saved.
 */
using Talribex.ActSystem;
using Talribex.IO;
using SHAKE = Talribex.SideScroller.SHAKE;

namespace Night {
public class AE_Shake : Talribex.ActSystem.AE_Shake {
	/// <summary>
	/// The popup index is cast directly to SHAKE, so this order must follow the enum.
	/// </summary>
	public static string[] vShakeName = new string[6] { "NULL", "TINY", "SMALL", "MEDIUM", "LARGE", "HUGE" };

	public SHAKE shake;

	/// <summary>
	/// Upper time bound passed to beginShake; it stays zero for version 0 data.
	/// </summary>
	private float maxShakeTime;

	public override void updateActName(string oriName, string newName) {
	}

	public override void onShake() {
		Game.theOne.curStage.camera.beginShake(shake, maxShakeTime);
	}

	public override void write(BinWriter io) {
		base.write(io);
		byte ver = 1;
		io.write(ver);
		io.write((byte)shake);
		io.write(maxShakeTime);
	}

	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
		// The strength byte is present in every version; the time is read only from version 1 on.
		shake = (SHAKE)io.readByte();
		if (ver >= 1) {
			io.read(out maxShakeTime);
		}
	}

	public override void makeGUI(FN_ActionList fnActList) {
		if (!ActEvent.bOnyEditSound) {
			base.makeGUI(fnActList);
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("震動", 60f);
			shake = (SHAKE)Talribex.Editor.ED_GUI.Popup((int)shake, vShakeName, 100);
			maxShakeTime = Talribex.Editor.ED_GUI.FloatField(maxShakeTime, 80);
			Talribex.Editor.ED_GUI.EndHorizontal();
		}
	}
}
}
