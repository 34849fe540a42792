/*
 * Turns a fractional rate into evenly spaced hits by building up the rate each call: a rate of
 * 0.25 hits on every fourth call, and the leftover above 1 carries over.
 */
namespace Night
{
    // 機率命中: 累積機率, 滿 1 才命中, 命中次數平均分布
    public class HitRate
    {
        float rate;
        float sum;

        public void setRate(float _rate)
        {
            rate = _rate;
        }

        public bool check()
        {
            sum += rate;
            if (sum >= 1)
            {
                sum -= 1;
                return true;
            }
            return false;
        }
    }
}
