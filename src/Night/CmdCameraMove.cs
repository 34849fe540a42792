/*
 * Script command that frees the camera and glides it toward a target at a set speed, advancing
 * once it arrives. preWork resolves the target once from the string parameter and stores it in
 * fields; work runs every update, recomputes the destination plus offset, steps the camera and
 * applies the position.
 */
using UnityEngine;
using Talribex;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;
using System;

namespace Night

{
	public class CmdCameraMove : Talribex.Script.ScriptCmd
	{
		private enum TYPE
		{
			MAIN_OBJ, OBJ, POS,
		}

		private TYPE type;
		private StageObj targetObj;
		private Point targetPos;
		private Point offset;
		private float moveSpeed = 10;

		public CmdCameraMove()
		{
			addParamStr("");
			addParamFloat(0);
			addParamFloat(0);
			addParamFloat(0);
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			targetObj = null;
			if (name == "")
			{
				targetObj = (StageObj)Game.theOne.curStage.getMainObj();
				type = TYPE.MAIN_OBJ;
			}
			else
			{
				targetObj = (StageObj)Game.theOne.curStage.getObjInName(name);
				if (targetObj != null)
				{
					type = TYPE.OBJ;
				}
				else
				{
					// A name that matches no object is read as "x,y", so "12.5,3" targets (12.5,
					// 3); too few parts or an unparsable number falls back to the main object.
					string[] posStr = name.Split(',');
					try
					{
						targetPos.x = Parse.Float(posStr[0]);
						targetPos.y = Parse.Float(posStr[1]);
						type = TYPE.POS;
					}
					catch
					{
						targetObj = (StageObj)Game.theOne.curStage.getMainObj();
						type = TYPE.MAIN_OBJ;
					}
				}
			}
			offset.x = getParamFloat(1);
			offset.y = getParamFloat(2);
			moveSpeed = getParamFloat(3);

			Game.theOne.curStage.camera.bFreeMove = true;
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			Point curPos = Game.theOne.curStage.camera.curPos;
			Point targetPos = new Point();
			//設定目的座標
			if (type == TYPE.POS)
			{
				targetPos = this.targetPos;
				targetPos.x += offset.x;
				targetPos.y += offset.y;
			}
			else
			{
				// Object targets are read every update, so the camera follows an object that
				// moves.
				targetPos = targetObj.pos;
				targetPos.x += offset.x;
				targetPos.y += offset.y;
			}
			// The step is moveSpeed times frame time, so speed 10 at 0.02 s allows 0.2 units this
			// update; the position is applied even on the frame that advances.
			if (curPos.moveTo(targetPos, moveSpeed * Time.deltaTime) == true)
			{
				se.beginCmd(this.nextCmd, localVT);
			}
			Game.theOne.curStage.camera.setPosWithShake(curPos);
			Game.theOne.curStage.camera.makeLayerScrollCamera();
		}
		public override string getInfo()
		{
			string name = getParamStr(0);
			if (name == "")
			{
				return "攝影機移動:主角";
			}
			else
			{
				return "攝影機移動:" + name;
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
