/*
 * Shows a short text notice above screen centre that stays opaque for 1.5 seconds, then fades out
 * over the next 1.5 seconds. open sets the text and restarts the clock; work advances the fade
 * each frame and hides the window once it is fully transparent.
 */
using System;
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.GUI;
using Talribex.Text;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    public class InfoWnd : PrefabWnd
    {

        private Stage stage;
        const float MAX_TIME = 3f;
        Clock clock = new Clock(MAX_TIME);
        TextMesh tmInfo;
        SpriteRenderer srFrame;
        public String text { get { return tmInfo.text; } }

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "Info", "UI/UI_FULL/UI_INFO", 6, 0, 4, 8);
            tmInfo = getChild("Text").GetComponent<TextMesh>();
            srFrame = getChild("Frame").GetComponent<SpriteRenderer>();
            Point size = Talribex.GUI.UIRender.theOne.getSize();
            // Places the window 30% of the UI height above centre; a height of 10, for example,
            // gives y = 3.
            setPos(new Point(0, size.y / 2f * 0.6f));
            bBack = false;
            bFrame = false;
            bSelfShow = false;
            bBlockInput = false;
            show(false);
        }
        public void open(String info)
        {

            tmInfo.text = info;
            clock.restart();
        }
        public void close()
        {
            tmInfo.text = "";
            show(false);
        }
        public override void work(WndInfo info)
        {
            // With no main object the clock does not advance, so the fade pauses.
            if (stage.getMainObj() == null)
                return;
            clock.work(info.timePass);
            float alpha = 1;
            float fMiddle = 3f / 2f;
            // Opaque until 1.5 seconds, then linear to zero at 3; at 2.25 seconds, for example,
            // alpha is 1 - 0.75 / 1.5 = 0.5.
            if (clock.cur < fMiddle)
                alpha = 1f;
            else
                alpha = 1 - ((clock.cur - fMiddle) / fMiddle);
            Color color = new Color(1, 1, 1, alpha);
            tmInfo.color = color;
            srFrame.color = color;
            if (color.a <= 0)
                show(false);
        }



    }
}
