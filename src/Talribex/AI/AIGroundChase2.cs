/*
 * Runs a ground enemy's chase behaviour on each AI tick. It first handles boss-fight retreat,
 * target search and dead-target replacement, and turns the body toward a target that is not
 * overlapping it. It then cools down and polls two ordered lists of box-triggered actions: a
 * regular list and an extra list that holds fake retreats. Finally it updates near and
 * keep-distance flags from two colliders. Subclasses supply the actual act changes through
 * onStartBoxInfo, onStartExtBoxInfo and keepRootAct. curBoxInfo and curExtBoxInfo are only cleared
 * in this class, and while either is non-null its list is not polled for a new entry.
 */
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using Night;
using System.Collections.Generic;
using UnityEngine;

namespace Talribex.AI {
    public abstract class AIGroundChase2 : AIWork {
        protected enum MODE {
            CHASE
            , STAY_BACK
            , STAY_POS
        }

        /// <summary>
        /// Filter called with an entry's useBoxName before that entry is tested; returning false
        /// skips the entry for the current tick.
        /// </summary>
        public delegate bool FN_CAN_CHECK_BOX( string boxName );
        public delegate void FN_ON_TURN();

        /// <summary>
        /// When null, every regular entry is eligible for testing.
        /// </summary>
        public FN_CAN_CHECK_BOX  fnCanCheckBox;
        protected MODE mode;
        public BoxCollider2D boxNear;
        public BoxCollider2D boxKeepDistance;
        /// <summary>
        /// Reach flags refreshed at the end of work; subclasses read them to decide how to move.
        /// </summary>
        protected bool bPreNear;
        /// <summary>
        /// Set when the target lies outside keep_distance on the side the body faces away from. It
        /// is only cleared again when the target overlaps the box.
        /// </summary>
        protected bool bPreFarNear;
        /// <summary>
        /// Set when the target lies outside keep_distance ahead of the facing direction. It is only
        /// cleared by an overlap, so it and bPreFarNear can both be true at once.
        /// </summary>
        protected bool bPreFarFar;
        protected BoxInfo curBoxInfo;
        protected BoxInfo curExtBoxInfo;
        /// <summary>
        /// Regular box actions, tested in insertion order, so an earlier entry wins when several
        /// can fire in the same tick.
        /// </summary>
        private List<BoxInfo> vBoxInfo = new List<BoxInfo>();
        /// <summary>
        /// Extra entries such as fake retreats; they are polled only while no regular entry is
        /// current.
        /// </summary>
        private List<BoxInfo> vExtBoxInfo = new List<BoxInfo>();
        public bool bBreakChaseIfYDiff;
        protected bool bTargetTooFar;
        public bool bLowLifeFrenzy;
        protected bool bNoTooFarRetreat;
        protected bool bNoChase;
        protected bool bNoFaceTarget;
        private FN_ON_TURN fnOnTurn;
        /// <summary>
        /// Stays null until setTurnAIBoxInfoName is called; while null, turning is allowed on every
        /// eligible tick.
        /// </summary>
        private RangeClock turnCoolDown;
        /// <summary>
        /// An empty name means turning is done directly with faceTo instead of through a box
        /// action.
        /// </summary>
        protected string turnAIBoxInfoName = "";
        public bool bNoAirTurn;
        public bool bNoNeedTarget;

        protected AIGroundChase2( bool _bBreakChaseIfYDiff )
            : base( true ) {
            bBreakChaseIfYDiff = _bBreakChaseIfYDiff;
        }

        public void setNoTooFarRetreat() {
            bNoTooFarRetreat = true;
        }

        public void setFN_OnTurn(FN_ON_TURN fnot) {
            fnOnTurn = fnot;
        }

        /// <summary>
        /// Only entries in the regular list are affected, and every entry whose idName matches is
        /// changed, not just the first.
        /// </summary>
        public void enableBoxInfo( string aiName, bool b ) {
            for ( int i = 0; i < vBoxInfo.Count; i++ ) {
                if ( vBoxInfo[i].idName == aiName ) {
                    vBoxInfo[i].bDisable = !b;
                }
            }
        }

        /// <summary>
        /// Calls restartTime on every regular entry, while restartBoxInfo only drops the current
        /// entry.
        /// </summary>
        public void resetBoxInfo() {
            for ( int i = 0; i < vBoxInfo.Count; i++ ) {
                vBoxInfo[i].restartTime();
            }
            curBoxInfo = null;
        }

