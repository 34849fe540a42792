/*
 * Script command that brings the main hero to rest before the script goes on. preWork and work run
 * the same check. On ground or an object, the hero is held in "站立" and the script advances once
 * keepAct reports that action. In the air, the hero is held in "跳躍/往下" with its extra air force
 * cleared, and the check repeats each frame until the hero lands.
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
    public class CmdStopMove : ScriptCmd
    {
        public CmdStopMove()
        {
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // 地面不能動 
            if (hero.bOnGroundOrObj)
            {
                // keepAct returns the action now in force; comparing its name tells whether the
                // switch took, and if it did not, work tries again next frame.
                if (hero.actSys.keepAct("站立").name == "站立")
                {
                    se.beginCmd(nextCmd, localVT);
                }
            }
            else
            {
                hero.actSys.keepAct("跳躍/往下");
                // The extra air force is cleared on every airborne frame, not just once.
                hero.clearExtAirForce();
            }

        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // Precondition: the main object is a Hero, because the as-cast result is used without
            // a null check.
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // 地面不能動 
            if (hero.bOnGroundOrObj)
            {
                if (hero.actSys.keepAct("站立").name == "站立")
                {
                    se.beginCmd(nextCmd, localVT);
                }
            } else
            {
                hero.actSys.keepAct("跳躍/往下");
                hero.clearExtAirForce();
            }
        }

        public override string getInfo()
        {
            return "主角停止移動";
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
