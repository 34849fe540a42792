/*
 * Holds a water area taken from this GameObject's BoxCollider2D; the top of the area is the
 * surface height.
 */
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    // 場景上的水面範圍 (BoxCollider2D), 頂端為水面
    public class WaterSurfaceCom : MonoBehaviour
    {
        Rect rect;

        public float surfaceY
        {
            get { return rect.top; }
        }

        public void _updateRect()
        {
            BoxCollider2D box2D = GetComponent<BoxCollider2D>();
            // rect keeps its old value until this runs with a BoxCollider2D present.
            if (box2D != null)
            {
                rect = new Rect(box2D);
            }
        }

        public bool testSurface(Rect objRect)
        {
            return rect.isOverlap(objRect);
        }
    }
}
