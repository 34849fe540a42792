/*
 * Script command whose preWork fetches the main object as a Hero and then starts the next command;
 * it changes no game state.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CmdTradeMagic : ScriptCmd
    {
        public CmdTradeMagic()
        {
            addParamStr("保留");
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
        }

        public override string getInfo()
        {
            // This editor label is the only text the command produces.
            return "交換魔法";
        }


        // 存檔
        override public void write(BinWriter io)
        {
            // The saved form is the base data plus one reserve byte of 0, which read consumes and
            // discards.
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io)
        {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }
} // namespace Night
