/*
 * Script command that starts or ends memory mode on the current stage, then starts nextCmd at
 * once. Exactly "啟動" calls beginMemory; any other value, including empty text, calls endMemory.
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
    public class CmdMemory : ScriptCmd
    {

        public CmdMemory()
        {
            addParamStr("啟動/結束");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // The default text "啟動/結束" is not equal to "啟動", so an unedited command ends memory
            // mode.
            if (getParamStr(0) == "啟動")
            {
                Game.theOne.curStage.beginMemory();
            }
            else
            {
                Game.theOne.curStage.endMemory();
            }
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            string option = getParamStr(0);
            return "回憶 : " + option;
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
