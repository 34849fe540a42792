/*
 * A clickable text window. init reuses the text-window setup, turns on a full frame and the button
 * background colour, then shows the given label. onClick hands the button itself to the stored
 * callback.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.Input;

namespace Talribex.GUI
{
    public class ButtonWnd : TextWnd
    {
        public delegate void FN_CLICK(ButtonWnd btn);

        FN_CLICK fnClick;
        public void init(WndMan wman, string _lable, float x, float y, float w, float h, FN_CLICK _fnClick)
        {
            // The window is always named "Button"; the label is applied later through text.
            base.init(wman, "Button", x, y, w, h);
                    
            frameMesh.setName("ButtonWnd");
            frameMesh.style = FrameMesh.STYLE.FRAME;
            bFrame = true;

            bBack = true;

            frameMesh.backColor = Wnd.DEF_BUTTON_COLOR;


            text = _lable;
            fnClick = _fnClick;
        }

        public override void onClick(Point cp)
        {
            if (fnClick != null)
                fnClick(this);
        }
    }
}
