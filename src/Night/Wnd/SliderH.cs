/*
 * Moves a handle object along a track in proportion to a rate. The constructor takes the handle's
 * starting local y as the top and the local y of the "Bottom" child as the far end. update clamps
 * the rate to 0..1 and places the handle linearly between the two.
 */
using UnityEngine;

namespace Night
{
    // 捲動條: 依捲動比例把把手移到軌道上的位置
    public class SliderH
    {
        GameObject goHandle;
        float topY;
        float bottomY;
        float rate;

        public SliderH(GameObject goSlider)
        {
            goHandle = SubUI.FindChild(goSlider, "Handle");
            GameObject goBottom = SubUI.FindChild(goSlider, "Bottom");
            if (goHandle != null)
                topY = goHandle.transform.localPosition.y;
            bottomY = goBottom != null ? goBottom.transform.localPosition.y : topY;
        }

        public void update(float _rate)
        {
            rate = Mathf.Clamp01(_rate);
            if (goHandle == null)
                return;
            Vector3 pos = goHandle.transform.localPosition;
            goHandle.transform.localPosition = new Vector3(pos.x, topY + (bottomY - topY) * rate, pos.z);
        }

        public void update(int cur, int max)
        {
            // If max is zero or less the rate is 0. For example, cur 3 of max 4 gives 0.75, and a
            // cur above max is clamped to 1.
            update(max <= 0 ? 0f : (float)cur / max);
        }
    }
}
