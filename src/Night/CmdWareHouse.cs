/*
 * Script command that plays a sound and opens the warehouse window, then holds the script on this
 * command until that window is no longer shown.
 */
using Talribex.IO;
using Talribex.Time;
using Talribex.Script;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.SideScroller;

namespace Night
{
    public class CmdWareHouse : ScriptCmd
    {
        public CmdWareHouse()
        {
            addParamStr("不用參數(保留)");
        }
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            GameUI.theOne.openWareHouseWnd();
        }
        public override void work(ScriptEvent se, VarTable localVT)
        {
            // While the window still reports itself shown, work returns without advancing; once it
            // is closed, the script continues with nextCmd.
            if (GameUI.theOne.wareHouseWnd.bSelfShow)
            {
                return;
            }
            se.beginCmd(nextCmd, localVT);
        }
        public override string getInfo()
        {
            return "倉庫";
        }
        public override void write(BinWriter io)
        {
            base.write(io);

            byte version = 0;
            // A version byte follows the base data, and read must consume it in the same order as
            // write, though its value is never checked.
            io.write(version);
        }
        public override void read(BinReader io)
        {
            base.read(io);

            byte version;
            io.read(out version);
        }
    }
}
