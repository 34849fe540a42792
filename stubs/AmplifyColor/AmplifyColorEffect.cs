// Stand-in for Amplify Color's AmplifyColorEffect and AmplifyColor.Quality: the camera's colour grading settings
using UnityEngine;

namespace AmplifyColor
{
    public enum Quality
    {
        Mobile,
        Standard,
    }
}

/// <summary>
/// Renders no colour grading, unlike Amplify Color.
/// </summary>
public class AmplifyColorEffect : MonoBehaviour
{
    public AmplifyColor.Quality QualityLevel = AmplifyColor.Quality.Standard;
    public float BlendAmount;
    public Texture LutTexture;
}
