/*
 * On trigger, starts a global slow-motion period with this event's time and start and end speeds.
 * This happens only when spell 403 exists and its cooldown has ended; otherwise the trigger does
 * nothing.
 */
using Talribex.ActSystem;
using Talribex.IO;

namespace Night {
public class AE_Slow : Talribex.ActSystem.AE_Slow {
	public override void updateActName(string oriName, string newName) {
	}

	public override void onTrigger(Talribex.ActSystem.ActInfo _info) {
		ItemSpell spell = ItemSpellMan.theOne.getSpell(403);
		if (spell != null && spell.cooldown.bEnd) {
			Game.theOne.beginSlowTime(time, initSpeed, finalSpeed);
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
