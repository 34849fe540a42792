/*
 * Static float helpers for angles and easing: direction vectors to radians or degrees, stepping a
 * value toward a target, and sine curves over a cur/max fraction. getRad returns angles in (-π/2,
 * 3π/2), because atan gives (-π/2, π/2) and π is added when dx is negative; getDegreeNoNegtive
 * wraps that into 0 to 360. Inside namespace Talribex this class hides System.Math, so System.Math
 * is written in full for PI.
 */
using System;
using UnityEngine;

namespace Talribex
{
    public class Math
    {
        //水平線夾角
        public static float PI_90  = (float)System.Math.PI * 0.5f;
        public static float PI_180 = (float)System.Math.PI * 1.0f;
        public static float PI_360 = (float)System.Math.PI * 2.0f;

        /// <summary>
        /// Initialized after PI_90 because static fields are set in textual order; moved above it,
        /// this would be sin(0) = 0 and rateSin90_180 would divide by zero.
        /// </summary>
        private static float SIN_PI_90 = Mathf.Sin(PI_90);

        public void buildMinMax(int p0x, int p0y, int p1x, int pi1, ref int minX, ref int maxX, ref int minY, ref int maxY)
        {
        }

        public static float getRad(Geometry.Point dd)
        {
            return getRad(dd.x, dd.y);
        }

        public static float getRad(Geometry.Point from, Geometry.Point to)
        {
            return getRad(to.x - from.x, to.y - from.y);
        }

        /// <summary>
        /// dx = 0 is handled first to avoid dividing by zero; the zero vector gives 0. Example: dx
        /// -1, dy 1 gives atan(-1) = -π/4, plus π = 3π/4 (135°); dx -1, dy -1 gives 5π/4 (225°).
        /// </summary>
        public static float getRad(float dx, float dy)
        {
            if (dx == 0)
            {
                if (dy > 0) return 1.570796f;
                else if (dy < 0) return -1.570796f;
                return 0;// x = 0, y =0 
            }

            float ret = Mathf.Atan(dy / dx);
            if (dx < 0)
                ret += 3.141592f;

            return ret;
        }

        public static float getDegree(Geometry.Point dir)
        {
            return getDegree(dir.x, dir.y);
        }
        public static float getDegree(float dx, float dy)
        {
            return radToDegree(getRad(dx, dy));
        }
        public static float getDegree(Geometry.Point from, Geometry.Point to)
        {
            return radToDegree(getRad(to.x-from.x, to.y-from.y));
        }
        /// <summary>
        /// Only results below 0 are shifted: dx 1, dy -1 gives -45, which becomes 315.
        /// </summary>
        public static float getDegreeNoNegtive(Geometry.Point from, Geometry.Point to)
        {
            float ret = radToDegree(getRad(to.x - from.x, to.y - from.y));
            if (ret < 0)
                ret += 360;
            return ret;
        }
        public static float getDegreeNoNegtive(Geometry.Point dir)
        {
            float ret = radToDegree(getRad(dir.x, dir.y));
            if (ret < 0)
                ret += 360;
            return ret;
        }

        public static float degreeToRad(float degree)
        {
            return degree * (float)System.Math.PI / 180;
        }
        
        /// <summary>
        /// The parameter holds radians despite its name.
        /// </summary>
        public static float radToDegree(float degree)
        {
            return degree / (float)System.Math.PI * 180;
        }
        //讓某數(cur)往某數(target) 直接增加或是減少(diff)
        //當超過時,會設定為target
        public static float stepNear(float target, float cur, float diff)
        {
            // Moves cur by diff toward target without overshooting: target 10, cur 8, diff 5 gives
            // 10; equal values are returned unchanged.
            if (cur > target)
            {
                cur -= diff;
                if (cur < target)
                    cur = target;
            }
            else if (cur < target)
            {
                cur += diff;
                if (cur > target)
                    cur = target;
            }

            return cur;
        }


        #region Sin Set
        /// <summary>
        /// Since sin(π−x) = sin x, this traces the same curve as zeroSin180: 0 at both ends and 1
        /// at cur = max/2.
        /// </summary>
        public static float zeroSin180R(float cur, float max)
        {
            return Mathf.Sin(Mathf.PI * (1 - cur / max));
        }


        /// <summary>
        /// Falls from 1 at cur 0 to 0 at cur = max; at cur = max/2 it gives sin(π/4) ≈ 0.707.
        /// </summary>
        public static float zeroSin90R(float cur, float max)
        {
            return Mathf.Sin(Mathf.PI * (1 - cur / max) / 2);
        }

        public static float zeroSin180(float cur, float max)
        {
            return Mathf.Sin(Mathf.PI * cur / max);
        }

        public static float zeroSin90(float cur, float max)
        {
            return Mathf.Sin(Mathf.PI * (cur / 2 / max));
        }

        public static float rateSin0_180(float cur, float max)
        {
            float rate = cur / max;
            return Mathf.Sin(PI_180 * rate);
        }

        /// <summary>
        /// Falls from 1 at rate 0 to 0 at rate 1; rate 0.5 gives sin(3π/4) ≈ 0.707. max 0 makes
        /// rate infinite or NaN.
        /// </summary>
        public static float rateSin90_180(float cur,float max)
        {
            float rate = cur / max;
            return Mathf.Sin(PI_90 + (PI_180-PI_90) * rate) / SIN_PI_90;
        }

        #endregion

    }
}
