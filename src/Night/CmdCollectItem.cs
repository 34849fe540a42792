/*
 * Script command that takes back items listed by ID from the hero, one of each, and records what
 * was returned in quest variables. It builds a Y/N flag string per listed item, keeping earlier
 * stored flags for items not held now, writes the total held count to the shared variable "物品數量",
 * and adds that total to a quest counter.
 */
using UnityEngine;
using Talribex;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdCollectItem : Talribex.Script.ScriptCmd
	{
		public CmdCollectItem()
		{
			addParamStr("編號0,編號1,編號2...");
			addParamStr("任務變數(總歸還數量)");
			addParamStr("任務變數(每個歸還狀態)");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			Hero hero = (Hero)Game.theOne.curStage.getMainObj();

			string[] idStr = null;
			string questVarName = null;
			var questName = getParamStr(0);
			var temp = getParamStr(1);
			var temp2 = getParamStr(2);
			Quest lastQuest = null;
			string lastQuestTable = null;
			if (temp2 == null)
				lastQuestTable = "??????????????????";
			else
			{
				// Parameter 3 has the form quest.variable: the part before the dot picks the quest
				// and the part after it names the stored flag string.
				idStr = temp2.Split('.');
				lastQuest = ScriptVM.questTable.getQuest(idStr[0]);
				if (idStr.Length >= 2)
				{
					questVarName = idStr[1];
					lastQuestTable = lastQuest.varTable.getVarString(questVarName);
				}
			}
			string newFlag = "";
			idStr = questName.Split(',');
			int sumAmount = 0;
			for (int i = 0; i < idStr.Length; ++i)
			{
				int itemID = Parse.Int(idStr[i]);
				int num = hero.itemBag.getItemCount(itemID, true);
				if (num > 0)
					newFlag += "Y";
				else if (lastQuestTable != null)
				{
					// Pads the old flags with 'N' until index i exists, so an item with no stored
					// flag counts as not returned; old "Y" with i = 2 becomes "YNN" and yields
					// 'N'.
					for (; i >= lastQuestTable.Length; lastQuestTable += 'N')
					{
					}
					newFlag += lastQuestTable[i];
				}
				hero.delBackpackItemID(itemID, 1);
				sumAmount += num;

			}

			if (lastQuest != null)
			{
				lastQuest.varTable.setVar(questVarName, newFlag);
			}

			ScriptVM.shareVT.setVar("物品數量", sumAmount);

			idStr = temp.Split('.');
			lastQuest = ScriptVM.questTable.getQuest(idStr[0]);
			if (idStr.Length >= 2)
			{
				int oldAmout = lastQuest.varTable.getVarInt(idStr[1]);
				lastQuest.varTable.setVarAdd(idStr[1], oldAmout + sumAmount);
			}

			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{

		}
		public override string getInfo()
		{
			return "歸還物品";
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
