/*
 * Script command that turns a stage object toward a direction or another object, then starts
 * nextCmd at once. An empty name in parameter 0 targets the main object. Parameter 1 can be empty
 * to face the main object, "LEFT" or "RIGHT" to set bFaceRight directly, or another object's name
 * to face that object. A missing object turns nothing, and the command still advances.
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
    public class CmdObjFace : ScriptCmd
	{
		public CmdObjFace()
		{
			addParamStr("名稱");
            addParamStr("名稱,LEFT,RIGHT");
		}

		public override Point getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}

		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
            StageObj obj;
            if ( name == "" )
            {
                obj = Game.theOne.curStage.getMainObj();
            }
            else
            {
                obj = Game.theOne.curStage.getObjInName(name);
            }

            // An NPC calls useSavePos before any facing change, whatever parameter 1 holds.
            if (obj is NPC)
            {
                ((NPC)obj).useSavePos();
            }

            string faceTo = getParamStr(1);
            // An empty target means facing the main object; if the name is empty too, the main
            // object is asked to face itself.
            if (faceTo == "")
            {
                if (obj != null)
                {
                    obj.faceTo(Game.theOne.curStage.getMainObj());
                }
            }
            else if (faceTo == "LEFT")
            {
                if (obj != null)
                {
                    obj.bFaceRight = false;
                }
            }
            else if (faceTo == "RIGHT")
            {
                if (obj != null)
                {
                    obj.bFaceRight = true;
                }
            }
            else
            {
                // Any other text is looked up as an object name. The default "名稱,LEFT,RIGHT"
                // matches no keyword, so an unedited command looks up an object by that whole
                // string.
                StageObj faceToObj = Game.theOne.curStage.getObjInName(faceTo);
                // If either object is missing, nothing turns.
                if ( faceToObj != null && obj != null )
                {
                    obj.faceTo(faceToObj);
                }
            }

			se.beginCmd(nextCmd, localVT);
		}

		public override void work(ScriptEvent se, VarTable localVT)
		{
			
		}

		public override string getInfo()
		{
			string name = getParamStr(0);
            string faceTo = getParamStr(1);
			if ( name == "" )
			{
				name = "主角";
            }
            // An empty target is labelled "主角", matching preWork turning toward the main object.
            if ( faceTo == "" )
            {
                faceTo = "主角";
            }
			return name + "面向:" + faceTo;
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
