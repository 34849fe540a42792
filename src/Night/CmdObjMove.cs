/*
 * Script command that moves an object along x to a target and holds the script until the object
 * arrives. preWork resolves the object, starts NPC movement and records the direction in
 * bMoveRight. work runs each frame: it sets forced move control, faces the object, and keeps the
 * moving action until pos.x reaches or passes the target. On arrival it starts nextCmd, plays "站立"
 * and clears the flag. Arrival is judged on x alone.
 */
using UnityEngine;
using Talribex.ActSystem;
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
    public class CmdObjMove : ScriptCmd
	{

		public CmdObjMove()
		{
			addParamStr("名稱");
			// Parameter 1 is the target x, compared with pos.x in preWork and on every frame in
			// work.
			addParamFloat(10);
            addParamFloat(10);
            addParamFloat(4);
            addParamStr("動畫名稱");
		}

		public override Point getBoxSize()
		{
			return new Point(140.0f, 20.0f);
		}

        private bool bMoveRight = false;
        /// <summary>
        /// Set in preWork and used by work each frame, so work depends on preWork having run first.
        /// </summary>
        private StageActObj moveObj = null;

		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			if ( name == "" )
			{
				// Direct casts, so the object must be a StageActObj; a missing name yields null,
				// which is handled below.
				moveObj = (StageActObj)Game.theOne.curStage.getMainObj();
			}
			else
			{
				moveObj = (StageActObj)Game.theOne.curStage.getObjInName(name);
			}
            // With no object, the command advances at once instead of moving.
            if ( moveObj == null )
            {
                se.beginCmd(nextCmd, localVT);
                return;
            }

            if (moveObj is NPC)
            {
                ((NPC)moveObj).beginMove(getParamStr(4), getParamFloat(3));
            }

            float moveToPosX = getParamFloat(1);
            // The direction is fixed here. Going from x 5 to a target of 10 makes bMoveRight true,
            // and work stops once x is 10 or more.
            bMoveRight = (moveObj.pos.x < moveToPosX);
		}

		public override void work(ScriptEvent se, VarTable localVT)
		{
			float moveToPosX = getParamFloat(1);

            // Set on every frame of the walk and cleared only on arrival.
            AE_Control.bForceMoveControl = true;

            if (moveObj is NPC)
            {
                // Facing is reapplied each frame from the stored direction.
                moveObj.bFaceRight = bMoveRight;
                if (bMoveRight)
                {
                    // The comparison uses >=, so overshooting the target still counts as arrival.
                    if (moveObj.pos.x >= moveToPosX)
                    {
                        // beginCmd, the stand action and the flag reset all happen in the same
                        // frame, in that order.
                        se.beginCmd(nextCmd, localVT);
                        moveObj.actSys.startAct("站立");
                        AE_Control.bForceMoveControl = false;
                    }
                    else
                    {
                        // NPCs keep "移動"; the non-NPC branch below keeps "對話/跑步" instead.
                        moveObj.actSys.keepAct("移動");
                    }
                }
                else
                {
                    if (moveObj.pos.x <= moveToPosX)
                    {
                        se.beginCmd(nextCmd, localVT);
                        moveObj.actSys.startAct("站立");
                        AE_Control.bForceMoveControl = false;
                    }
                    else
                    {
                        moveObj.actSys.keepAct("移動");
                    }
                }
            }
            else
            {
                moveObj.bFaceRight = bMoveRight;
                if (bMoveRight)
                {
                    if (moveObj.pos.x >= moveToPosX)
                    {
                        se.beginCmd(nextCmd, localVT);
                        moveObj.actSys.startAct("站立");
                        AE_Control.bForceMoveControl = false;
                    }
                    else
                    {
                        // Non-NPC objects, such as the main object, are held in "對話/跑步" until they
                        // reach the target.
                        moveObj.actSys.keepAct("對話/跑步");
                    }
                }
                else
                {
                    if (moveObj.pos.x <= moveToPosX)
                    {
                        se.beginCmd(nextCmd, localVT);
                        moveObj.actSys.startAct("站立");
                        AE_Control.bForceMoveControl = false;
                    }
                    else
                    {
                        moveObj.actSys.keepAct("對話/跑步");
                    }
                }
            }
        }

        public override string getInfo()
        {
            string name = getParamStr(0);
            float moveToPosX = getParamFloat(1);
            float moveToPosY = getParamFloat(1);
            if (name == "")
            {
                name = "主角";
            }
            return name + "移動:" + moveToPosX + "," + moveToPosY;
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
