/*
 * Script command that starts a jump to another stage and places the hero at a given position.
 * Parameter 0 is the stage name, and parameters 1 and 2 are the x and y of the arrival point, with
 * defaults of 10 and 11. preWork never calls beginCmd and work is empty, so this command never
 * passes control to nextCmd.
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
    public class CmdJumpStage : ScriptCmd
    {
        public CmdJumpStage()
        {
            addParamStr("stage");
            addParamFloat(10.0f);
            addParamFloat(11.0f);
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }

        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string stageName = getParamStr(0);
            float posX = getParamFloat(1);
            float posY = getParamFloat(2);
            Point pos = new Point(posX, posY);
            // Nothing follows this call; the jump is the last thing the command does.
            Game.theOne.beginJumpStage(pos, stageName, true);
        }

        /// <summary>
        /// Left empty, so after preWork has run the event stays on this command each frame.
        /// </summary>
        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            string stageName = getParamStr(0);
            return "切換場景 : " + stageName;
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
