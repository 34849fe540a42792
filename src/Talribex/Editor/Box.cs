/*
 * Rectangular hit area whose pos is the horizontal centre and the top edge, the same placement
 * ED_GUI.Box uses when drawing.
 */
using Talribex.Geometry;
using UnityEngine;
namespace Talribex.Editor
{
    public class Box
    {
        public Point pos;
        public Point size;

        /// <summary>
        /// Edges are inclusive: pos (100, 50) with size (40, 20) accepts x from 80 to 120 and y
        /// from 50 to 70.
        /// </summary>
        public bool isClick(Point mousePos)
        {
            float halfW = size.x / 2;

            if (mousePos.x < pos.x - halfW) return false;
            if (mousePos.x > pos.x + halfW) return false;
            if (mousePos.y < pos.y) return false;
            if (mousePos.y > pos.y + size.y) return false;

            return true;
        }
    }
}
