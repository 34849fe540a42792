/*
 * Script command that drives MonsterWaveMan. "啟動" begins the wave set given by integer parameter
 * 1, "清除" clears the waves, and any other text does nothing. In every case control passes to
 * nextCmd at once, so the script does not wait for the waves.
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
    public class CmdMonsterWave : ScriptCmd
    {

        public CmdMonsterWave()
        {
            addParamStr("啟動/清除");
            addParamInt(2); //nth array,顯示nth array
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string option = getParamStr(0);
            // Read even when clearing; only the begin branch uses it.
            int nthArray = getParamInt(1);

            // With the unedited default "啟動/清除" neither branch matches, so the command only
            // advances.
            if (option == "啟動")
            {
                MonsterWaveMan.theOne.begin(nthArray);
            }
            else if (option == "清除")
            {
                MonsterWaveMan.theOne.clear();
            }
            
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            return "怪物群";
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
