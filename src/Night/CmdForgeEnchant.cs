/*
 * Script command that opens either the enchant window or the forge window and blocks the script
 * until that window closes. Parameter 0 picks the window: exactly "鑲嵌" opens the enchant window,
 * and any other text opens the forge window. preWork opens the window. work is polled each frame
 * and returns early while that same window's bSelfShow is true, then starts nextCmd.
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
    public class CmdForgeEnchant : ScriptCmd
    {

        public CmdForgeEnchant()
        {
            addParamStr("強化/鑲嵌");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {            
            // The match is exact, so any other spelling, including the unedited default "強化/鑲嵌",
            // takes the forge branch.
            if (getParamStr(0) == "鑲嵌")
            {
                GameUI.theOne.openEnchantWnd(TalkMenuWnd.MODE.NULL, null);
            }
            else
            {
                GameUI.theOne.openForgeWnd(TalkMenuWnd.MODE.NULL, null);
            }
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // This test must mirror the branch in preWork, or work would wait on a window that was
            // never opened.
            if (getParamStr(0) == "鑲嵌")
            {
                if (GameUI.theOne.enchantWnd.bSelfShow)
                {
                    return;
                }
            }
            else
            {
                if (GameUI.theOne.forgeWnd.bSelfShow)
                {
                    return;
                }
            }

            se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo()
        {
            return getParamStr(0);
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
