/*
 * Abstract contract for an editor window: subclasses react to mouse and key events, receiving the
 * window and the Unity event, and draw their GUI onto a Canvas.
 */
using Talribex.Geometry;
using UnityEngine;
namespace Talribex.Editor
{
    public abstract class BaseEditorWnd
    {
        public abstract void onMouseMove(BaseEditorWnd wnd, Event eve);
        public abstract void onMouseUp(BaseEditorWnd wnd, Event eve);
        public abstract void onMouseClick(BaseEditorWnd wnd, Event eve);
        public abstract void onKeyPress(BaseEditorWnd wnd, Event eve);
        public abstract void onMakeGUI(Canvas canvas);
    }
}
