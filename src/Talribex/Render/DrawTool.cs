/*
 * Immediate-mode debug drawing with Unity's GL API. init builds one alpha-blended colour material.
 * Every primitive opens its own GL.Begin/GL.End block, binds that material and emits vertices at
 * DRAW_LINE_Z, or at a caller-given z for the Z variants. Crosses, boxes and rectangles are built
 * from repeated line calls, so each edge is a separate Begin/End block.
 */
using System;
using Talribex.Geometry;
using UnityEngine;

namespace Talribex.Render
{
    public class DrawTool
    {
        private Material lineMaterial;
        /// <summary>
        /// The depth used by every primitive without a z argument; init replaces this default.
        /// </summary>
        float DRAW_LINE_Z = -90.5f;
        const int MAX_CIRCLE_POINT = 16;

        /// <summary>
        /// Must run before any draw call, because lineMaterial is created only here and every
        /// primitive calls SetPass on it.
        /// </summary>
        public void init(float drawZ)
        {
            DRAW_LINE_Z = drawZ;

            // Hidden/Internal-Colored is Unity's built-in shader that takes its colour from
            // GL.Color per vertex.
            Shader shader = Shader.Find("Hidden/Internal-Colored");

            lineMaterial = new Material(shader);
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;

            // Sets standard alpha blending, no face culling and no depth writes, so lines show
            // from either side and write nothing to the depth buffer.
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            lineMaterial.SetInt("_ZWrite", 0);
        }

        /// <summary>
        /// A point is drawn as a horizontal segment 0.1 units long that starts at the given
        /// position.
        /// </summary>
        public void drawPoint2D(float x1, float y1, Color clr)
        {
            GL.Begin(GL.LINES);
            lineMaterial.SetPass(0);
            GL.Color(clr);
            GL.Vertex(new Vector3(x1, y1, DRAW_LINE_Z));
            GL.Vertex(new Vector3(x1 + 0.1f, y1, DRAW_LINE_Z));
            GL.End();    
        }
        public void drawCircle(Point pnt, float dist, Color clr)
        {
            drawCircle(pnt.x, pnt.y, dist, clr);
        }

        /// <summary>
        /// Approximates the circle with 16 chords, using a period of 2π/16 ≈ 0.393 rad. The loop
        /// runs up to i == 16, so the 17th vertex lands back at angle 2π and closes the strip.
        /// </summary>
        public void drawCircle(float x1, float y1, float dist, Color clr)
        {
            GL.Begin(GL.LINE_STRIP);
            lineMaterial.SetPass(0);
            GL.Color(clr);

            float angle = 0;
            float period = (float)(System.Math.PI * 2 / MAX_CIRCLE_POINT);
            for (int i = 0; i <= MAX_CIRCLE_POINT; i++) 
            {
                GL.Vertex(
                    new Vector3(x1 + dist * Mathf.Cos(angle), y1 + dist * Mathf.Sin(angle), DRAW_LINE_Z));
                angle += period;
            }

            GL.End();
        }

        public void drawLine2D(Talribex.Geometry.Line line, Color clr)
        {
            drawLine2D(line.p1.x, line.p1.y, line.p2.x, line.p2.y, clr);
        }

        public void drawLine2D(Point p1, Point p2, Color clr)
        {
            drawLine2D(p1.x, p1.y, p2.x, p2.y, clr);
        }

        public void drawLine2D(float x1, float y1, float x2, float y2, Color clr)
        {
            GL.Begin(GL.LINES);
            lineMaterial.SetPass(0);
            GL.Color(clr);
            GL.Vertex(new Vector3(x1, y1, DRAW_LINE_Z));
            GL.Vertex(new Vector3(x2, y2, DRAW_LINE_Z));
            GL.End();
        }

        /// <summary>
        /// Works like drawLine2D, but uses the caller's z instead of DRAW_LINE_Z.
        /// </summary>
        public void drawLine2DZ(float x1, float y1, float x2, float y2, float z, Color clr)
        {
            GL.Begin(GL.LINES);
            lineMaterial.SetPass(0);
            GL.Color(clr);
            GL.Vertex(new Vector3(x1, y1, z));
            GL.Vertex(new Vector3(x2, y2, z));
            GL.End();
        }

        /// <summary>
        /// size is the half-length of each arm, so the cross spans 2 × size in both directions.
        /// </summary>
        public void drawCross2D(float x0, float y0, float size, Color clr)
        {
            drawLine2D(x0 - size, y0, x0 + size, y0, clr);
            drawLine2D(x0, y0 + size, x0, y0 - size, clr);
        }

        /// <summary>
        /// Draws a square centred on (x0, y0) with side length size: size 4 at the origin spans -2
        /// to 2 on both axes.
        /// </summary>
        public void drawBox2D(float x0, float y0, float size, Color clr)
        {
            drawLine2D(x0 - size / 2, y0 + size / 2, x0 + size / 2, y0 + size / 2, clr);
            drawLine2D(x0 - size / 2, y0 + size / 2, x0 - size / 2, y0 - size / 2, clr);
            drawLine2D(x0 + size / 2, y0 + size / 2, x0 + size / 2, y0 - size / 2, clr);
            drawLine2D(x0 - size / 2, y0 - size / 2, x0 + size / 2, y0 - size / 2, clr);
        }

        /// <summary>
        /// Draws the rect's edges as four separate lines, giving the same outline as
        /// drawBox2D(Rect).
        /// </summary>
        public void drawRect2D(Talribex.Geometry.Rect rect, Color clr)
        {
            drawLine2D(rect.left, rect.bottom, rect.left, rect.top, clr);
            drawLine2D(rect.left, rect.bottom, rect.right, rect.bottom, clr);
            drawLine2D(rect.right, rect.top, rect.left, rect.top, clr);
            drawLine2D(rect.right, rect.top, rect.right, rect.bottom, clr);
        }

        public void drawBox2DZ(Talribex.Geometry.Rect rect, float z, Color clr)
        {
            drawBox2DZ(rect.left, rect.top, rect.right, rect.bottom, z, clr);
        }
        
        public void drawBox2D(Talribex.Geometry.Rect rect, Color clr)
        {
            drawBox2D(rect.left, rect.top, rect.right, rect.bottom, clr);
        }

        /// <summary>
        /// top and bottom are used only as y coordinates, so the outline is the same whichever of
        /// them is larger.
        /// </summary>
        public void drawBox2D(float left, float top, float right, float bottom, Color clr)
        {
            drawLine2D(left, top, left, bottom, clr);
            drawLine2D(left, top, right, top, clr);
            drawLine2D(right, bottom, right, top, clr);
            drawLine2D(right, bottom, left, bottom, clr);
        }

        public void drawBox2DZ(float left, float top, float right, float bottom, float z, Color clr)
        {
            drawLine2DZ(left, top, left, bottom, z, clr);
            drawLine2DZ(left, top, right, top, z, clr);
            drawLine2DZ(right, bottom, right, top, z, clr);
            drawLine2DZ(right, bottom, left, bottom, z, clr);
        }
    }
}
