namespace Talribex.Tween
{
    public static class Easing
    {
        // t: 經過時間, b: 起始值, c: 變化量, d: 總時間
        public static float ExpoEaseIn(float t, float b, float c, float d)
        {
            if (t <= 0)
            {
                return b;
            }
            return c * System.MathF.Pow(2, 10 * (t / d - 1)) + b;
        }
    }
}
