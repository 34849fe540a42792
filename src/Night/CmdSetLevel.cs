/*
 * Script command that sets the main hero's current level to its integer parameter, zeroes its
 * current experience and continues at once.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdSetLevel : ScriptCmd {
        public CmdSetLevel() {
            // Level parameter, default 10.
            addParamInt(10);
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            string name = getParamStr(0);
            StageObj so = Game.theOne.curStage.getObjInName(name);
            int param0 = getParamInt(0);

            // Precondition: the main object is a Hero, because the as-cast result is used without
            // a null check.
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            hero.levelExp.curLevel = param0;
            // Experience is set to 0 so no progress carries into the new level; e.g. parameter 10
            // leaves curLevel 10 and curExp 0.
            hero.levelExp.curExp = 0;
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
        }

        public override string getInfo() {
            int param0 = getParamInt(0);
            return "設定等級 : " + param0;
        }


        // 存檔
        override public void write(BinWriter io) {
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io) {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }

} // namespace Night
