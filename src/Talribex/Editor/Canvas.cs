/*
 * Draws editor boxes and lines through ED_GUI: each point is shifted by viewOffset and, under the
 * bottom-left axis, its y is flipped against viewHeight. listHorz and listVert place strings in a
 * grid of boxes and draw them through the same box method, so both layouts get that transform.
 * setAxisLeftBottom sets viewHeight along with the axis.
 */
using Talribex.Geometry;
using UnityEngine;

namespace Talribex.Editor
{
    public class Canvas
    {
        enum AXIS
        {
            LEFT_TOP, LEFT_BOTTOM
        }

        /// <summary>
        /// Starts top-left, so y is not flipped until setAxisLeftBottom is called.
        /// </summary>
        AXIS axis = AXIS.LEFT_TOP;
        public Point viewOffset;
        public float viewHeight;

        public void setAxisLeftTop()
        {
            axis = AXIS.LEFT_TOP;
        }
        public void setAxisLeftBottom(float height)
        {
            axis = AXIS.LEFT_BOTTOM;
            viewHeight = height;
        }

        /// <summary>
        /// Fills rows of W_COUNT cells: with W_COUNT 3, i=4 lands in column 1, row 1 (x=W_SIZE,
        /// y=H_SIZE), then moves by offset and half a cell right. The focused index is drawn white
        /// and the rest grey.
        /// </summary>
        public void listHorz(Point offset, int W_COUNT, int W_SIZE, int H_SIZE, string[] vStr, int focus)
        {
            for (int i = 0; i < vStr.Length; i++)
            {
                Point pos = new Point();
                pos.x = (i % W_COUNT) * W_SIZE;
                pos.y = (i / W_COUNT) * H_SIZE; 
                pos.shift(offset);
                pos.shift(W_SIZE / 2, 0);
                if (focus == i)
                {
                    box(pos, W_SIZE, H_SIZE, vStr[i], Color.white);
                }
                else
                {
                    box(pos, W_SIZE, H_SIZE, vStr[i], Color.grey);
                }
            }
        }

        /// <summary>
        /// Fills columns of W_COUNT cells instead: with W_COUNT 3, i=4 gives x=W_SIZE, y=H_SIZE.
        /// The focused index is drawn green and the rest white.
        /// </summary>
        public void listVert(Point offset, int W_COUNT, int W_SIZE, int H_SIZE, string[] vStr, int focus)
        {
            for (int i = 0; i < vStr.Length; i++)
            {
                Point pos = new Point();
                pos.x = (i / W_COUNT) * W_SIZE;
                pos.y = (i % W_COUNT) * H_SIZE;
                pos.shift(offset);
                pos.shift(W_SIZE / 2, 0);
                if (focus == i)
                {
                    box(pos, W_SIZE, H_SIZE, vStr[i], Color.green);
                }
                else
                {
                    box(pos, W_SIZE, H_SIZE, vStr[i], Color.white);
                }
            }
        }

        public void box(Box bb, string text, Color color)
        {
            box(bb.pos, bb.size.x, bb.size.y, text, color);
        }

        public void box(Point pos, float w, float h, Color color)
        {
            box(pos, w, h, "", color);
        }

        public void box(Point pos, float w, float h, string text, Color color)
        {
            pos.shift(viewOffset);            
            if (axis == AXIS.LEFT_BOTTOM)
            {
                // The offset is added before the flip, so with viewHeight 600 a shifted y of 100
                // becomes 500.
                pos.y = viewHeight - pos.y;
            }
            ED_GUI.Box(pos, w, h, text, color);
        }

        public void line(Point from, Point to, Color color)
        {
            from.shift(viewOffset);
            to.shift(viewOffset);
            if (axis == AXIS.LEFT_BOTTOM)
            {
                // Both ends are flipped alike, as in box.
                from.y = viewHeight - from.y;
                to.y = viewHeight - to.y;
            }
            ED_GUI.Line(from, to, color);
        }
    }
}
