/*
 * A timed ExtObj that clears projectiles. Each tick until maxTime elapses, it rebuilds a rect from
 * the collider on its effect. It flags for deletion every enabled dagger, fall-arrow, oil-bottle
 * and cage-man-head object overlapping that rect, except fall arrows shot by the hero. When the
 * time runs out it fades its effect, and isEnd reports completion.
 */
using UnityEngine;
using Talribex.Effect;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.SideScroller;

namespace Night
{
    public class WindWall : ExtObj
    {
        private Clock timeClock = new Clock(10);

        public WindWall(Hero _hero, Talribex.Geometry.Point initPos, int maxTime, Talribex.Effect.EffectInfo preloadEffectInfo)
        {
            hero = _hero;

	        // The int maxTime replaces the 10 s default.
	        timeClock.setMax(maxTime);

            ExtObjMan.theOne.add(this);

            effectInfo = Talribex.Effect.EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);

            box2D = effectInfo.goEffect.GetComponent<BoxCollider2D>();
        }

        public override bool isEnd()
        {
            return timeClock.bEnd;
        }

        BoxCollider2D box2D;
        Talribex.Geometry.Rect windRect;

        Hero hero;
        Talribex.Effect.EffectInfo effectInfo;

        public bool fnObjFilter(StageObj so)
        {
            if (so.bEnable == false)
            {
                return false;
            }

            if (windRect.isOverlap(so.rect))
            {
                // Arrows fired by the hero pass through untouched.
                if (so is FallArrow)
                {
                    if ((so as FallArrow).bShootByHero)
                    {
                        return false;
                    }
                }

                // The object is only flagged here; removal is left to whoever reads bNeedDelete.
                so.bNeedDelete = true;
                return true;
            }

            return false;
        }

        public override void work(float timePass)
        {
            timeClock.work(timePass);

            if (timeClock.bEnd)
            {
                release();
                return;
            }

            // The rect is rebuilt every tick, so it tracks the collider if the effect moves.
            windRect = new Talribex.Geometry.Rect(box2D);
            int[] sidSpell = { SID.DAGGER, SID.FALL_ARROW, SID.OIL_BOTTLE, SID.CAGE_MAN_HEAD };
            Game.theOne.curStage.doObjList(sidSpell, fnObjFilter);
        }

        public override void release()
        {
            effectInfo.beginFade();
        }
    }
}
