/*
 * Script command that performs one of several autosave actions chosen by a string parameter, then
 * either continues with the next command or ends the script.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdAutoSave : Talribex.Script.ScriptCmd
	{
		public CmdAutoSave()
		{
			addParamStr("正常/給醫生封印/打倒烏鴉王");
		}

		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string saveType = getParamStr(0);
			// An empty parameter counts as the normal autosave.
			if(saveType == "正常" || saveType == "")
			{
				Game.theOne.writeAutoSlotGame(false);
				se.beginCmd(nextCmd, localVT);
			}
			else if(saveType == "給醫生封印")
			{
				// Passing null ends this script before returning to the main title, so no later
				// command runs.
				se.beginCmd(null, localVT);
				Game.theOne.toMainTitle(MainTitleWnd.TO_MAIN_TITLE.FAKE_END_NO_STAFF);
			}
			else if(saveType == "打倒烏鴉王")
			{
				Game.theOne.writeAutoSlotGame(null, new Point(194, 128), false);
				se.beginCmd(nextCmd, localVT);
			}
			else
			{
				// Unknown values only log and continue, so the script goes on without saving.
				Debug.Log("CmdAutoSave : unknow param");
				se.beginCmd(nextCmd, localVT);	
			}
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
		}
		public override string getInfo()
		{
			return "自動存檔 : " + getParamStr(0);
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
