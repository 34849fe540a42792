/*
 * Script command that limits the hero's camera to a rectangle given as xMax, xMin, yMax, yMin, or
 * removes the limit when all four are zero. It applies the change in preWork and advances on the
 * first work update.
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
	public class CmdCameraRange : Talribex.Script.ScriptCmd
	{
		public CmdCameraRange()
		{
			addParamFloat(0);
			addParamFloat(0);
			addParamFloat(0);
			addParamFloat(0);
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			float xMax = getParamFloat(0);
			float xMin = getParamFloat(1);
			float yMax = getParamFloat(2);
			float yMin = getParamFloat(3);

			Hero hero = (Hero)Game.theOne.curStage.getMainObj();
			// All four must be exactly zero to disable; any single nonzero value, such as xMax 50
			// with the rest 0, enables a range that uses those zeros as bounds.
			if ((xMax == 0) && (xMin == 0) && (yMax == 0) && (yMin == 0))
			{
				hero.disableCameraRange(true);
			}
			else
			{
				hero.enableCameraRange(xMax, xMin, yMax, yMin);
			}
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			se.beginCmd(this.nextCmd, localVT);
		}
		public override string getInfo()
		{
			float xMax = getParamFloat(0);
			float xMin = getParamFloat(1);
			float yMax = getParamFloat(2);
			float yMin = getParamFloat(3);
			if ((xMax == 0) && (xMin == 0) && (yMax == 0) && (yMin == 0))
			{
				return "攝影機正常範圍";
			}
			else
			{
				return "攝影機限制範圍";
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
