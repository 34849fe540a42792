/*
 * Script command that shows one movie subtitle and waits until the UI is no longer in dialog
 * selection. Parameter 0 may list several entries. With commas they are shown in turn on
 * successive runs, and with semicolons one is picked at random. The command also keeps an array of
 * linked commands for the editor, hit-tested and drawn as rows under the node. When the subtitle
 * window reports a forced close, beginCmd is given null instead of nextCmd.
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
    public class CmdMovieText : ScriptCmd
    {
        private const float SELECTION_WIDTH_RATE = 0.7f;

        public CmdMovieText()
        {
            addParamStr("編號");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }

        public override bool isClickExtLink(Point mousePos, ref int extLinkOffset)
        {
            Box box = new Box();
            // Rows are tested in order and the first hit wins; its index is returned through
            // extLinkOffset.
            for (int i = 0; i < vSelectCmd.Length; ++i)
            {
                box = getSelectBox(i);
                if (box.isClick(mousePos))
                {
                    extLinkOffset = i;
                    return true;
                }
            }
            return false;
        }


        public override void linkExtCmd(ScriptCmd cmd, int offset)
        {
            // Linking a command to itself is ignored.
            if (cmd == this)
            {
                return;
            }
            // offset indexes vSelectCmd directly, so it has to be below the array's length.
            vSelectCmd[offset] = cmd;
        }

        /// <summary>
        /// Slots for linked commands, one per row drawn under the node.
        /// </summary>
        private ScriptCmd[] vSelectCmd = new ScriptCmd[0];
        /// <summary>
        /// Kept between runs so comma lists rotate: with "a,b,c", successive runs show a, b, c,
        /// then a again.
        /// </summary>
        private int curDialogOffset = 0;

        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // vParam[0] is cast straight to string; it is the same text getInfo shows.
            string sound = (string)vParam[0];
            if (sound.IndexOf(",") >= 0)
            {
                string[] vSound = sound.Split(',');
                // The modulo keeps the offset in range even if the list became shorter since the
                // last run.
                curDialogOffset %= vSound.Length;
                sound = vSound[curDialogOffset];
                curDialogOffset++;
            }
            else if (sound.IndexOf(";") >= 0)
            {
                string[] vSound = sound.Split(';');
                // Range with int arguments excludes the upper bound, so any index from 0 to
                // Length-1 can be picked.
                int rndOffset = UnityEngine.Random.Range(0, vSound.Length);
                sound = vSound[rndOffset];
            }

            GameUI.theOne.openMovieText(sound);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // Polled each frame; while dialog selection is active, the command keeps waiting.
            if (!GameUI.theOne.isInDialogSelect())
            {
                if ( GameUI.theOne.movieTextWnd.bForceClose )
                {
                    // A forced close passes null instead of nextCmd, so the script does not go on
                    // to the following command.
                    se.beginCmd(null, localVT);
                    return;
                }

                se.beginCmd(nextCmd, localVT);
            }
        }

        public override string getInfo()
        {
            return "電影字幕 : " + (string)vParam[0];
        }

        private Box getSelectBox(int offset)
        {
            Box box = new Box();
            box.size = getBoxSize();
            box.pos = topCenter;
            box.pos.y += box.size.y;
            box.pos.y += box.size.y * offset;
            return box;
        }

        public override void drawExtLinkLine(Canvas canvas, Point mousePos, int extLinkOffset)
        {
            Box extBox = getSelectBox(extLinkOffset);
            extBox.pos.y += extBox.size.y / 2.0f;
            canvas.line(extBox.pos, mousePos, Color.red);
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
