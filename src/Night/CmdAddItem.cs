/*
 * Script command that adds or removes a quantity of one item for the main hero, records the change
 * in the pickup list window and refreshes the quick item window before moving straight to the next
 * command. The sign of the count parameter picks the path: a positive count adds items one at a
 * time, zero or negative goes to removal.
 */
using UnityEngine;
using Talribex;
using Talribex.SideScroller;
using Talribex.Item;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdAddItem : Talribex.Script.ScriptCmd
	{
		public CmdAddItem()
		{
			addParamInt(50);
			addParamInt(1);
			addParamInt(1);
		}

		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			Hero hero = (Hero)Game.theOne.curStage.getMainObj();

			int itemID = getParamInt(0);
			int num = getParamInt(1);
			BaseItem baseItem = ItemTable.theOne.getBaseItem(itemID);
			ItemSlot slot = new ItemSlot();
			slot.createID(baseItem.ID, num);
			int sum = hero.itemBag.getItemCount(itemID, true);
			if (num > 0)
			{
				GameUI.theOne.pickItemListWnd.addPickItemInfo(slot);
				// Each pass adds a single item, so a count of 3 makes three addItem calls; the
				// return value is only compared against LEVEL_NOT_ENOUGH and never ends the loop
				// early.
				while (num > 0)
				{
					num -= 1;
					if ((int)hero.addItem(itemID) == (int)Inventory.ERROR.LEVEL_NOT_ENOUGH)
					{
						ItemNight itn = (ItemNight)baseItem;
						_ = itn.sub;
					}
					sum = hero.itemBag.getItemCount(itemID, true);
				}
			}
			else
			{
				// Removal passes -num, so a count of -2 asks to delete 2 and a count of 0 asks to
				// delete 0.
				GameUI.theOne.pickItemListWnd.addReturnItemInfo(slot);
				hero.delBackpackItemID(itemID, -num);
			}
			GameUI.theOne.quickItemWnd._update();
			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{

		}
		public override string getInfo()
		{
			int num = getParamInt(1);
			BaseItem bt = ItemTable.theOne.getBaseItem(getParamInt(0));
			if (bt != null)
			{
				if (num < 0)
					return "刪除物品 : " + bt.name + " " + num;
				else
					return "加入物品 : " + bt.name + " " + num;
			}
			else
			{
				return "加入物品 ? : " + getParamInt(0);
			}
		}
		public override void write(BinWriter io)
		{
			base.write(io);
			byte empty = 0;
			io.write(empty);
		}
		public override void read(BinReader io)
		{
			base.read(io);
			byte empty;
			io.read(out empty);
		}
	}

}
