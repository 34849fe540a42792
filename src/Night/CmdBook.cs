/*
 * Script command that opens the book window with a text ID taken from its parameter and waits
 * until that window is done before advancing. A comma-separated list is shown in rotation across
 * runs, a semicolon-separated list is picked at random, and any other text is used as is. The
 * rotation offset lives on this command instance, so it persists between executions of the same
 * command.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdBook : ScriptCmd
	{
		private const float SELECTION_WIDTH_RATE = 0.7f;

		private ScriptCmd[] vSelectCmd = new ScriptCmd[0];

		private int curDialogOffset = 0;


		public CmdBook()
		{
			addParamStr("編號");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override bool isClickExtLink(Point mousePos, ref int extLinkOffset)
		{
			Box selectBox = new Box();
			for (int i = 0; i < vSelectCmd.Length; ++i)
			{
				if (getSelectBox(i).isClick(mousePos))
				{
					extLinkOffset = i;
					return true;
				}
			}
			return false;
		}
		public override void linkExtCmd(ScriptCmd cmd, int offset)
		{
			if (cmd == this)
				return;

			vSelectCmd[offset] = cmd;
		}
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string dialog = (string)vParam[0];
			if (dialog.IndexOf(",") >= 0)
			{
				string[] del = { "," };
				string[] dialog_queue = dialog.Split(del, System.StringSplitOptions.None);
				// The modulo wraps the stored offset before use: with "a,b,c" successive runs show
				// a, b, c, a; commas are tested first, so a string with both separators is split
				// only on commas.
				curDialogOffset = curDialogOffset % dialog_queue.Length;
				dialog = dialog_queue[curDialogOffset];
				curDialogOffset += 1;
			}
			else if (dialog.IndexOf(";") >= 0)
			{
				string[] del = { ";" };
				string[] dialog_queue = dialog.Split(del, System.StringSplitOptions.None);
				// The int overload of Random.Range excludes the upper bound, so every index from 0
				// to Length-1 can be drawn.
				int over = Random.Range(0, dialog_queue.Length);
				dialog = dialog_queue[over];
			}

			GameUI.theOne.openBookWnd(dialog);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			if (GameUI.theOne.isInDialogSelect() == true)
			{
				//...now showing "dialog options"
				//se不去啟動下個cmd，就可以保持現狀態不斷的循環update
				//["dialog options" wnd will change th status of "writeWnd" ]
			}
			else
			{
				// A forced close ends the script by starting null instead of continuing to
				// nextCmd.
				if (GameUI.theOne.bookWnd.bForceClose == true)
				{
					se.beginCmd(null, localVT);
				}
				else
				{
					se.beginCmd(this.nextCmd, localVT);
				}
			}
		}
		public override string getInfo()
		{
			return "文本 : " + (string)vParam[0];
		}
		private Box getSelectBox(int offset)
		{
			Box selectBox = new Box();
			selectBox.size = getBoxSize();
			selectBox.pos = topCenter;
			selectBox.pos.y += selectBox.size.y;
			selectBox.pos.y += selectBox.size.y * offset;
			return selectBox;
		}
		public override void drawExtLinkLine(Talribex.Editor.Canvas canvas, Point mousePos, int extLinkOffset)
		{
			Box selectBox = getSelectBox(extLinkOffset);
			selectBox.pos.y += selectBox.size.y / 2.0f;
			canvas.line(selectBox.pos, mousePos, Color.red);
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
