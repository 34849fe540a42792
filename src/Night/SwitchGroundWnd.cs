/*
 * Editor panel for ground switches, created under the window name "LeverWnd" like SwitchLeverWnd;
 * it has no inputs, and setLever stores nothing.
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
    public class SwitchGroundWnd: LayoutWnd
    {
        public void init( WndMan wndMan, float w, float h, ActionSys.EdWnd.FN_UPDATE_EVENT fn )
        {
            init( wndMan, "LeverWnd", 0, 0, w, h, FrameMesh.STYLE.NULL );

            bSelfShow = false;
        }

        public void setLever( SwitchGround e )
        {
        }

        void onSetBlockName()
        {

        }



    }
}
