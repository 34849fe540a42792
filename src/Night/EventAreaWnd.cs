/*
 * Editor panel for event areas that only sets its name and size and turns off self-showing; it has
 * no inputs, and setEventArea and onSetBlockName have empty bodies, so choosing an event area
 * shows a blank page.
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
    public class EventAreaWnd: LayoutWnd
    {
        public void init( WndMan wndMan, float w, float h, ActionSys.EdWnd.FN_UPDATE_EVENT fn )
        {
            init( wndMan, "EventAreaWnd", 0, 0, w, h, FrameMesh.STYLE.NULL );

            bSelfShow = false;
        }

        public void setEventArea( EventArea e )
        {
        }

        void onSetBlockName()
        {

        }



    }
}
