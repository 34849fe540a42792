// Stand-in for UnityEngine.QualitySettings, Resolution and Cursor
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Cursor
    {
        /// <summary>
        /// Stored only; Unity's setter hides the system cursor.
        /// </summary>
        public static bool visible = true;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }
}