        public void restartBoxInfo() {
            curBoxInfo = null;
        }

        public bool checkCurBoxInfo( string aiName ) {
            return curBoxInfo != null && curBoxInfo.idName == aiName;
        }

        /// <summary>
        /// From then on, a turn happens only when the cooldown clock reaches its end, and the clock
        /// restarts at that moment.
        /// </summary>
        public void setTurnAIBoxInfoName( string infoName,float turnCoolDownMin,float turnCoolDownMax) {
            turnAIBoxInfoName = infoName;
            this.turnCoolDown = new RangeClock( turnCoolDownMin, turnCoolDownMax );
        }

        public void setNoChase() {
            bNoChase = true;
        }

        public void setNoFaceTarget() {
            bNoFaceTarget = true;
        }


        /// <summary>
        /// The entry has no BOX_INFO and no id name and goes into the extra list, so enableBoxInfo
        /// and the *_IDName starters cannot reach it.
        /// </summary>
        public BoxInfo addFakeRetreat( string boxName, string aiName, string[] vActName, float timeMin, float timeMax, float coolDown, float retreatTimeMin, float retreatTimeMax ) {
            BoxInfo bi = new BoxInfo( null, null, boxName, aiName, vActName, timeMin, timeMax, coolDown );
            bi.setFakeRetreat( retreatTimeMin, retreatTimeMax );
            vExtBoxInfo.Add( bi );
            return bi;
        }

        public BoxInfo addBoxActionID( BOX_INFO boxInfo, string idName, string boxName, string aiName, string[] vActName, float timeMin, float timeMax, float coolDown ) {
            BoxInfo bi = new BoxInfo( boxInfo, idName, boxName, aiName, vActName, timeMin, timeMax, coolDown );
            vBoxInfo.Add( bi );
            return bi;
        }

        /// <summary>
        /// The box name also serves as the id name.
        /// </summary>
        public BoxInfo addBoxAction( BOX_INFO boxInfo, string boxName, string aiName, string[] vActName, float timeMin, float timeMax, float coolDown ) {
            BoxInfo bi = new BoxInfo( boxInfo, boxName, boxName, aiName, vActName, timeMin, timeMax, coolDown );
            vBoxInfo.Add( bi );
            return bi;
        }

        /// <summary>
        /// near and keep_distance may be missing; each missing one turns off its part of reach
        /// detection in work.
        /// </summary>
        public override void findAniBox( GameObject goBase ) {
            foreach ( BoxInfo bi in vBoxInfo ) {
                bi.findBox( goBase );
            }
            foreach ( BoxInfo bi in vExtBoxInfo ) {
                bi.findBox( goBase );
            }
            boxNear = UnityUtility.findComponentR<BoxCollider2D>( goBase, "near" );
            boxKeepDistance = UnityUtility.findComponentR<BoxCollider2D>( goBase, "keep_distance" );
        }

        public override void onStart( AIData info ) {
            curBoxInfo = null;
            curExtBoxInfo = null;
            info.selfObj.bAIControlMove = true;
        }

        /// <summary>
        /// Needs at least one regular entry: Random.Range(0, 0) returns 0, and indexing an empty
        /// list throws.
        /// </summary>
        public void randomStartBoxAct(AIData aiData) {
            int rand = UnityEngine.Random.Range( 0, vBoxInfo.Count );
            startBoxAct_IDName( vBoxInfo[rand].idName,aiData );
        }

        public bool isInBoxAct() {
            return curBoxInfo != null;
        }

        /// <summary>
        /// Does nothing if that id is already current; otherwise it starts every entry with a
        /// matching id, not only the first.
        /// </summary>
        public void keepBoxAct_IDName( string idName,AIData aiData ) {
            if ( curBoxInfo != null && ( curBoxInfo.idName == idName ) ) {
                return;
            }
            foreach ( BoxInfo bi in vBoxInfo ) {
                if ( bi.idName == idName ) {
                    bi._start();
                    onStartBoxInfo( aiData, bi );
                }
            }
        }
        /// <summary>
        /// Starts only the first matching entry and returns null when no id matches.
        /// </summary>
        public BoxInfo startBoxAct_IDName(string idName,AIData aiData) {
            foreach(BoxInfo bi in vBoxInfo) {
                if(bi.idName==idName ) {
                    bi._start();
                    onStartBoxInfo( aiData, bi );
                    return bi;
                }
            }
            return null;
        }

