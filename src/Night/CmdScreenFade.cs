/*
 * Script command that runs a screen fade on the stage's cover layer and waits for it to finish.
 * The string parameter picks the mode: "淡出" starts a fade out, "淡入" starts a fade in, and any
 * other text starts a combined out-and-in. The float parameter is passed as the duration. preWork
 * only starts the fade; work polls each frame and advances when it ends.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdScreenFade : ScriptCmd {
        public CmdScreenFade() {
            addParamStr("淡出,淡入");
            addParamFloat(1);   // 1秒結束
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            string param0 = getParamStr(0);
            float param1 = getParamFloat(1);
            if (param0 == "淡出") {
                Game.theOne.curStage.layerCover.beginFadeOut(param1);
            } else if (param0 == "淡入") {
                Game.theOne.curStage.layerCover.beginFadeIn(param1);
            } else {
                // Any other string, including the default "淡出,淡入", takes this branch.
                Game.theOne.curStage.layerCover.beginFadeOutIn(param1);
            }
        }

        // 等待淡出結束 
        public override void work(ScriptEvent se, VarTable localVT) {
            // A fade out waits for isFadeOutEnd; the fade-in and combined modes wait for isFadeOff
            // instead.
            if (getParamStr(0) == "淡出") {
                if (Game.theOne.curStage.layerCover.isFadeOutEnd()) {
                    se.beginCmd(nextCmd, localVT);
                }
            } else {
                if (Game.theOne.curStage.layerCover.isFadeOff()) {
                    se.beginCmd(nextCmd, localVT);
                }

            }
        }

        public override string getInfo() {
            // The editor text joins mode and duration, e.g. "淡入" with 0.5 gives "淡入 : 0.5".
            string param0 = getParamStr(0);
            float param1 = getParamFloat(1);
            // 要顯示的內容 
            return param0 + " : " + param1;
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
