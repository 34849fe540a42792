/*
 * A labelled button: the left half of the given width shows a text label, and the right half holds
 * a button with an empty caption that calls _fnClick. The window itself draws no frame edges. text
 * sets the button's caption, not the label.
 */
using Talribex;
using Talribex.Geometry;
using UnityEngine;
using static Talribex.GUI.ButtonWnd;

namespace Talribex.GUI
{
    public class LabelButton : Wnd
    {
        TextWnd label;
        ButtonWnd button;

        public string text { set => button.text = value; }
        public void init(WndMan wman, string _lable, float x, float y, float w, float h, FN_CLICK _fnClick)
        {
            init(wman, "Button", x, y, w, h, FrameMesh.STYLE.NULL);

            label = new TextWnd();
            label.init(wman, _lable, 0, 0, w / 2, h);
            addChild(label);

            button = new ButtonWnd();
            button.init(wman, "", w/2, 0, w / 2, h, _fnClick);
            addChild(button);
        }
    }
}
