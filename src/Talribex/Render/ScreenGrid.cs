/*
 * Grid helpers for a 2D view. They snap rectangles and points to multiples of gridSize and draw
 * cross markers at grid intersections through DrawTool. They also convert a mouse world position
 * into a cell index relative to the camera's left-bottom corner, which _drawScreenRect turns back
 * into a rectangle.
 */
using Talribex.Geometry;
using UnityEngine;
namespace Talribex.Render
{
    public class ScreenGrid
    {
        /// <summary>
        /// Widens the rect outward to cell boundaries with (int) truncation: gridSize 10 with left
        /// 23, right 57, bottom 5 and top 48 gives 20, 60, 0 and 50. Right and top always gain a
        /// cell, so a right of exactly 60 becomes 70.
        /// </summary>
        public Talribex.Geometry.Rect makeGrid(Talribex.Geometry.Rect rect, float gridSize)
        {
            return new Talribex.Geometry.Rect
            {
                left = (int)(rect.left / gridSize) * gridSize,
                right = ((int)(rect.right / gridSize) + 1) * gridSize,
                top = ((int)(rect.top / gridSize) + 1) * gridSize,
                bottom = (int)(rect.bottom / gridSize) * gridSize
            };
        }

        /// <summary>
        /// Rounds non-negative input to the nearest multiple: with gridSize 10, 14 goes to 10 and
        /// 15 goes to 20.
        /// </summary>
        public Point makeGrid(Point pnt, float gridSize)
        {
            return new Point
            {
                x = (int)((pnt.x + gridSize / 2) / gridSize) * gridSize,
                y = (int)((pnt.y + gridSize / 2) / gridSize) * gridSize
            };
        }

        public void drawWorldGrid(float gridSize, Talribex.Geometry.Rect cameraRect,
            DrawTool drawTool)
        {
            Talribex.Geometry.Rect rect = cameraRect;
            rect = makeGrid(rect, gridSize);

            // gridSize must be positive, or the loops never end. The crosses sit on world
            // multiples, so they stay fixed while the camera moves.
            for (float j = rect.bottom; j < rect.top; j += gridSize)
            {
                for (float i = rect.left; i < rect.right; i += gridSize)
                {
                    drawTool.drawCross2D(i, j, (gridSize) * 0.1f, Color.gray);
                }
            }
        }

        /// <summary>
        /// Returns a cell index, not a world position: camera left 100, bottom 50, mouse (135, 72)
        /// and gridSize 10 give (3.5, 2.2), truncated to (3, 2).
        /// </summary>
        public Point getClickGridPos(Talribex.Geometry.Rect cameraRect, Point mouseWorldPos, float gridSize)
        {
            Point vPos = new Point(mouseWorldPos.x - cameraRect.left, 
                mouseWorldPos.y - cameraRect.bottom);
            vPos.x /= gridSize;
            vPos.y /= gridSize;
            vPos.x = (int)vPos.x;
            vPos.y = (int)vPos.y;
            return vPos;
        }

        /// <summary>
        /// Unlike drawWorldGrid, the rect is not snapped, so the crosses start at the camera's
        /// corner and move with it.
        /// </summary>
        public void drawScreenGrid(float gridSize, Talribex.Geometry.Rect cameraRect, DrawTool drawTool)
        {
            Talribex.Geometry.Rect rect = cameraRect;
            for (float j = rect.bottom; j < rect.top; j += gridSize)
            {
                for (float i = rect.left; i < rect.right; i += gridSize)
                {
                    drawTool.drawCross2D(i, j, (gridSize) * 0.1f, Color.gray);
                }
            }
        }
        /// <summary>
        /// The inverse of getClickGridPos: cell (3, 2) with size (2, 1) and gridSize 10 spans x 30
        /// to 50 and y 20 to 30 before being shifted by the camera's left and bottom.
        /// </summary>
        public void _drawScreenRect(float gridSize, Talribex.Geometry.Rect cameraRect, Point posLB, 
            Point size, DrawTool drawTool, Color color)
        {
            Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect();
            rect.left = posLB.x * gridSize;
            rect.bottom = posLB.y * gridSize;
            rect.right = rect.left + size.x * gridSize;
            rect.top = rect.bottom + size.y * gridSize;
            rect.shift(cameraRect.left, cameraRect.bottom);

            drawTool.drawRect2D(rect, color);
        }
    }
}
