/*
 * Script command that opens the tutorial window for a named GameObject and holds the script until
 * that window hides itself. preWork opens the window, passing false and null as its other
 * arguments, and does not advance. work checks tutorialWnd.bSelfShow each frame.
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
    public class CmdTutorial : ScriptCmd
    {
        public CmdTutorial()
        {
            addParamStr("GameObject名稱");
            addParamStr("保留");
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }

        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // param0 : gameObject 名稱 
            string param0 = getParamStr(0);
            GameUI.theOne.openTutorialWnd( param0, false, null);
        }


        public override void work(ScriptEvent se, VarTable localVT)
        {
            // 等待視窗關閉
            if ( GameUI.theOne.tutorialWnd.bSelfShow == false )
                se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo()
        {
            // The editor label is fixed and does not include the GameObject name.
            return "教學";
        }


        // 存檔
        override public void write(BinWriter io)
        {
            // One reserve byte follows the base data; read takes the same byte so the stream stays
            // in step.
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
