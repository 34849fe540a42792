/*
 * Script command that adds a note to the note window, using the ID in parameter 0, and then starts
 * nextCmd at once. It also has helpers that lay out rows under the node and draw a link line in
 * the editor.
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
    public class CmdNote : ScriptCmd
    {

        public CmdNote()
        {
            addParamStr("編號");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }


        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // The ID is taken from vParam[0] by cast; getInfo shows the same value after its
            // label.
            string noteID = (string)vParam[0];
            GameUI.theOne.noteWnd.addNote(noteID, true);
            se.beginCmd(nextCmd, localVT);            
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            return "筆記 : " + (string)vParam[0];
        }

        /// <summary>
        /// Offset 0 starts one box height, 20 units, below topCenter, and each later offset adds
        /// another 20.
        /// </summary>
        private Box getSelectBox(int offset)
        {
            Box box = new Box();
            box.size = getBoxSize();
            box.pos = topCenter;
            box.pos.y += box.size.y;
            box.pos.y += box.size.y * offset;
            return box;
        }

        /// <summary>
        /// Draws a red line from the chosen row to the mouse position.
        /// </summary>
        public override void drawExtLinkLine(Canvas canvas, Point mousePos, int extLinkOffset)
        {
            Box extBox = getSelectBox(extLinkOffset);
            // Shifting by half a box height puts the line's start at the row's vertical center.
            extBox.pos.y += extBox.size.y / 2.0f;
            canvas.line(extBox.pos, mousePos, Color.red);
        }

        /// <summary>
        /// The single version byte written here must match the one consumed in read.
        /// </summary>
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
