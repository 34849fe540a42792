/*
 * Produces a sine-shaped offset over a fixed duration. Each work call advances a Clock and returns
 * maxValue·sin(rate·π·maxTurn) from the clock's rate, then 0 once the clock has ended, until
 * restart is called.
 */
using Talribex.Time;
using System;
using UnityEngine;


namespace Talribex
{
    public class WaveValue
    {
        /// <summary>
        /// sin(π/2) ≈ 1, used only as a divisor.
        /// </summary>
        private static float SIN_90_RESULT = Mathf.Sin((float)Math.PI_90);

        private float maxValue;
        private int maxTurn;

        /// <summary>
        /// The interval of 1 is replaced by the constructor's clock.set call.
        /// </summary>
        private Clock clock = new Clock(1);
        public bool bEnd { get { return clock.bEnd; } }
        public float timeRate { get { return clock.rate; } }

        public WaveValue(float _maxValue, float _maxTime, int _maxTurn)
        {
            maxValue = _maxValue;
            maxTurn = _maxTurn;
            clock.set(_maxTime);
        }

        public void setEnd()
        {
            clock.setEnd();
        }

        public void restart()
        {
            clock.restart();
        }


        // -maxValue  <=   Result   <= +maxValue 
        public float work(float timePass)
        {
            float ret = 0;

            clock.work(timePass);
            if (clock.bEnd == false)
            {
                float rate = clock.rate;
                // maxTurn counts half waves: with maxTurn 2, rate 0.25 gives sin(π/2) = +maxValue
                // and rate 0.75 gives sin(3π/2) = -maxValue.
                ret = maxValue * Mathf.Sin(rate * (float)Math.PI_180 * maxTurn) / SIN_90_RESULT;
            }
            else
            {
                // Keeps returning 0 on every call after the end until restart is called.
                ret = 0;
            }
            return ret;
        }

    }
}
