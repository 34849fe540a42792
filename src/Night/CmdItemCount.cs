/*
 * Script command that counts how many of one item the hero holds and passes that count to
 * setVarAdd on the shared variable "物品數量". The item ID comes from integer parameter 1, with a
 * default of 50. Parameter 0 is never read because the variable name is fixed in code. getInfo
 * repeats the lookup so the editor label shows the item's name and live count.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Item;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Time;
using Talribex.Editor;
using Talribex.Render;
using Talribex.Effect;
using Talribex.Sound;

namespace Night
{
    public class CmdItemCount : ScriptCmd
    {

        public CmdItemCount()
        {
            addParamStr("物品數量");
            addParamInt(50);
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            int itemID = getParamInt(1);
            int itemCount = hero.itemBag.getItemCount(itemID, true);
            ScriptVM.shareVT.setVarAdd("物品數量", itemCount);
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            // getInfo reads the hero's bag, so it needs a current stage whose main object is a
            // Hero even when called only for display.
            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            int itemID = getParamInt(1);
            int itemCount = hero.itemBag.getItemCount(itemID, true);
            // When the ID has no table entry, the label falls back to the raw ID with a question
            // mark.
            BaseItem item = ItemTable.theOne.getBaseItem(getParamInt(1));
            if (item != null )
            {
                return "物品數量 : " + item.name + " " + itemCount;
            }
            return "物品數量 ? : " + itemID;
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
