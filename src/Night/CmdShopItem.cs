/*
 * Script command that adds one extra item number to a named Shop stage object and starts the next
 * command within preWork. The lookup filters by SID.SHOP and the result is cast to Shop, so a
 * missing name or a non-Shop object adds nothing. The editor text looks the item up in ItemTable
 * to show its name, or "?" when the number is unknown.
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
    public class CmdShopItem : ScriptCmd
    {
        public CmdShopItem()
        {
            addParamStr("shop name");
            addParamStr("add");
            addParamInt(0);
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string shopName = getParamStr(0);
            Shop shop = Game.theOne.curStage.getObjInName(SID.SHOP, shopName) as Shop;
            if (shop != null) {
                // The item number is the third parameter, index 2, default 0.
                int itemID = getParamInt(2);
                shop.addExtItem(itemID);
            }
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // 等待 
            if (GameUI.theOne.shopWnd.bSelfShow)
                return;
        }

        public override string getInfo()
        {
            int itemID = getParamInt(2);
            // Looked up by the same index-2 item number that preWork adds to the shop.
            BaseItem bi = ItemTable.theOne.getBaseItem(itemID);
            if (bi != null)
            {
                return "商店物品 : " + bi.name;
            }
            else
            {
                return "商店物品 : ?";
            }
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