        public abstract void onStartBoxInfo( AIData info, BoxInfo boxInfo );
        public abstract void onStartExtBoxInfo( AIData info, BoxInfo boxInfo );
        public abstract void keepRootAct(AIData info);

        /// <summary>
        /// Returns null without a target or while an extra entry is current; otherwise it returns
        /// the first entry whose work call returns true.
        /// </summary>
        private BoxInfo checkExtBoxInfo(AIData info, float timePass) {
            if ( info.targetObj == null ) {
                return null;
            }
            if ( curExtBoxInfo != null ) {
                return null;
            }
            BoxInfo bi;
            for ( int i = 0; i < vExtBoxInfo.Count; i++ ) {
                bi = vExtBoxInfo[i];
                bool b = bi.work( info, timePass, true );
                if ( b ) {
                    return bi;
                }
            }
            return null;
        }

        /// <summary>
        /// An entry rejected by fnCanCheckBox is not passed to work in that tick, because the
        /// &amp;&amp; stops evaluation first.
        /// </summary>
        public BoxInfo checkBoxInfo( AIData info, float extTimePass ) {
            if ( info.targetObj == null ) {
                return null;
            }
            if ( curBoxInfo != null ) {
                return null;
            }
            BoxInfo bi;
            for ( int i = 0; i < vBoxInfo.Count; i++ ) {
                bi = vBoxInfo[i];
                bool bWork = true;
                if ( fnCanCheckBox != null ) {
                    bWork = fnCanCheckBox( bi.useBoxName );
                }
                if ( bWork && bi.work( info, extTimePass, true ) ) {
                    return bi;
                }
            }
            return null;
        }

        public void _reduceInitTime( float timePass ) {
            foreach(BoxInfo bi in vBoxInfo ) {
                bi.doInitTime( timePass );
            }
        }

        /// <summary>
        /// Low-life frenzy speeds up box timers twentyfold; for example, a 0.016 s frame counts as
        /// 0.32 s.
        /// </summary>
        protected float getTimePass(AIData info) {
            float tm = info.timeInfo.timePass;
            if ( bLowLifeFrenzy ) {
                tm *= 20.0f;
            }
            return tm;
        }

        /// <summary>
        /// The entries that are currently running are left out, so their cooldown does not advance
        /// while they play.
        /// </summary>
        private void doBoxCoolDown( BoxInfo curWorkBoxInfo, BoxInfo curExtWorkBoxInfo, float timePass ) {
            foreach(BoxInfo bi in vBoxInfo ) {
                if(bi!=curWorkBoxInfo) {
                    bi.doCoolDown( timePass );
                }
            }
            foreach ( BoxInfo bi in vExtBoxInfo ) {
                if ( bi != curExtWorkBoxInfo ) {
                    bi.doCoolDown( timePass );
                }
            }
        }

