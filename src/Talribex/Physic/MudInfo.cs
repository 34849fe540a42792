/*
 * Pairs a BoxCollider2D with a Rect built from it once in the constructor; overlap tests use that
 * stored Rect, and check matches a collider with ==.
 */
using UnityEngine;
using Talribex.IO;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.Physic
{
    public struct MudInfo
    {
        public Rect rect;
        BoxCollider2D box2D;
        public MudInfo(BoxCollider2D _box2D)
        {
            box2D = _box2D;
            rect = new Rect(box2D);
        }
        public bool check(BoxCollider2D _box2D)
        {
            return this.box2D == _box2D;
        }
        public bool isOverlap(Rect objRect)
        {
            return rect.isOverlap(objRect);
        }
    }
}
