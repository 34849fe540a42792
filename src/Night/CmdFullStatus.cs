/*
 * Script command that calls full() on the hero's unitAttr and starts nextCmd within preWork, so
 * work has nothing to do. preWork expects the stage's main object to be a Hero, since it uses a
 * direct cast.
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
    public class CmdFullStatus : ScriptCmd
    {

        public CmdFullStatus()
        {
            // The only parameter is a label; preWork never reads it.
            addParamStr("不需要參數");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            hero.unitAttr.full();
            se.beginCmd(nextCmd, localVT);            
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            return "最佳狀態";
        }

        public override void write(BinWriter io)
        {
            // write and read each handle one version byte after the base data, and both sides must
            // stay in step for saved scripts to load.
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
