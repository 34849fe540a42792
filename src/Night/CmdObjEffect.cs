/*
 * Script command that spawns an effect prefab on a stage object and moves on at once. An empty
 * name targets the main object. Parameters 2 and 3 scale the effect, and parameters 4 and 5 offset
 * it from the object's position. When a named object is missing, the command logs it and spawns
 * nothing.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Time;
using Talribex.Editor;
using Talribex.Render;
using Talribex.Effect;
using Talribex.Sound;
namespace Night
{
	public class CmdObjEffect : ScriptCmd
	{
		public CmdObjEffect()
		{
			addParamStr("物件名稱");
			addParamStr("prefab路徑名稱");
			addParamFloat(3);
			addParamFloat(1);
			addParamFloat(0);
			addParamFloat(0);
		}

		public override Point getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}

		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			string effectName = getParamStr(1);

			StageObj obj = null;
			if ( name == "" )
			{
				// The main object goes through a direct cast; the obj != null tests below decide
				// whether anything is spawned.
				obj = (StageObj)Game.theOne.curStage.getMainObj();
			}
			else
			{
				obj = (StageObj)Game.theOne.curStage.getObjInName(name);
				if (obj == null)
				{
					UnityEngine.Debug.Log("CmdObjEffect no obj : " + name);
				}
			}

			float scaleX = getParamFloat(2);
			float scaleY = getParamFloat(3);
			float x = getParamFloat(4);
			float y = getParamFloat(5);
			if ( obj != null )
			{
				// Offsets are relative: an object at (100, 20) with an offset of (0, 5) puts the
				// effect at (100, 25).
				x += obj.pos.x;
				y += obj.pos.y;
			}
			if (obj != null)
			{
				// The goEffect from the added effect is passed straight to UpdateSoundVolume.
				EffectInfo.UpdateSoundVolume(EffectMan.AddEffectInternal(effectName, scaleX, scaleY,
								new Point(x, y), -2, EffectInfo.FLIP.NULL).goEffect);
			}

			se.beginCmd(nextCmd, localVT);
		}

		public override void work(ScriptEvent se, VarTable localVT)
		{

		}

		public override string getInfo()
		{
			string name = getParamStr(0);
			if (name == "")
			{
				// Only the label shows "主角" for an empty name; the parameter itself stays empty.
				name = "主角";
			}
			string effectName = getParamStr(1);
			return "物件特效 : " + name + ", " + effectName;
		}

		public override void write(BinWriter io)
		{
			base.write(io);

			if (true)
			{
				byte ver = 0;
				io.write(ver);
			}
		}

		public override void read(BinReader io)
		{
			base.read(io);

			if (true)
			{
				byte ver;
				io.read(out ver);
			}
		}
	}
}
