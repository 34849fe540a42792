/*
 * Plays a hurt reaction with AI movement control off until the subclass reports the hurt act
 * finished. It then runs fnOnAfterHurt and either branches to extEndAIName or rests on restTimer
 * before returning to endAIName. setHurtInfo stores the knockback shifts, attacker, duration, hurt
 * type and front flag for subclasses to use.
 */
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI {
    public abstract class AIHurt : AIWork {
        public enum HURT_DIR {
            BOTH,
            BACK
        }
        public delegate void FN_ON_AFTER_HURT( AIData info );
        public FN_ON_AFTER_HURT fnOnAfterHurt;

        private enum STEP {
            HURT
            , REST
        }
        private STEP step;

        /// <summary>
        /// A 0..0 range, so by default the rest step ends as soon as the clock is first ticked;
        /// setNoRest sets the same range again.
        /// </summary>
        private RangeClock restTimer = new RangeClock( 0, 0 );
        protected float shiftXA;
        protected float shiftXB;
        protected Talribex.SideScroller.StageObj hurtSelfObj;
        protected float hurtTime;
        public bool bFaceHurtObj;
        protected bool bHurtFront;
        public AE_Overlap.HURT hurt;
        public HURT_DIR hurtDir;
        public string extEndAIName="";

        public abstract bool isHurtActEnd( AIData info );

        public AIHurt( string _endAIName )
            : base( true ) {
            endAIName = _endAIName;
        }

        public void setNoRest() {
            this.restTimer.init( 0, 0 );
        }

        public override void findAniBox( GameObject goBase ) {
        }

        public void setHurtInfo( float _shiftXA, float _shiftXB, Talribex.SideScroller.StageObj attackObj, float _hurtTime, AE_Overlap.HURT _hurt, bool _bHurtFront ) {
            this.hurt = _hurt;
            this.shiftXA = _shiftXA;
            this.shiftXB = _shiftXB;
            this.hurtSelfObj = attackObj;
            this.hurtTime = _hurtTime;
			this.bHurtFront = _bHurtFront;
        }

        public override void onStart( AIData info ) {
            this.restTimer.restart();
            // Movement is left to the hurt act rather than the AI while it plays.
            info.selfObj.bAIControlMove = false;
            this.step = STEP.HURT;
        }

        public override void work( AIData info ) {
            if ( step == STEP.HURT ) {
                if ( isHurtActEnd( info ) ) {
                    if ( fnOnAfterHurt != null ) {
                        fnOnAfterHurt( info );
                    }
                    this.step = STEP.REST;
                    // When extEndAIName is set, the graph moves there right after the hurt act,
                    // and an AIExecution target is put into its dizzy state for this body.
                    if(this.extEndAIName!="") {
                        AIWork aiw=info.aiGraph.start( this.extEndAIName, info );
                        if(aiw is Night.AIExecution) {
                            ( aiw as Night.AIExecution ).toDizzy( (Night.StageActObj) info.selfObj );
                        }
                    }
                }
            }
            else if ( step == STEP.REST ) {
                this.restTimer.work( info.timeInfo.timePass );
                if ( this.restTimer.bEnd ) {
                    info.aiGraph.start( this.endAIName, info );
                }
            }
        }
    }

}
