// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.Bloom: the camera's bloom settings
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Settings only: unlike the asset, no bloom is ever applied.
    /// </summary>
    public class Bloom : MonoBehaviour
    {
        public enum TweakMode
        {
            Basic,
            Complex,
        }

        public enum BloomQuality
        {
            Cheap,
            High,
        }

        public TweakMode tweakMode = TweakMode.Basic;
        public BloomQuality quality = BloomQuality.High;
        public float bloomIntensity = 0.5f;
        public float bloomThreshold = 0.5f;
        public int bloomBlurIterations = 2;
        public float sepBlurSpread = 2.5f;
    }
}
