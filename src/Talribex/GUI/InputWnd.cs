/*
 * A one-row labelled input field: a label that takes no input on the left and a framed, editable
 * text field on the right. Both sit inside a window that has no frame or background of its own.
 * label and text read and write the two child windows. toFloat, toInt and toColor convert the
 * typed text and turn any parse failure into a default value.
 */
using System;
using UnityEngine;

using Talribex;
using Talribex.Geometry;

namespace Talribex.GUI
{
    public class InputWnd : Wnd
    {
        TextWnd twLabel, twInput;

        public string label { 
            get { return twLabel.text; }
            set { twLabel.text = value; }   
        }
        public string text
        {
            get { return twInput.text; }
            set { twInput.text = value; }
        }

        /// <summary>
        /// Any exception from Parse gives 0, so a result of 0 can mean either bad input or a typed
        /// zero.
        /// </summary>
        public float toFloat()
        {
            try
            {
                return Parse.Float(twInput.text);
            }
            catch{
                return 0;
            }
        }

        public Color toColor()
        {
            try
            {
                // Reads up to three comma-separated components into r, g and b; missing ones stay
                // 0 and extra ones are ignored. Example: "1,0.5" gives (1, 0.5, 0) with alpha 1. A
                // single bad component makes the whole result black.
                string[] vs = twInput.text.Split(',');
                float r = 0;
                float g = 0;
                float b = 0;
                if (vs.Length > 0)
                    r = Parse.Float(vs[0]);
                if (vs.Length > 1)
                    g = Parse.Float(vs[1]);
                if (vs.Length > 2)
                    b = Parse.Float(vs[2]);


                return new Color(r, g, b);
            }
            catch
            {
                return Color.black;
            }
        }

        public int toInt()
        {
            try
            {
                return Parse.Int(twInput.text);
            }
            catch
            {
                return 0;
            }
        }
        public void init( WndMan wman, string _lable, float x, float y, float w, float h, float textWidthRate, TextWnd.FN_CHANGE func)
        {
            this.init( wman, "InputWnd", x, y, w, h, FrameMesh.STYLE.FRAME);

            twLabel = new TextWnd();
            // textWidthRate splits the width. With w = 200 and rate 0.4, the label is 80 wide and
            // the input starts at x = 80 with width 120. Only the input gets the change callback.
            twLabel.init(wman, "Label", 0, 0, w * textWidthRate, h);
            twLabel.text = _lable;
            twLabel.bInput = false;
            twLabel.bFrame = false;
            twLabel.bBack = false;
            this.addChild(twLabel);


            twInput = new TextWnd();
            twInput.init(wman, "", w * textWidthRate, 0, w * (1 - textWidthRate), h, func);
            twInput.bInput = true;
            twInput.bFrame = true;
            twInput.bBack = false;
            this.addChild(twInput);

            this.bBack = false;
            this.bFrame = false;

            this.bSelfShow = true;
        }
    }
}
