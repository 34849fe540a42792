/*
 * Script command that makes a named object play an action, then waits a set number of seconds
 * before starting nextCmd. NPCs go through doNPCAni and other StageActObj objects through
 * actSys.startAct; any other kind only gets the wait. An empty name targets the object of type
 * SID.HERO. work advances waitClock each frame and moves on when it ends.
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
	public class CmdObjAct : ScriptCmd
	{

		public CmdObjAct()
		{
			addParamStr("物件名稱");
			addParamStr("動作名稱");
			addParamFloat(0);
		}

		public override Point getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}

		/// <summary>
		/// Shared by preWork and work; it is set and restarted on each run.
		/// </summary>
		private	Clock	waitClock = new Clock(1.0f);

		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			// The name lookup runs first; for an empty name its result is replaced by the hero
			// lookup below.
			StageObj obj = Game.theOne.curStage.getObjInName(name);
            if ( name == "" )
            {
                obj = Game.theOne.curStage.getObjInType(SID.HERO);
            }
			// A missing object skips the wait and advances at once.
			if ( obj == null )
			{
				UnityEngine.Debug.Log("CmdObjAct fail : " + name);
				se.beginCmd(nextCmd, localVT);
				return;
			}

			string aniName = getParamStr(1);

			// NPC is tested first, so an NPC takes doNPCAni even if it would also pass the
			// StageActObj test.
			if (obj is NPC)
			{
				((NPC)obj).doNPCAni(aniName);
			}
			else
			if (obj is StageActObj)
			{
				((StageActObj)obj).actSys.startAct(aniName);
			}

			// Parameter 2 is the wait in seconds; its default is 0.
			float time = getParamFloat(2);
			waitClock.set(time);
			waitClock.restart();
		}

		public override	void	work(ScriptEvent se, VarTable localVT)
		{
			waitClock.work(Time.deltaTime);
			if ( waitClock.bEnd )
			{
				se.beginCmd(nextCmd, localVT);
			}
		}

		public override	string	getInfo()
		{
			string objName = getParamStr(0);
			string aniName = getParamStr(1);
			return objName + " : " + aniName;
		}

		public override	void	write(BinWriter io)
		{
			base.write(io);

			if (true)
			{
				byte ver = 0;
				io.write(ver);
			}
		}

		public override	void	read(BinReader io)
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
