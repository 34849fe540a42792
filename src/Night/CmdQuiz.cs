/*
 * Script command that opens the quiz window with its string parameter and holds the script until
 * that window hides itself. preWork only opens the window; work polls quizWnd.bSelfShow each frame
 * and starts the next command once it is false.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdQuiz : ScriptCmd {
        public CmdQuiz() {
            // The string is passed to openQuizWnd unchanged and also shown in the editor text.
            addParamStr("變數");
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            GameUI.theOne.openQuizWnd(getParamStr(0));
        }

        // 等待視窗關閉 
        public override void work(ScriptEvent se, VarTable localVT) {
            if (GameUI.theOne.quizWnd.bSelfShow == false)
                se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo() {
            // 要顯示的內容 
            return "Quiz : " + getParamStr(0);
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
