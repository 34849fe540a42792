/*
 * Two small container windows. CaptionWnd builds a title bar from a text strip and a square close
 * button of side h at its right end, and the button forwards to a close callback. FlipWnd shows
 * exactly one of its children at a time.
 */
using UnityEngine;

using Talribex;
using Talribex.Geometry;

namespace Talribex.GUI
{
    public class CaptionWnd : Wnd
    {
        public delegate void FN_CLOSE();

        public string text { set => captionWnd.text = value; }
        
        TextWnd captionWnd;
        ButtonWnd closeWnd;
        FN_CLOSE fnClose;

        public void init(WndMan _wndMan, string caption, float x, float y, float w, float h, FN_CLOSE _fnClose)
        {
            init(_wndMan, "CaptionWnd", x, y, w, h, FrameMesh.STYLE.FRAME);
            fnClose = _fnClose;
            captionWnd = new TextWnd();
            // The strip takes the full width minus h, which leaves an h-by-h square for the close
            // button. With w = 300 and h = 20, the strip is 280 wide and the button starts at 280.
            captionWnd.init(getWndMan(), caption, x, y, this.size.x  - h, h);
            captionWnd.bBack = true;
            captionWnd.bSelfShow = true;

            captionWnd.bFrame = true;
            captionWnd.frameMesh.backColor = new Color(0.7421875f, 0.7421875f, 0.7421875f);
            addChild(captionWnd);

            closeWnd = new ButtonWnd();
            closeWnd.init(getWndMan(), "", this.size.x - h, y, h, h, onBtnClose);
            closeWnd.bSelfShow = true;
            addChild(closeWnd);
            

        }

        public override bool isDragPos(Point cp)
        {
            // Only the caption strip decides whether a point drags the bar.
            return captionWnd.isDragPos(cp);
        }

        public void onBtnClose(ButtonWnd btn)
        {
            if (fnClose != null)
                fnClose();
        }
    }

    public class FlipWnd : Wnd
    {
        public void init(WndMan wman, float x, float y, float w, float h)
        {
            init(wman, "FlipWnd", x, y, w, h, FrameMesh.STYLE.FRAME);
        
            bFrame =true;
        }

        public void flipTo(Wnd wnd)
        {
            // Every other child is hidden. If wnd isn't a child, all children end up hidden.
            for (int i = 0; i < vChild.Count; i++)
            {
                bool b = vChild[i] == wnd;
                vChild[i].bSelfShow = b;
            }
        }
    }
}
