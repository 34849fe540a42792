/*
 * Plays the sound group at a volume that fades with the hero's distance from the acting object, or
 * at full volume when range is disabled. Playback is skipped when the volume is zero.
 */
using Talribex.ActSystem;
using Talribex.IO;
using UnityEngine;

namespace Night {
public class AE_Sound : Talribex.ActSystem.AE_Sound {
	public override void updateActName(string oriName, string newName) {
	}

	public override void onPlaySound(Talribex.ActSystem.ActInfo _info) {
		float soundVolume = AE_SoundLine.calcSoundVolumeByHero(_info.stageObj.pos);
		if (bNoUseRange) {
			soundVolume = 1f;
		}
		if (soundVolume > 0f) {
			soundGroup.play(soundVolume);
		}
	}

	public override void write(BinWriter io) {
		base.write(io);
		byte ver = 2;
		io.write(ver);
	}

	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
		// Only version 1 data carries one extra byte, which is read and dropped; version 0 and
		// version 2 data have none.
		if (ver == 1) {
			io.readByte();
		}
	}

	public override void makeGUI(FN_ActionList fnActList) {
		base.makeGUI(fnActList);
	}
}
}
