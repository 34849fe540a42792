/*
 * Script command that kills the hero if the hero is not already dead, then starts nextCmd in the
 * same frame. It first sets deathRevineCounter to 1, then applies a very large HP loss and a hit
 * reaction.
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
    public class CmdKillHero : ScriptCmd
    {

        public CmdKillHero()
        {
            addParamStr("無參數");
        }

        public override Point getBoxSize()
        {
            return new Point(140.0f, 20.0f);
        }

        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            // The as-cast yields null for a non-Hero main object, and the next line dereferences
            // it, so the main object must be a Hero.
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // This check stops a second run from applying damage and the hit reaction to a hero
            // who is already dead.
            if (!hero.unitAttr.bDead)
            {
                // Set first, ahead of the damage and hit calls.
                hero.deathRevineCounter = 1;
                hero.dmgHP_Hero(9999999, StageObj.LOST_HP.HIT, 99999, true);
                // The hit passes a null source and a zero point, uses the NORMAL_UP hurt type, and
                // carries the same 99999 value as the damage call.
                hero._beHitHero(null, 0,
                                Talribex.ActSystem.AE_Overlap.HURT.NORMAL_UP,
                                new Point(0.0f, 0.0f),
                                1.0f, 99999, true);
            }
            se.beginCmd(nextCmd, localVT);            
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {

        }

        public override string getInfo()
        {
            return "殺死主角";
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
