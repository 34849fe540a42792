/*
 * Script command that adds its integer parameter to the hero's money, shows the amount in the
 * pickup list window and moves on at once; a negative value subtracts.
 */
using UnityEngine;
using Talribex;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night {
	public class CmdAddMoney : Talribex.Script.ScriptCmd
	{
		public CmdAddMoney()
		{
			addParamInt(0);
		}

		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			Hero hero = Game.theOne.curStage.getMainObj() as Hero;
			int num = getParamInt(0);
			hero.unitAttr.money += num;
			GameUI.theOne.pickItemListWnd.addPickMoneyInfo(num);
			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{

		}
		public override string getInfo()
		{
			int num = getParamInt(0);
			// Negative amounts are shown by magnitude, so -30 reads as "金錢 - 30" rather than
			// carrying a double sign.
			if (num >= 0)
				return "金錢 + " + num;
			else
				return "金錢 - " + (-num);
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
