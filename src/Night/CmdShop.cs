/*
 * Script command that opens the shop window for a named NPC, with extra item numbers taken from a
 * comma-separated string, and holds the script until the shop window hides. preWork parses the
 * list, plays the enter sound and opens the window without advancing. work returns while
 * shopWnd.bSelfShow is true.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Item;
using UnityEngine;

namespace Night
{
    public class CmdShop : ScriptCmd
    {
        public CmdShop()
        {
            addParamStr("NPC名稱");
            addParamStr("物品編號0,物品編號1,物品編號2");
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string npcName = getParamStr(0);

            // Starts empty, so a command saved with only one parameter still opens the shop with
            // no extra items.
            int[] extItems = new int[0];
            if( vParam.Count > 1 ) {
                // Each comma-separated piece becomes one entry, e.g. "12,7,30" gives {12, 7, 30};
                // conversion goes through Parse.Int.
                string[] vi = getParamStr(1).Split(',');
                extItems = new int[vi.Length];
                for (int i = 0; i < vi.Length; ++i) {
                    extItems[i] = Parse.Int(vi[i]);
                }
            }

            GameUI.PlaySound(GameUI.SOUND.ENTER);
            GameUI.theOne.openShopWnd(npcName, TalkMenuWnd.MODE.NULL, extItems );
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            if (GameUI.theOne.shopWnd.bSelfShow)
                return;

            se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo()
        {
            return "商店";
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
