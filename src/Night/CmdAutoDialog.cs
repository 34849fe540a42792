/*
 * Script command that starts the automatic dialog through GameUI with a dialog ID and loop count,
 * then advances at once; an empty ID is labeled as closing it. It also carries editor hooks for
 * extra link slots stacked below its box, indexed into vSelectCmd.
 */
using UnityEngine;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdAutoDialog : ScriptCmd
	{
		private const float SELECTION_WIDTH_RATE = 0.7f;

		private ScriptCmd[] vSelectCmd = new ScriptCmd[0];

		public CmdAutoDialog()
		{
			addParamStr("編號");
			addParamInt(0);
		}

		public override Point getBoxSize() { return new Point(140, 20); }
		/// <summary>
		/// Returns the first slot whose box contains the mouse, writing that slot's index to
		/// extLinkOffset.
		/// </summary>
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
			int loopCount = getParamInt(1);

			GameUI.theOne.openAutoDialog(dialog, loopCount);

			se.beginCmd(this.nextCmd, localVT); 
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
		}
		public override string getInfo()
		{
			string dialog = (string)vParam[0];
			int loopCount = getParamInt(1);
			if (dialog == "")
			{
				return "關閉自動對話";
			}
			else
			{
				// A loop count of 0 gets no count in the label, while a count of 3 appends "3次".
				if (loopCount == 0)
				{
					return "自動對話 : " + dialog + ", 循環 ";
				}
				else
				{
					return "自動對話 : " + dialog + ", " + loopCount + "次";
				}
			}
		}
		/// <summary>
		/// Slot boxes begin one box height below topCenter and step down one height per index; with
		/// the 20-unit height, slot 2 sits 60 units below topCenter.
		/// </summary>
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
