/*
 * A light that grows and shrinks over time. beginGrow moves to GROW and fetches a light mask if
 * none is held. preWork runs each frame, scaling size and alpha linearly with elapsed time, then
 * moving GROW to KEEP and CLOSE to NONE, where the mask is returned to its manager. setPos keeps
 * the mask at the stored position. The mask is only positioned here; curSize and curAlpha are left
 * for callers to read.
 */
using Talribex.Geometry;
using Talribex.Light;

namespace Night
{
    // 會長大又收起的光: beginGrow 後在 growTime 內由 minSize 長到 maxSize, beginClose 後在 closeTime 內收回並放掉光罩
    public class GrowLight
    {
        public enum STATE { NONE, GROW, KEEP, CLOSE }

        const string LIGHT_PATH = "Light/ObjLight_BladeFlash";

        float maxSize;
        float maxAlpha;
        float minSize;
        float growTime;
        float closeTime;

        public STATE state = STATE.NONE;
        public float curSize;
        public float curAlpha;
        float curTime;
        Point pos = new Point();
        LightMask lightMask = null;

        public GrowLight(float _maxSize, float _maxAlpha, float _minSize, float _growTime, float _closeTime)
        {
            maxSize = _maxSize;
            maxAlpha = _maxAlpha;
            minSize = _minSize;
            growTime = _growTime;
            closeTime = _closeTime;
            // Starts at the minimum size; alpha starts at 0.
            curSize = minSize;
        }

        public void beginGrow()
        {
            state = STATE.GROW;
            curTime = 0f;
            // A mask is fetched only when none is held, so calling beginGrow again restarts the
            // growth without taking a second mask. With no LightMaskMan, the size and alpha still
            // animate.
            if (lightMask == null && LightMaskMan.theOne != null)
            {
                lightMask = LightMaskMan.theOne.queryLightMask(LIGHT_PATH);
                lightMask.setPos(pos);
            }
        }

        public void beginClose()
        {
            // Closing an idle light is ignored; closing from GROW or KEEP runs the shrink from
            // maxSize.
            if (state == STATE.NONE)
                return;
            state = STATE.CLOSE;
            curTime = 0f;
        }

        public void setPos(Point _pos)
        {
            pos = _pos;
            if (lightMask != null)
                lightMask.setPos(pos);
        }

        public void preWork(float timePass)
        {
            // Time also builds up in KEEP and NONE, but it is only read in GROW and CLOSE, and
            // both reset it on entry.
            curTime += timePass;
            if (state == STATE.GROW)
            {
                // A growTime of 0 finishes in one step. Example: growTime 0.5, size 1 to 3, max
                // alpha 0.8; at 0.25 seconds r = 0.5, so the size is 2 and the alpha 0.4.
                float r = growTime > 0f ? curTime / growTime : 1f;
                if (r >= 1f)
                {
                    r = 1f;
                    state = STATE.KEEP;
                }
                curSize = minSize + (maxSize - minSize) * r;
                curAlpha = maxAlpha * r;
            }
            else if (state == STATE.CLOSE)
            {
                // The shrink always starts from maxSize, even if growth had not finished: with
                // closeTime 1 and size 1 to 3, the size is 2.5 at 0.25 seconds.
                float r = closeTime > 0f ? curTime / closeTime : 1f;
                if (r >= 1f)
                {
                    r = 1f;
                    state = STATE.NONE;
                    if (lightMask != null)
                    {
                        // The mask goes back to its manager once fully closed, and the next
                        // beginGrow fetches a new one.
                        LightMaskMan.theOne.releaseLightMask(lightMask);
                        lightMask = null;
                    }
                }
                curSize = maxSize + (minSize - maxSize) * r;
                curAlpha = maxAlpha * (1f - r);
            }
        }
    }
}
