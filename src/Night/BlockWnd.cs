/*
 * Editor panel with four text inputs that mirror a Block's link name, the x and y of its second
 * move point, and its speed. setBlock copies the block's values into the inputs, and an edit to
 * any input runs onUpdateData, which writes all four back. setBlock must run before the first
 * edit, because onUpdateData uses the stored block.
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
    public class BlockWnd: LayoutWnd
    {
        public void init( WndMan wndMan, float w, float h, ActionSys.EdWnd.FN_UPDATE_EVENT fn )
        {
            init( wndMan, "BlockWnd", 0, 0, w, h, FrameMesh.STYLE.NULL );

            edLinkObj = addInput( "連結", w, onUpdateData );
            edMoveX = addInput( "X位移", w, onUpdateData );
            edMoveY = addInput( "Y位移", w, onUpdateData );
            edSpeed = addInput( "速度", w, onUpdateData );


            bSelfShow = false;
        }
        InputWnd    edLinkObj;
        InputWnd    edMoveX;
        InputWnd    edMoveY;
        InputWnd    edSpeed;

        Block       block;

        public void setBlock( Block b )
        {
            block = b;

            edLinkObj.text = block.linkObjName;
            // Only vPos[1] is shown and edited here; vPos[0] is never touched by this panel.
            edMoveX.text = "" + block.moveControl.vPos[1].x;
            edMoveY.text = "" + block.moveControl.vPos[1].y;
            edSpeed.text = "" + block.moveControl.speed;
        }

        void onUpdateData()
        {
            block.linkObjName = edLinkObj.text;
            // Builds the whole point from both fields, so editing either X or Y writes both
            // coordinates back.
            block.moveControl.vPos[1] = new Point( edMoveX.toFloat(), edMoveY.toFloat() );
            block.moveControl.speed = edSpeed.toFloat();

        }
    }
}
