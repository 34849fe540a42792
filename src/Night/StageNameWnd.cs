/*
 * Shows a translated stage-name message and hides it again after a fixed time. init loads the
 * window and leaves it hidden. open looks up the text through TextTrans, restarts the clock and
 * shows the window. work advances that clock by info.timePass and hides the window on expiry.
 */
using Talribex.Text;
using Talribex.GUI;
using Talribex.Time;
using Talribex.SideScroller;

using UnityEngine;
using TMPro;

namespace Night
{
    public class StageNameWnd : PrefabWnd
    {
        Stage stage;

        /// <summary>
        /// One constant drives both the hide timer and the value passed to the base init.
        /// </summary>
        const float MAX_TIME = 4;
        Clock clock = new Clock(MAX_TIME);

        TextMeshPro tmInfo;
        SpriteRenderer srFrame;

        public string text { get { return tmInfo.text; } }


        //---------------------------------------------------------------------
        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "StageName", "UI/UI_FULL/UI_INFO", 6, 0, MAX_TIME, 8);

            tmInfo = getChild("Text").GetComponent<TextMeshPro>();
            
            srFrame = getChild("Frame").GetComponent<SpriteRenderer>();

            bBack = false;
            bFrame = false;

            bSelfShow = false;
            bBlockInput = false;

            show(false);
        }

        //---------------------------------------------------------------------
        public void open(string info)
        {
            tmInfo.text = TextTrans.Find(info);
            
            clock.restart();
            show(true);
        }

        //---------------------------------------------------------------------
        public void close()
        {
            tmInfo.text = "";
            show(false);
        }

        //---------------------------------------------------------------------
        public override void work(WndInfo info)
        {
            // While the stage has no main object, the clock is frozen, so the display time only
            // counts once that object exists.
            if (stage.getMainObj() == null)
                return;

            clock.work(info.timePass);
            if(clock.bEnd)
            {
                // After expiry this runs on every work call until open restarts the clock.
                show(false);
            }
        }


    }   // end of class StageNameWnd
}
