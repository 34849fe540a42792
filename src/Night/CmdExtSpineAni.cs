/*
 * Script command that, when the named stage object is an NPC, plays an extra spine animation pair
 * from a prefab at an offset, then holds the script for a set number of seconds. preWork reads the
 * parameters, starts the animation and arms waitClock. work advances that clock each frame and
 * starts nextCmd once it ends. If the name matches no object, preWork logs it and advances at once
 * without arming the clock.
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
	public	class	CmdExtSpineAni : ScriptCmd
	{
		public	CmdExtSpineAni()
		{
			addParamStr("物件名稱");
			addParamStr("prefab路徑名稱");
			// Parameter 2 must hold two names split by a comma; preWork reads index 0 and 1 of the
			// split.
			addParamStr("動畫名稱A,動畫名稱B");
            // Parameter 3 holds three comma-separated numbers, read in order as dx, dy and z.
            addParamStr("dx, dy, z");
			addParamFloat(1.0f);
		}

		public	override	Point	getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}

		/// <summary>
		/// Shared by preWork and work; it is set and restarted on each run, so the same instance
		/// can run again.
		/// </summary>
		private	Clock	waitClock = new Clock(1.0f);


		public	override	void	preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			StageObj obj = Game.theOne.curStage.getObjInName(name);
			if ( obj == null )
			{
				UnityEngine.Debug.Log("CmdExtSpineAni fail : " + name);
				se.beginCmd(nextCmd, localVT);
				return;
			}

            if (obj is NPC)
            {
                string spineAssetName = getParamStr(1);

                string[] vAniName = getParamStr(2).Split(',');

                string[] xyz = getParamStr(3).Split(',');
                float dx = Parse.Float(xyz[0]);
                float dy = Parse.Float(xyz[1]);
                float z = Parse.Float(xyz[2]);

                NPC objNPC = (NPC)obj;

                objNPC.playExtSpineAni(spineAssetName, vAniName[0], vAniName[1], dx, dy, z);
            }

            // The wait applies even when the object is not an NPC, so a non-NPC still delays the
            // script by parameter 4.
            float second = getParamFloat(4);
            waitClock.set(second);
            waitClock.restart();
        }

		public	override	void	work(ScriptEvent se, VarTable localVT)
		{
			waitClock.work(Time.deltaTime);
			if ( waitClock.bEnd )
			{
				se.beginCmd(nextCmd, localVT);
			}
		}

		public	override	string	getInfo()
		{
			string aniName = getParamStr(1);
			return "ExtSpineAni : + " + aniName;
		}

		public	override	void	write(BinWriter io)
		{
			base.write(io);

			// One version byte follows the base data here and must be matched by the read in read.
			if (true)
			{
				byte ver = 0;
				io.write(ver);
			}
		}

		public	override	void	read(BinReader io)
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
