/*
 * Script command that counts how many of one item ID the hero has equipped and stores that count
 * as text in the shared variable "裝備數量", then advances immediately.
 */
using UnityEngine;
using Talribex;
using Talribex.Item;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdEquipCount : Talribex.Script.ScriptCmd
	{
		public CmdEquipCount()
		{
			addParamInt(50);
		}

		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			Hero hero = (Hero)Game.theOne.curStage.getMainObj();

			int itemID = getParamInt(0);
			int sum = hero.equipments.getItemCount(itemID);
			// The count is passed as a string, so 2 becomes "2", unlike CmdCollectItem, which
			// stores its total as an int.
			ScriptVM.shareVT.setVarAdd("裝備數量", sum.ToString());
			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{

		}
		public override string getInfo()
		{
			BaseItem baseItem = ItemTable.theOne.getBaseItem(getParamInt(0));
			if (baseItem != null)
				return "裝備數量 : " + baseItem.name;
			else
				return "裝備數量 ? : " + getParamInt(0);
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
