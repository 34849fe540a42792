/*
 * Script command that passes four x values to the main hero's enableCameraWall and moves on one
 * frame later. preWork reads the four floats and makes the call but does not advance; the first
 * work call advances. The editor text reports off when all four values are 0 and on otherwise.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CmdRectWall : ScriptCmd
    {
        public CmdRectWall()
        {
            addParamFloat(0);   // StartLeftX
            addParamFloat(0);   // StartRightX
            addParamFloat(0);   // LeftWallX
            addParamFloat(0);   // RightWallX
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            float f1 = getParamFloat(0);
            float f2 = getParamFloat(1);
            float f3 = getParamFloat(2);
            float f4 = getParamFloat(3);
            // Precondition: the main object is a Hero, because the as-cast result is used without
            // a null check.
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;

            hero.enableCameraWall(f1, f2, f3, f4);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // Advances on the first work frame after preWork, with no condition.
            se.beginCmd(nextCmd, localVT);
        }

        public override string getInfo()
        {
            float startLeftX = getParamFloat(0);
            float startRightX = getParamFloat(1);
            float leftWallX = getParamFloat(2);
            float rightWallX = getParamFloat(3);

            // Any nonzero value gives "on": e.g. 0, 0, 0, 5 shows "限制空間:on", while four zeros show
            // "限制空間:off".
            if (startLeftX == 0 &&
                startRightX == 0 &&
                leftWallX == 0 &&
                rightWallX == 0 )
            {
                return "限制空間:off";
            }
            return "限制空間:on";
        }


        // 存檔
        override public void write(BinWriter io)
        {
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io)
        {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }

} // namespace Night
