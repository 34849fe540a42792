/*
 * Defines hurt directions and a callback interface for reporting overlaps between two objects.
 */
using Talribex.Overlap;

namespace Talribex.Overlap
{
	public enum HURT_DIR {
		BOTH,
		FRONT
	}

	public interface OverlapNotifyObj {
		void onOverlap(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj);
	}
}
