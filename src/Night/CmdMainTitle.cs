/*
 * Script command that leaves play for a title screen, chosen by parameter 0. "main title" calls
 * toMainTitle with NORMAL, "demo reiminder" opens the demo main-title window, and any other text
 * does nothing. preWork never starts nextCmd and work is empty, so the script stays on this
 * command afterwards.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Time;
using Talribex.Editor;
using Talribex.Render;
using Talribex.Effect;
using Talribex.Sound;
namespace Night
{
    public class CmdMainTitle : ScriptCmd
    {

        public CmdMainTitle()
        {
            addParamStr("main title/demo reiminder");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string cmd = getParamStr(0);
            // Matching is exact and case-sensitive, so the text must be spelled as in the
            // constructor default, including "reiminder".
            if ( cmd == "main title" )
            {
                Game.theOne.toMainTitle(MainTitleWnd.TO_MAIN_TITLE.NORMAL);
            }
            else if (cmd == "demo reiminder")
            {
                Game.theOne.gameUI.openDemoMainTitleWnd();
            }
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            return "螢幕資訊";
        }

        public override void write(BinWriter io)
        {
            base.write(io);

            if (true)
            {
                byte ver = 0;
                io.write(ver);
            }
        }

        public override void read(BinReader io)
        {
            base.read(io);

            if (true)
            {
                byte ver;
                io.read(out ver);
            }
        }
    }
}
