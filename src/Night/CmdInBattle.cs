/*
 * Script command that stores whether the current stage is in battle into the shared variable
 * "作戰中", as "yes" or "no". It then starts nextCmd at once. The check casts curStage to Stage and
 * calls isInBattle.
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
    public class CmdInBattle : ScriptCmd
    {

        public CmdInBattle()
        {
            addParamStr("");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string bInBattle = "";
            if (((Stage)Game.theOne.curStage).isInBattle())
            {
                bInBattle = "yes";
            }
            else
            {
                bInBattle = "no";
            }

            // When setVar returns false, addVar creates the variable with the current value as its
            // third argument, so later runs take the setVar path.
            if (!ScriptVM.shareVT.setVar("作戰中", bInBattle))
            {
                ScriptVM.shareVT.addVar("作戰中", "no", bInBattle);
            }
            se.beginCmd(nextCmd, localVT);            
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            // The parameter only appears in the editor label; preWork ignores it.
            string name = getParamStr(0);
            return "檢查作戰 " + name;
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
