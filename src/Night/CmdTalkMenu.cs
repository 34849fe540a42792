/*
 * Script command that opens the blacksmith talk menu for the main hero and a named NPC, then holds
 * the script while the shop window is showing. Only the menu type "武器店" opens anything. preWork
 * never advances, so the next command always starts from work.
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
    public class CmdTalkMenu : ScriptCmd
    {
        public CmdTalkMenu()
        {
            addParamStr("武器店");
            addParamStr("npc名稱");
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // 只支援 铁匠店 
            string param0 = getParamStr(0);
            string param1 = getParamStr(1);
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // The NPC is found by the second parameter and cast with as, so a missing or non-NPC
            // object arrives as null.
            NPC npc = Game.theOne.curStage.getObjInName(param1) as NPC;
            if (param0 == "武器店")
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                GameUI.theOne.openTalkMenuBlackSmith(hero, npc, true );
            }
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // Waiting is keyed on shopWnd, so with any other menu type the script advances on the
            // first work frame when no shop is open.
            if (GameUI.theOne.shopWnd.bSelfShow)
                return;

            se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo()
        {
            return "選單 : " + getParamStr(0);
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
