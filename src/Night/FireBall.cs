/*
 * Moves a fireball effect in a straight line at constant speed, hurting the hero once on contact
 * and then exploding. The two effect templates are static and built on the first construction, so
 * all fireballs share them. Each instance adds its own effect, registers itself with ExtObjMan and
 * reports isEnd once it has hit or its life clock, created with 10, has run out.
 */
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class FireBall : ExtObj
    {
        enum MODE { MOVE, END}

        MODE mode;

		EffectInfo fireBallInfo;
        BoxCollider2D box2D;

        Point curPos;
        Point moveDir;
        float speed;

        MineTumor mineTumor;

        Hero hero;
        Clock lifeClock = new Clock(10);

        static EffectInfo preLoadFireBallInfo = null;
        static EffectInfo preLoadExplodeInfo = null;

        public FireBall(MineTumor _mineTumor, Point initPos, float initDegree, float _speed)
        {
            _init();

            mineTumor = _mineTumor;
            // A unit vector from the angle, so speed alone sets the distance per unit of time.
            moveDir.setDegreeLen(initDegree, 1f);
            speed = _speed;

            curPos = initPos;
            fireBallInfo = EffectMan.AddEffectInternal(FireBall.preLoadFireBallInfo);
			fireBallInfo.setPosition(initPos);
            box2D = fireBallInfo.goEffect.GetComponentInChildren<BoxCollider2D>();
			ExtObjMan.theOne.add(this);

            hero = (Hero)Game.theOne.curStage.getMainObj();
        }

        void _init()
        {
            if (preLoadFireBallInfo == null)
            {
                preLoadFireBallInfo = new EffectInfo();
                preLoadFireBallInfo.effectPathName = "Effect/Enemies/MineBoss/Tracking Fireball";
                preLoadFireBallInfo.maxEmitTime = 999999;
                preLoadFireBallInfo.maxLeftTime = 0.01f;
                preLoadFireBallInfo.localZ = -2.0f;
                preLoadFireBallInfo.preCreateFreeGameObject();
            }
            if (preLoadExplodeInfo == null)
            {
                preLoadExplodeInfo = new EffectInfo();
                preLoadExplodeInfo.effectPathName = "Effect/Enemies/MineBoss/Tracking Fireball_Explode";
                preLoadExplodeInfo.maxEmitTime = 0.2f;
                preLoadExplodeInfo.maxLeftTime = 0.8f;
                preLoadExplodeInfo.localZ = -2.0f;
                preLoadExplodeInfo.preCreateFreeGameObject();
            }
        }

        public override bool isEnd()
        {
            return mode == MODE.END;
        }
        void workMove(float timePass)
        {
            // The shift is direction times speed times elapsed time: a direction of (0.6, 0.8),
            // speed 5 and timePass 0.1 give (0.3, 0.4).
            Point shiftPt = this.moveDir;
            shiftPt.x = this.moveDir.x * timePass * this.speed;
            shiftPt.y = this.moveDir.y * timePass * this.speed;
            curPos.shift(shiftPt);
			fireBallInfo.setPosition(curPos);

            lifeClock.work(timePass);

            // No contact is tested while the hero is dodging, so the fireball can pass through.
            // The hit rectangle is read from the effect's box collider each frame.
            if (hero.actSys.isDodge() == false)
            {
                Talribex.Geometry.Rect rc = new Talribex.Geometry.Rect(box2D);
                if (hero.rect.isOverlap(rc) == true)
                {
                    mode = MODE.END;
                    DamageCom com = fireBallInfo.goEffect.GetComponent<DamageCom>();
                    // The push direction follows the sign of this frame's x movement, and the
                    // tumor is passed as the attacker.
                    com.setInitDir(mineTumor, (shiftPt.x > 0));
                    com.applyHit(hero);
                    fireBallInfo.beginFade();
                    EffectMan.AddEffectInternal(preLoadExplodeInfo).setPosition(curPos);
                }
            }

            // Running out of life only ends the mode here; release fades the effect.
            if (lifeClock.bEnd)
            {
                mode = MODE.END;
            }
        }
        public override void work(float timePass)
        {
            if (mode == MODE.MOVE)
            {
                workMove(timePass);
            }
        }

        public override void release()
        {
            if (fireBallInfo != null)
                fireBallInfo.beginFade();
        }
    }
}
