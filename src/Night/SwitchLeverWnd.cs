/*
 * Editor panel with one input that mirrors a SwitchLever's maxRestoreTime: setLever stores the
 * lever and fills the text, and each edit writes the parsed value back.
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
    public class SwitchLeverWnd: LayoutWnd
    {
        public void init( WndMan wndMan, float w, float h, ActionSys.EdWnd.FN_UPDATE_EVENT fn )
        {
            init( wndMan, "LeverWnd", 0, 0, w, h, FrameMesh.STYLE.NULL );

            edRestoreTime = addInput( "恢復時間", w, onSetRestoreTime );

            bSelfShow = false;
        }

        InputWnd    edRestoreTime;
        SwitchLever lever;

        public void setLever( SwitchLever e )
        {
            lever = e;

            // setLever must run before the first edit, since onSetRestoreTime writes to the stored
            // lever.
            edRestoreTime.text = lever.maxRestoreTime.ToString();
        }

        void onSetRestoreTime()
        {
            // The text is parsed with toFloat on every edit and written straight back to the
            // lever.
            lever.maxRestoreTime = edRestoreTime.toFloat();
        }
    }
}
