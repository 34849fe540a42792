/*
 * Script command that plays a movie and blocks the script until the movie window is hidden. A name
 * containing "End" goes through beginEndMovie; any other name opens the movie window directly.
 * Parameter 1 is a fade-out time in seconds, stored as text and parsed here. work polls movieWnd
 * each frame and starts nextCmd once the window is no longer shown.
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
	public class CmdMovie : ScriptCmd
	{
		public CmdMovie()
		{
			addParamStr("影片檔案名稱");
			addParamStr("3");
		}

		public override Point getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}


		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string movieName = getParamStr(0);

			string strFadeOutTim = getParamStr(1);
			float fadeOutTime = 0.0f;
			// If Parse.Float throws, the exception is swallowed and fadeOutTime stays at 0, so the
			// movie still starts.
			try
			{
				fadeOutTime = Parse.Float(strFadeOutTim);
			}
			catch
			{
			}

			// IndexOf is case-sensitive and matches anywhere, so "EndA" and "TheEnd" both take
			// this path but "end" does not.
			if ( movieName.IndexOf("End") >= 0 )
			{
				Game.theOne.beginEndMovie(movieName, fadeOutTime);
			}
			else
			{
				GameUI.theOne.openMovieWnd(movieName, fadeOutTime, false);
			}
		}

		public override	void	work(ScriptEvent se, VarTable localVT)
		{
			// This also governs the End path: the command advances only once movieWnd reports not
			// shown.
			if ( ! GameUI.theOne.movieWnd.bSelfShow )
			{
				se.beginCmd(nextCmd, localVT);
			}
		}

		public override	string	getInfo()
		{
			string movieName = getParamStr(0);
			return "影片 : " + movieName;
		}

		/// <summary>
		/// Rows stack under the node. With a 20-unit box, offset 0 starts 20 units below topCenter
		/// and offset 1 starts 40 units below.
		/// </summary>
		private	Box	getSelectBox(int offset)
		{
			Box box = new Box();
			box.size = getBoxSize();
			box.pos = topCenter;
			box.pos.y += box.size.y;
			box.pos.y += box.size.y * offset;
			return	box;
		}


		public	override	void	drawExtLinkLine(Canvas canvas, Point mousePos, int extLinkOffset)
		{
			Box extBox = getSelectBox(extLinkOffset);
			// Moves the line start to the row's vertical middle, 10 units down for a 20-unit box.
			extBox.pos.y += extBox.size.y / 2.0f;
			canvas.line(extBox.pos, mousePos, Color.red);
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
