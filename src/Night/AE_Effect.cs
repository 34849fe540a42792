/*
 * Places an effect at a point taken from the acting object: a linked bone of its animation object
 * when a bone name is set, otherwise the object's position. An offset is then added, mirrored in x
 * for left-facing objects unless the link mode ignores direction. Bone lookups are cached between
 * calls. Only the GameObject bone is cleared when an act starts, so the Spine bone and animation
 * record found earlier stay in use.
 */
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;

namespace Night {
public class AE_Effect : Talribex.ActSystem.AE_Effect {
	private GameObject goBone;

	private Spine.Bone spineBone;

	private AniObjRec aniObj;

	public void setDamageComTarget(DamageCom.TARGET _target) {
		damageComTarget = _target;
	}

	public override void updateActName(string oriName, string newName) {
	}

	public override void onStartAct(Talribex.ActSystem.ActInfo _info) {
		base.onStartAct(_info);
		goBone = null;
	}

	public override Point onGetBonePos(Talribex.ActSystem.ActInfo _info) {
		Point result = default(Point);
		// Lookup runs only when a bone name is set, both caches are empty and the object is a
		// StageActObj; otherwise the cached bone or the plain position is used.
		if (effectInfo.linkBoneName != "" && goBone == null && spineBone == null && _info.stageObj is StageActObj) {
			StageActObj stageActObj = (StageActObj)_info.stageObj;
			aniObj = stageActObj.aniObj;
			goBone = aniObj.getGO(effectInfo.linkBoneName);
			spineBone = aniObj.getBone(effectInfo.linkBoneName);
		}
		// A GameObject bone takes priority over a Spine bone found under the same name.
		if (goBone != null) {
			result.x = goBone.transform.position.x;
			result.y = goBone.transform.position.y;
		} else if (spineBone != null) {
			bool bFaceRight = _info.stageObj.bFaceRight;
			// bFlipSpineBone inverts facing only for the Spine position lookup; the offset
			// mirroring below still uses the object's real facing.
			if (bFlipSpineBone) {
				bFaceRight = !bFaceRight;
			}
			result = aniObj.getBonePosSpine(effectInfo.linkBoneName, _info.stageObj.pos, spineScale, bFaceRight);
		} else {
			result = _info.stageObj.pos;
		}
		// For example, an offset of (2, 1) on a left-facing object with a directional link shifts
		// by (-2, 1), while NO_DIR links always shift by (2, 1).
		if (effectInfo.link == EffectInfo.LINK.GLOBAL_NO_DIR || effectInfo.link == EffectInfo.LINK.LOCAL_NO_DIR) {
			result.shift(offset);
		} else if (_info.stageObj.bFaceRight) {
			result.shift(offset);
		} else {
			result.shift(0f - offset.x, offset.y);
		}
		return result;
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
