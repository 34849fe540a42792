/*
 * Editor panel for hooks that only sets its name and size and turns off self-showing; setHook and
 * onUpdateData have empty bodies, so choosing a hook shows a blank page.
 */
using UnityEngine;

using Talribex.Geometry;
using Talribex.Input;
using Talribex.Time;
using Talribex.SideScroller;
using Talribex.GUI;
using Talribex.ActSystem;


namespace Night
{
    public class HookWnd: LayoutWnd
    {
        public void init( WndMan wndMan, float w, float h, ActionSys.EdWnd.FN_UPDATE_EVENT fn )
        {
            init( wndMan, "HookWnd", 0, 0, w, h, FrameMesh.STYLE.NULL );

            bSelfShow = false;
        }
        public void setHook( Hook h )
        {

        }

        void onUpdateData()
        {

        }
    }
}
