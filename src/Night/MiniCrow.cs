/*
 * Moves one crow effect in a straight-line flight and applies a single damage hit. The constructor
 * registers the crow with ExtObjMan, creates its effect and takes the effect's BoxCollider2D as
 * its hitbox. On each work call the crow speeds up toward its X and Y caps, moves, and offers
 * every object with a target ID to fnHitObj. fnHitObj checks whether the object can be hit and
 * overlaps the crow, deals the damage and ends the flight clock, and that clock is what isEnd
 * reports.
 */
using UnityEngine;
using System;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.Time;
using Talribex.Item;

namespace Night {
    public class MiniCrow : ExtObj {
        /// <summary>
        /// The passed effect info is changed in place before the effect is added, so a shared
        /// template keeps the last crow's emit time and flip.
        /// </summary>
        public MiniCrow(Point _initPos, int[] _vTargetID, bool _bToRight, float _speedXMin, float _speedXMax, float _speedXInc, float _speedYMin, float _speedYMax, float _speedYInc, int _dmg, EffectInfo preloadEffectInfo, EffectInfo _preloadHitEffectInfo) { this.bToRight = _bToRight; this.preloadHitEffectInfo = _preloadHitEffectInfo; this.curPos = _initPos; this.speedXCur = _speedXMin; this.speedXMax = _speedXMax; this.speedXInc = _speedXInc; this.bInitFaceRight = _bToRight; this.speedYCur = _speedYMin; this.speedYMax = _speedYMax; this.speedYInc = _speedYInc; this.vTargetID = _vTargetID; this.dmg = _dmg; ExtObjMan.theOne.add(this); preloadEffectInfo.maxEmitTime = 2f; if (this.bToRight) { preloadEffectInfo.flip = EffectInfo.FLIP.NULL; } else { preloadEffectInfo.flip = EffectInfo.FLIP.ROTATE_Y_180; }; this.curEffectInfo = EffectMan.AddEffectInternal(preloadEffectInfo); this.curEffectInfo.setPosition(this.curPos); this.b2d = this.curEffectInfo.goEffect.GetComponent<BoxCollider2D>(); }

        public override bool isEnd()
        {
            // Flight ends after 10 seconds, or earlier when fnHitObj sets the clock to its end.
            return this.flyclock.bEnd;
        }

        public bool fnHitObj(StageObj _so)
        {
            // This method is the filter that doObjList calls, and returning false means this
            // candidate was not hit.
            if (!ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), _so))
            {
                return false;
            }
            StageActObj stageActObj = _so as StageActObj;
            if (stageActObj == null)
            {
                return false;
            }
            // The target's box is refreshed first so the overlap test uses its current position.
            stageActObj.passiveOverlapObj.updateBoxRect();
            if (!stageActObj.passiveOverlapObj.checkOverlap(this.hurtRect))
            {
                return false;
            }
            this.flyclock.setEnd();
            // True when the target faces a different way from the crow's launch direction.
            bool bInverseDir = stageActObj.bFaceRight != this.bInitFaceRight;
            // A fixed knockback of (2.5, 0) is used by both the hero and monster paths.
            Point point = new Point(2.5f, 0f);
            int num = this.dmg;
            // num2 keeps the unreduced damage and is always passed on as the third argument; num
            // is what reaches HP and the damage display.
            int num2 = num;
            if (stageActObj is Hero)
            {
                stageActObj.dmgHP_Hero(num, StageObj.LOST_HP.HIT, num2, true);
                stageActObj._beHitHero(null, 0f, AE_Overlap.HURT.NORMAL_BACK, point, 0f, num2, bInverseDir);
            }
            else
            {
                // Only non-hero targets have ice resistance applied.
                num = ItemSpell.calcElementResistInt(stageActObj, this.dmg, ItemNight.ELEMENT.ICE);
                stageActObj.dmgHP_Monster(num, StageObj.LOST_HP.HIT, num2);
                stageActObj._beHitAI(null, AE_Overlap.HURT.NORMAL_BACK, point, 0f, num2, bInverseDir);
            }
            this.curEffectInfo.beginFade();
            EffectMan.AddEffectInternal(this.preloadHitEffectInfo).setPosition(this.curPos);
            stageActObj.showDamageInfo(num);
            stageActObj.showBlood(0, 1, this.curPos, stageActObj.bFaceRight);
            return true;
        }

        public override void work(float timePass)
        {
            this.flyclock.work(timePass);
            this.hurtRect = new Talribex.Geometry.Rect(this.b2d);
            // The step grows with the frame time: e.g. speedXInc 25 and timePass 0.02 give a step
            // of 0.5, passed to stepNear along with the cap speedXMax.
            this.speedXCur = Talribex.Math.stepNear(this.speedXMax, this.speedXCur, this.speedXInc * timePass);
            float num = timePass * this.speedXCur;
            if (!this.bToRight)
            {
                // Speeds are stored as positive values, so only the X displacement is negated for
                // a leftward flight, and Y is never mirrored.
                num = -num;
            }
            this.speedYCur = Talribex.Math.stepNear(this.speedYMax, this.speedYCur, this.speedYInc * timePass);
            float num2 = timePass * this.speedYCur;
            this.curPos.shift(num, num2);
            this.curEffectInfo.setPosition(this.curPos);
            Game.theOne.curStage.doObjList(this.vTargetID, new Talribex.SideScroller.Stage.FN_OBJ_FILTER(this.fnHitObj));
        }

        public override void release()
        {
        }

        private EffectInfo preloadHitEffectInfo;

        private EffectInfo curEffectInfo;

        private Clock flyclock = new Clock(10f);

        private int dmg;

        private int[] vTargetID;

        private bool bToRight;

        private float speedXMax;

        private float speedXInc;

        private float speedXCur;

        private float speedYMax;

        private float speedYInc;

        private float speedYCur;

        private BoxCollider2D b2d;

        private Talribex.Geometry.Rect hurtRect;

        private Point curPos;

        private bool bInitFaceRight;
    }
}
