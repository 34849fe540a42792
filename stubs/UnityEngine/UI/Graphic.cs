// Stand-in for UnityEngine.UI's Graphic and Image: nothing in the game calls on them beyond the namespace; they keep a color and a sprite
namespace UnityEngine.UI
{
    /// <summary>
    /// Concrete here, while Unity's UI Graphic is abstract.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
