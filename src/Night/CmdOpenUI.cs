/*
 * Script command that opens a UI window chosen by its integer parameter and holds the script until
 * the window is done. preWork opens the equipment window when the parameter is 0 and does not
 * advance. Each work call returns while the side menu's state is not END or, for parameter 0,
 * while the equipment view is still open, and only then starts the next command.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Item;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CmdOpenUI : ScriptCmd
    {
        const float SELECTION_WIDTH_RATE = 0.7f;
        // 編輯器要觀看的 Window 名稱
        static string[] vUIName = new string[] {
            "裝備介面",
        };

        public CmdOpenUI()
        {
            // 要開啟的介面名稱
            addParamInt(0);
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // 裝備介面 
            if (getParamInt( 0 ) == 0) {
                GameUI.theOne.openEquipmentWnd();
            }
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // 等待 
            if (GameUI.theOne.sideMenuWnd.state != SideMenuWnd.STATE.END) {
                return;
            }
            // 裝備介面 
            if (getParamInt(0) == 0 && GameUI.theOne.isInEquipment())
            {
                return;
            }
            // Reached only once both waits above have cleared.
            se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo()
        {
            int i = getParamInt(0);
            // Out-of-range indices fall back to entry 0, so e.g. parameter 5 still shows "介面 :
            // 裝備介面".
            if (i >= vUIName.Length)
            {
                i = 0;
            }
            return "介面 : " + vUIName[i];
        }


        // 存檔
        override public void write(BinWriter io)
        {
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
