/*
 * Script command that moves a stage object, found by name, to the coordinates in its two float
 * parameters, then lets the script go on at once. An empty name picks the stage's main object.
 * NPCs get the position through setSavePos, heroes through setPos followed by resetLastOnGround,
 * and other objects through setPos alone. The saved form is the base data plus one reserve byte.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Item;
using UnityEngine;

namespace Night
{
    public class CmdObjPos : ScriptCmd
    {
        /// <summary>
        /// Parameter order is name, x, y; preWork and getInfo read them back by index 0, 1 and 2.
        /// </summary>
        public CmdObjPos()
        {
            addParamStr("名稱");
            addParamFloat(10);
            addParamFloat(11);
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string name = getParamStr(0);
            // 空白 = 主角 
            StageObj so;
            // An empty name selects the main object instead of a named lookup.
            if (name == "") {
                so = Game.theOne.curStage.getMainObj();
            } else {
                so = Game.theOne.curStage.getObjInName(name);
            }

            // When no object is found nothing moves, but the script still advances below.
            if (so != null) {
                float x = getParamFloat(1);
                float y = getParamFloat(2);
                if( so is NPC ) {
                    (so as NPC).setSavePos(x, y);
                } else if (so is Hero) {
                    so.setPos(x, y);
                    (so as Hero).resetLastOnGround();
                } else {
                    so.setPos(x, y);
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
            float x = getParamFloat(1);
            float y = getParamFloat(2);
            // The editor text shows "主角" for an empty name, e.g. name "" with 10 and 11 gives
            // "主角位置:10,11".
            if (name == "")
            {
                name = "主角";
            }
            return name + "位置:" + x + "," + y;
        }


        // 存檔
        override public void write(BinWriter io)
        {
            base.write(io);
            // One reserve byte follows the base data; read must consume the same byte so the
            // stream stays in step.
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