        public override void work( AIData info ) {
            // During a boss fight, a graph set to retreat hands control to endAIName at once and
            // skips everything else.
            if ( info.aiGraph.bRetreatIfBossFight && Night.Game.theOne.gameUI.bossWnd.bSelfShow ) {
                info.aiGraph.start( this.endAIName, info );
                return;
            }

            // When no target is held and one is needed, this tick is spent only on searching.
            if ( !this.bNoNeedTarget && info.targetObj == null ) {
                info.scoutTarget();
                return;
            }
            if ( info.targetObj != null ) {
                if(info.targetObj is StageActObj) {
                    StageActObj sao = info.targetObj as StageActObj;
                    // A dead StageActObj target is dropped and a new one is looked for, passing
                    // along whether this AI is charmed.
                    if ( sao.unitAttr != null && sao.unitAttr.bDead ) {
                        info.targetObj = null;
                        info.reLocateTarget( info.aiGraph.isInCharm() );
                    }
                }

                if ( info.targetObj != null ) {
                    if(!info.targetObj.rect.isOverlap(info.selfObj.rect)) {
                        // Turning is considered only when the target is not overlapping the body,
                        // no box action is current, a target is needed and the target is not
                        // flagged too far.
                        if ( this.curBoxInfo == null && !this.bNoNeedTarget && !bTargetTooFar ) {

                            bool bCanTurn = false;
                            if(turnCoolDown!=null) {
                                // The cooldown only advances on ticks that reach this branch, and
                                // it restarts when it ends even if the target then turns out to be
                                // in front.
                                this.turnCoolDown.work( info.timeInfo.timePass );
                                if(this.turnCoolDown.bEnd) {
                                    this.turnCoolDown.restart();
                                    bCanTurn = true;
                                }
                            }
                            else {
                                bCanTurn = true;
                            }

                            bool bWorkTurn = true;

                            // While airborne with bNoAirTurn set, the turn is held back, but the
                            // cooldown has still been consumed.
                            if ( !info.selfObj.bOnGroundOrObj && ( this.bNoAirTurn ) ) {
                                bWorkTurn = false;
                            }

                            if ( bCanTurn && bWorkTurn ) {
                                if ( this.turnAIBoxInfoName != "" ) {
                                    // Target behind: facing right with the target's x left of the
                                    // body's left edge, or facing left with it right of the body's
                                    // right edge.
                                    if ( info.selfObj.bFaceRight && info.targetObj.pos.x < info.selfObj.rect.left ) {
                                        startBoxAct_IDName( this.turnAIBoxInfoName, info );
                                    }
                                    if ( !info.selfObj.bFaceRight && info.targetObj.pos.x > info.selfObj.rect.right ) {
                                        startBoxAct_IDName( this.turnAIBoxInfoName, info );
                                    }
                                }
                                else {
                                    if ( !this.bNoFaceTarget) {
                                        info.selfObj.faceTo( info.targetObj );
                                    }
                                }
                            }
                        }
                    }
                }
            }
           
            // Inside a root area the subclass keeps its root act, and any current box entry is
            // reset and dropped. Cooldowns and reach detection are skipped for this tick.
            if ( info.rootArea != null ) {
                keepRootAct( info );
                if(curBoxInfo!=null) {
                    curBoxInfo.restartTime();
                    curBoxInfo = null;
                }
                return;
            }
            
           
            float timePass = getTimePass( info );
            // cooldownRate scales only this tick's cooldown and is reset to 1 right after use. The
            // polling calls below use the unscaled time.
            timePass *= info.cooldownRate;
            info.cooldownRate = 1.0f;
            doBoxCoolDown( curBoxInfo, curExtBoxInfo, timePass );

            BoxInfo bi = checkBoxInfo( info, getTimePass(info) );
            // An entry that names an AI graph node hands control to that node; otherwise the
            // subclass starts its act.
            if ( bi != null ) {
                if ( bi.aiName != null ) {
                    info.aiGraph.start( bi.aiName, info );
                }
                else {
                    onStartBoxInfo( info, bi );
                }
            }
            // Extra entries are polled only when no regular entry is current, and here _start is
            // called before the subclass hook.
            if(this.curBoxInfo == null ) {
                bi = checkExtBoxInfo( info, getTimePass( info ) );
                if ( bi != null ) {
                    if ( bi.aiName != null ) {
                        info.aiGraph.start( bi.aiName, info );
                    }
                    else {
                        bi._start();
                        onStartExtBoxInfo( info, bi );
                    }
                }
            }

            #region reach detect
            if ( info.targetObj != null ) {

                if(this.boxNear!=null) {
                    // Worked case for the block below: facing right with keep_distance spanning x
                    // 2..5, a target at 7 sets bPreFarFar; if it later moves to 1, bPreFarNear is
                    // set too and bPreFarFar stays set until the target overlaps the box.
                    bPreNear = info.targetObj.rect.isOverlap( new Talribex.Geometry.Rect( this.boxNear ) );
                }
                if(this.boxKeepDistance!=null) {
                    if ( info.targetObj.rect.isOverlap( new Talribex.Geometry.Rect( this.boxKeepDistance ) ) ) {
                        bPreFarFar = false;
                        bPreFarNear = false;
                    }
                    else {
                        if ( info.selfObj.bFaceRight ) {
                            if ( info.targetObj.pos.x > this.boxKeepDistance.bounds.max.x ) {
                                bPreFarFar = true;
                            }
                            if ( info.targetObj.pos.x < this.boxKeepDistance.bounds.min.x ) {
                                bPreFarNear = true;
                            }
                        }
                        else {
                            if ( info.targetObj.pos.x < this.boxKeepDistance.bounds.min.x ) {
                                bPreFarFar = true;
                            }
                            if ( info.targetObj.pos.x > this.boxKeepDistance.bounds.max.x ) {
                                bPreFarNear = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }

}
