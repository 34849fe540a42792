/*
 * Draws a rectangular window frame as a group GameObject holding five RectMesh pieces: a
 * background that fills the whole area and four thin edge strips. init builds the group and every
 * piece, so it must run before any other call. setSize recomputes the same rectangles, while
 * setPos and setZ move the group and keep its other coordinates. Local coordinates start at the
 * top-left corner with y going down, so a height h reaches y = -h. The style field decides which
 * edges showFrame may display.
 */
using UnityEngine;

using Talribex;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.GUI
{
    public class FrameMesh
    {
        public enum STYLE { FRAME, UNDER_LINE, NULL} ;
        /// <summary>
        /// Thickness of an edge strip in local units, the same for all four edges whatever the
        /// frame size.
        /// </summary>
        const float DEF_FRAME_SIZE = 0.02f;
        const float Z_OFFSET = 0.1f;

        GameObject goGroup;
        /// <summary>
        /// Indexes into vRectMesh; COUNT sizes the array.
        /// </summary>
        enum R { BACK, LEFT, TOP, RIGHT, BOTTOM,  COUNT };
        RectMesh[] vRectMesh = new RectMesh[(int)R.COUNT];

        public STYLE style;


        /// <summary>
        /// Valid only after init, since the background mesh is created there.
        /// </summary>
        public Color backColor { set => vRectMesh[(int)R.BACK].color = value; }
        public GameObject getGO() { return goGroup; }
        /// <summary>
        /// FRAME shows or hides all four edges with b. UNDER_LINE shows only the bottom edge,
        /// following b. NULL hides every edge whatever b is. The background is handled separately
        /// by showBack.
        /// </summary>
        public void showFrame( bool b)
        {
            if (style == STYLE.FRAME)
            {
                vRectMesh[(int)R.LEFT].show(b);
                vRectMesh[(int)R.RIGHT].show(b);
                vRectMesh[(int)R.TOP].show(b);
                vRectMesh[(int)R.BOTTOM].show(b);
            }
            else if (style == STYLE.UNDER_LINE)
            {
                vRectMesh[(int)R.LEFT].show(false);
                vRectMesh[(int)R.RIGHT].show(false);
                vRectMesh[(int)R.TOP].show(false);
                vRectMesh[(int)R.BOTTOM].show(b);
            }
            else
            {
                vRectMesh[(int)R.LEFT].show(false);
                vRectMesh[(int)R.RIGHT].show(false);
                vRectMesh[(int)R.TOP].show(false);
                vRectMesh[(int)R.BOTTOM].show(false);
            }
       }
        public void setZ(float z)
        {
            goGroup.transform.localPosition = new Vector3(goGroup.transform.localPosition.x, goGroup.transform.localPosition.y, z);
        }

        public void showBack(bool b)
        {
            vRectMesh[(int)R.BACK].show(b);
        }

        public void setParent(FrameMesh fm)
        {
            // Passing null moves the group to the scene root.
            if (fm != null)
            {
                goGroup.transform.parent = fm.goGroup.transform;
            }
            else
            {
                goGroup.transform.parent = null;
            }
        }

        public void setName(string name)
        {
            goGroup.name = name;
        }

        public void setParentGO(GameObject go)
        {
            goGroup.transform.parent = go.transform;
        }

        public void init(string name, float w, float h, STYLE style)
        {
            // A second init on the same object is only logged. It still builds a new group and new
            // meshes.
            if (goGroup != null)
                UnityEngine.Debug.Log("Talribex.GUI.FrameMesh init fail");

            goGroup = new GameObject( name);
            goGroup.layer = 5;

            // Example with w = 1, h = 0.5: full spans x 0..1 and y 0..-0.5. The left strip covers
            // x 0..0.02, the right x 0.98..1, the top y 0..-0.02 and the bottom y -0.48..-0.5, all
            // lying over the background.
            Rect full = new Rect();
            full.left = 0;
            full.top = 0;
            full.right = w;
            full.bottom = -h;

            Rect rect = full;
            vRectMesh[(int)R.BACK] = new RectMesh(goGroup, "back", 0);
            vRectMesh[(int)R.BACK].setPosSize(rect);
            vRectMesh[(int)R.BACK].color = Wnd.DEF_BACK_COLOR;

            rect = full;
            rect.right = full.left + DEF_FRAME_SIZE;
            // Edges get -Z_OFFSET as their depth argument where the background gets 0, which keeps
            // the two layers apart.
            vRectMesh[(int)R.LEFT] = new RectMesh(goGroup, "left", - Z_OFFSET);
            vRectMesh[(int)R.LEFT].setPosSize(rect);
            vRectMesh[(int)R.LEFT].color = Wnd.DEF_FRAME_COLOR;

            rect = full;
            rect.left = full.right - DEF_FRAME_SIZE;
            vRectMesh[(int)R.RIGHT] = new RectMesh(goGroup, "right", -Z_OFFSET);
            vRectMesh[(int)R.RIGHT].setPosSize(rect);
            vRectMesh[(int)R.RIGHT].color = Wnd.DEF_FRAME_COLOR;

            rect = full;
            rect.bottom = full.top - DEF_FRAME_SIZE;
            vRectMesh[(int)R.TOP] = new RectMesh(goGroup, "top", -Z_OFFSET);
            vRectMesh[(int)R.TOP].setPosSize(rect);
            vRectMesh[(int)R.TOP].color = Wnd.DEF_FRAME_COLOR;

            rect = full;
            rect.top = full.bottom + DEF_FRAME_SIZE;
            vRectMesh[(int)R.BOTTOM] = new RectMesh(goGroup, "bottom", -Z_OFFSET);
            vRectMesh[(int)R.BOTTOM].setPosSize(rect);
            vRectMesh[(int)R.BOTTOM].color = Wnd.DEF_FRAME_COLOR;

        }

        public void setPos(Point pos)
        {
            goGroup.transform.localPosition = new Vector3( pos.x, pos.y, goGroup.transform.localPosition.z);
        }

        /// <summary>
        /// Repeats the rectangle layout of init for the new size. The two must stay identical, or
        /// resized frames will be laid out differently from freshly built ones.
        /// </summary>
        public void setSize(Point size)
        {
            Rect full = new Rect();
            full.left = 0;
            full.top = 0;
            full.right = size.x;
            full.bottom = -size.y;

            Rect rect = full;
            vRectMesh[(int)R.BACK].setPosSize(rect);

            rect = full;
            rect.right = full.left + DEF_FRAME_SIZE;
            vRectMesh[(int)R.LEFT].setPosSize(rect);

            rect = full;
            rect.left = full.right - DEF_FRAME_SIZE;
            vRectMesh[(int)R.RIGHT].setPosSize(rect);

            rect = full;
            rect.bottom = full.top - DEF_FRAME_SIZE;
            vRectMesh[(int)R.TOP].setPosSize(rect);

            rect = full;
            rect.top = full.bottom + DEF_FRAME_SIZE;
            vRectMesh[(int)R.BOTTOM].setPosSize(rect);

        }

        /// <summary>
        /// Releases every mesh that was created and drops the array, so a second call does nothing.
        /// After this, any other method that touches vRectMesh throws a NullReferenceException.
        /// </summary>
        public void release()
        {
            if (vRectMesh != null)
            {
                for (int i = 0; i < vRectMesh.Length; i++)
                    if (vRectMesh[i] != null)
                        vRectMesh[i].release();
                vRectMesh = null;
            }
        }

    }
}
