/*
 * Computes a volume from the hero's distance to a sound and uses it when the acting object touches
 * ground. The touch sound is chosen by the ground type under the object and its configured volume
 * is scaled by that distance factor.
 */
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;

namespace Night {
public class AE_SoundLine : Talribex.ActSystem.AE_SoundLine {
	public static float decayDistMin = 25f;

	public static float decayDistMax = 35f;

	/// <summary>
	/// Full volume inside minDist, silence beyond maxDist, linear in between: with 25 and 35, a
	/// distance of 30 gives 1 - 5/10 = 0.5. minDist must be below maxDist for the division.
	/// </summary>
	public static float calcSoundVolumeByPos(Point listenPos, Point soundPos, float minDist, float maxDist) {
		float distance = soundPos.getDistance(listenPos);
		if (distance > maxDist) {
			return 0f;
		}
		if (distance < minDist) {
			return 1f;
		}
		return 1f - (distance - minDist) / (maxDist - minDist);
	}

	public static float calcSoundVolumeByHero(Point soundPos, float minDist, float maxDist) {
		Hero hero = (Hero)Game.theOne.curStage.getMainObj();
		return calcSoundVolumeByPos(hero.pos, soundPos, minDist, maxDist);
	}

	/// <summary>
	/// Uses the shared 25 to 35 falloff range, which is also used by AE_Sound.
	/// </summary>
	public static float calcSoundVolumeByHero(Point soundPos) {
		return calcSoundVolumeByHero(soundPos, decayDistMin, decayDistMax);
	}

	public override void updateActName(string oriName, string newName) {
	}

	public override void onTouch(Talribex.ActSystem.ActInfo _info) {
		// Nothing plays without a high floor; the ground ID is sampled at the object's x position.
		Talribex.Physic.Floor highFloor = _info.stageObj.hitGroundInfo.highFloor;
		if (highFloor != null) {
			SoundLine.GROUND gid = highFloor.getGroundID(_info.stageObj.pos.x);
			float soundVolume = calcSoundVolumeByHero(_info.stageObj.pos);
			if (soundVolume > 0f) {
				SoundLine.PLAY(foot, gid, touch, volume * soundVolume);
			}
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
		// Only version 1 data carries an extra byte, which is read and dropped.
		if (ver == 1) {
			io.readByte();
		}
	}

	public override void makeGUI(FN_ActionList fnActList) {
		base.makeGUI(fnActList);
	}
}
}
