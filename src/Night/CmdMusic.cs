/*
 * Script command that changes the background music and moves on at once. Parameter 0 picks the
 * action. "淡出" starts a stepwise volume drop, "無音樂" or empty text stops the music, and "場景音樂"
 * replays the stage's own music. Any other text is treated as a file name and played at the volume
 * in parameter 1, with parameter 2 choosing the loop mode.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Script;
using Talribex.Time;
using Talribex.Editor;
using Talribex.Render;
using Talribex.Effect;


namespace Night
{
	public class CmdMusic : ScriptCmd
	{

		public CmdMusic()
		{
			addParamStr("音樂檔名/無音樂/場景音樂/淡出");
            addParamFloat(1.0f); //音量
			addParamFloat(0.0f); //秒數
		}

		public override Point getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}

		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string soundName = getParamStr(0);
            float volume = getParamFloat(1);
            float circleSec = getParamFloat(2);
			// Empty text is handled here, before the named actions, and stops the music just as
			// "無音樂" does.
			if ( soundName != "" )
			{
				if ( soundName == "淡出" )
				{
					MusicMan.BeginStepLowerVolume();
				}
				else
				if ( soundName == "無音樂" )
				{
					MusicMan.StopMusic();
				}
				else
				if (soundName == "場景音樂")
				{
					Game.theOne.curStage.playMusic();
				}
				else
				if ( circleSec > 0.0f )
				{
					MusicMan.PlayMusic(MusicMan.MODE.A_ONCE_B_LOOP,
										soundName, volume, true, circleSec);
				}
				else
				{
					MusicMan.PlayMusic(MusicMan.MODE.FULL_LOOP,
										soundName, volume, true, circleSec);
				}
			}
			else
			{
				MusicMan.StopMusic();
			}

			se.beginCmd(nextCmd, localVT);
		}

		public override void work(ScriptEvent se, VarTable localVT)
		{

		}

		public override	string	getInfo()
		{
			string soundName = getParamStr(0);
			if (soundName != "")
			{
				return "音樂:" + soundName;
			}
            else
            {
				return "無音樂";
			}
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

            // Scripts saved when this command had two parameters get a third one, 0, appended.
            // getParamFloat(2) then has a value to read, and FULL_LOOP is chosen.
            if (getParamCount() == 2)
            {
                addParamFloat(0.0f);
            }
		}
	}
}
