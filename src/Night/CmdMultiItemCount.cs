/*
 * Script command that adds up the hero's holdings of several items and passes the total to
 * setVarAdd on a shared variable. Parameter 0 names the variable, and parameter 1 is a
 * comma-separated list of item IDs. The command starts nextCmd at once.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Script;
namespace Night
{
    public class CmdMultiItemCount : ScriptCmd
    {

        public CmdMultiItemCount()
        {
            addParamStr("群組物品數量");
            addParamStr("50,60");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            string countVarName = getParamStr(0);
            string[] vtStrItemID = getParamStr(1).Split(',');
            int count = 0;
            // Example: with "50,60", 3 of item 50 and 2 of item 60 give a count of 5. A repeated
            // ID is counted once per listing, so "50,50" doubles that item's count.
            for (int i = 0; i < vtStrItemID.Length; ++i)
            {
                // Each entry goes through Parse.Int as it stands after the split.
                int itemID = Parse.Int(vtStrItemID[i]);
                count += hero.itemBag.getItemCount(itemID, true);
            }
            ScriptVM.shareVT.setVarAdd(countVarName, count);
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            return "群組物品數量";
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
