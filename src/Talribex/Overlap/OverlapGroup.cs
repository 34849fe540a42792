/*
 * Collects the boxes an actor attacks with and the boxes it can be struck on, and resolves one
 * group's attacks against another group's hurt boxes each step. work(og, timePass) ages this
 * group's active objects, refreshes their rects, tests them against og's passive list, records and
 * reports hits through OverlapObj.onOverlap, and returns expired ones to OverlapObj.Pool. Active
 * objects come from the pool in addActive and go back in clearActive, in release or on expiry.
 * Passive objects are added by reference and go back to the pool only in release. OverlapRect
 * turns a BoxCollider2D's bounds into a pooled Rect with a damage rate for these tests.
 */
using UnityEngine;
using System.Collections.Generic;

using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Render;
using Talribex.Effect;
using Talribex.ActSystem;
using Talribex.Physic;
using Rect = Talribex.Geometry.Rect;


namespace Talribex.Overlap
{
    public class OverlapGroup
    {
        /// <summary>
        /// Active entries are owned by this group and are released to OverlapObj.Pool when removed;
        /// passive entries are owned by the caller until release() is called.
        /// </summary>
        List<OverlapObj> vActiveObj = new List<OverlapObj>();
        List<OverlapObj> vPassiveObj = new List<OverlapObj>();

        public bool bActiveOn
        {
            get
            {
                return vActiveObj.Count > 0;
            }
        }

        /// <summary>
        /// While set, work and draw return at once, so active objects neither age, hit nor expire.
        /// </summary>
        public bool bPause = false;

        public void clearActive()
        {
            for ( int i = 0; i < vActiveObj.Count; ++i )
            {
                OverlapObj.Pool.Release( vActiveObj[i] );
            }
            vActiveObj.Clear();
        }

        /// <summary>
        /// The pooled object is fully reset by setActive, which also marks it as in its first pass
        /// (bFirstWork), before it joins the active list.
        /// </summary>
        public OverlapObj addActive( ActionSys _actSys, WeaponTrail wt, StageObj _activeObj, bool _bFaceRight, OverlapNotifyObj on, AE_Overlap _aeOverlap )
        {
            OverlapObj oo = OverlapObj.Pool.Query();
            oo.setActive( _actSys, wt, _activeObj, _bFaceRight, on, _aeOverlap );
            vActiveObj.Add( oo );
            return oo;
        }

        public void addPassive( OverlapObj oo )
        {
            vPassiveObj.Add( oo );
        }

        /// <summary>
        /// Only drops the reference; unlike release(), the object is not returned to the pool, so
        /// the caller still owns it.
        /// </summary>
        public void releasePassive( OverlapObj obj )
        {
            vPassiveObj.Remove( obj );
        }

        /// <summary>
        /// True as soon as any active box other than a dodge-detect box touches rect, either
        /// through its weapon line or through one of its rects; an empty active list gives false.
        /// </summary>
        public bool checkDestructiveRect( Rect rect )
        {
            OverlapObj o;
            for ( int i = 0; i < vActiveObj.Count; ++i )
            {
                o = vActiveObj[i];

                if ( o.aeOverlap.hurt != AE_Overlap.HURT.DODGE_DETECT
                    && o.checkRectForBreakable( rect ) )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// og supplies the passive (hurt) boxes; this group supplies the active ones. A null og or
        /// a paused group does nothing, so active objects do not age in that step.
        /// </summary>
        public void work( OverlapGroup og, float timePass )
        {
            if ( bPause )
            {
                return;
            }

            if ( og == null )
            {
                return;
            }

            List<OverlapObj> passiveObj = og.vPassiveObj;

            int size;

            bool bTimeOver = false;

            if ( passiveObj != null )
            {
                {
                    // size tracks the list length by hand so that removals inside the loop stay
                    // consistent with i.
                    size = vActiveObj.Count;
                    for ( int i = 0; i < size; ++i )
                    {
                        OverlapObj oo = vActiveObj[i];

                        // Time is subtracted before the enable check, so disabled objects still
                        // age and can expire.
                        oo.lefTime -= timePass;
                        bTimeOver = oo.lefTime <= 0;


                        if ( oo.bEnable )
                        {
                            oo.updateBoxRect();

                            StageObj activeStageObj = ( StageObj ) oo.getObj();

                            if ( activeStageObj != null )
                            {
                                // Non-hero owners always trigger _onAttack; for a hero, the box
                                // named by that string needs item ID 178 equipped, and
                                // dodge-detect boxes never trigger it.
                                bool workMatchOn = true;

                                if ( activeStageObj is Night.Hero )
                                {
                                    var heroObj = activeStageObj as Night.Hero;
                                    if ( oo.aeOverlap.goBoxName == "翻滾傷害" )
                                    {
                                        workMatchOn = heroObj.equipments.hasItemID( 178 );
                                    }

                                    // 閃避判斷忽略
                                    if ( oo.aeOverlap.hurt == AE_Overlap.HURT.DODGE_DETECT )
                                    {
                                        workMatchOn = false;
                                    }

                                }

                                if ( workMatchOn )
                                {
                                    Night.ExtFallPhysicMan.theOne._onAttack( activeStageObj.pos, oo, activeStageObj.bFaceRight );
                                }
                            }

                            for ( int j = 0; j < passiveObj.Count; ++j )
                            {
                                OverlapObj po = passiveObj[j];

                                // A passive object is tested only when its owning StageObj and the
                                // object itself are enabled, it was not hit before by this attack,
                                // it belongs to a different notify object than the attacker, and
                                // the mask bits share at least one bit.
                                if ( ( ( StageObj ) po.getObj() ).bEnable )
                                {
                                    bool bSkipOverlap = false;
                                    if ( oo.hasHitObj( po ) )
                                    {
                                        bSkipOverlap = true;
                                    }

                                    // The notify comparison keeps an actor's own hurt box, whose
                                    // notify object is the StageObj itself, from being hit by its
                                    // own attack.
                                    if ( !bSkipOverlap && oo.overlapNotifyObj != po.overlapNotifyObj && po.bEnable && po.bExtEnable && oo.checkMask( po ) )
                                    {
                                        float dmgRate = 1;
                                        po.updateBoxRect();
                                        if ( oo.checkOverlap( po, bTimeOver, ref dmgRate ) )
                                        {
                                            if ( UnityEngine.Input.GetKeyDown( KeyCode.Space ) )
                                            {
                                                oo.checkOverlap( po, bTimeOver, ref dmgRate );
                                            }
                                            // Both sides receive the same rate from checkOverlap
                                            // before onOverlap runs, so the notify handler can
                                            // read it from either object.
                                            oo.dmgRate = dmgRate;
                                            po.dmgRate = dmgRate;

                                            oo.bFirstWork = false;

                                            // Recording the hit first means later steps skip this
                                            // target for this attack, because hasHitObj is checked
                                            // above.
                                            oo.addHitObj( po );
                                            oo.onOverlap( po );

                                            // Every other active box with the same groupName also
                                            // records the target, so a multi-box attack sharing
                                            // one group name hits each target at most once.
                                            for ( int k = 0; k < vActiveObj.Count; ++k )
                                            {
                                                if ( vActiveObj[k] != oo && vActiveObj[k].aeOverlap.groupName == oo.aeOverlap.groupName )
                                                {
                                                    vActiveObj[k].addHitObj( po );
                                                }
                                            }
                                        }
                                    }
                                }

                            }


                        }

                        // An object whose time is over is removed only after its first pass. Trace
                        // with lefTime 0: in the first pass bTimeOver is true, and if it hits,
                        // bFirstWork becomes false at the hit and it is removed at once. Without a
                        // hit it survives, bFirstWork is cleared below, and it is removed in the
                        // next pass.
                        if ( bTimeOver && !oo.bFirstWork )
                        {
                            OverlapObj.Pool.Release( vActiveObj[i] );
                            vActiveObj.RemoveAt( i );
                            --i;
                            --size;
                        }

                        oo.bFirstWork = false;
                    }
                }
            }
        }


        
        

        /// <summary>
        /// Returns both active and passive objects to the pool and empties both lists, so the group
        /// can be reused.
        /// </summary>
        public void release()
        {
            clearActive();


            foreach ( OverlapObj oo in vPassiveObj )
            {
                OverlapObj.Pool.Release( oo );
            }
            vPassiveObj.Clear();
        }


        public void draw( DrawTool dt )
        {
            if ( bPause )
            {
                return;
            }
            foreach ( OverlapObj o in vActiveObj )
            {
                o.draw( dt );
            }
        }
    }




    /// <summary>
    /// Pooled rectangle that follows a BoxCollider2D's world bounds and carries the damage rate of
    /// that box.
    /// </summary>
    public class OverlapRect : PoolObj
    {
        public Rect rect;
        BoxCollider2D box2D;
        /// <summary>
        /// Taken from the DmgRateCom given at init, or 1 when none is given; checkOverlap
        /// multiplies these rates.
        /// </summary>
        float dmgRate;

        OverlapRect()
        {
        }

        /// <summary>
        /// rect is created anew on each init, so a reused pooled instance does not keep the
        /// previous bounds.
        /// </summary>
        void _init( BoxCollider2D _box2D, int x, DmgRateCom drc )
        {
            rect = new Rect();
            box2D = _box2D;

            if ( drc != null )
            {
                dmgRate = drc.rate;
            }
            else
            {
                dmgRate = 1;
            }
        }

        public void _construct()
        { }

        public void _destruct()
        { }

        public float getDmgRate()
        {
            return dmgRate;
        }

        //-----------------------------
        public void update( float useHeight )
        {
            if ( box2D != null )
            {
                var b = box2D.bounds;
                var min = b.min;
                var max = b.max;

                rect.left = min.x;
                rect.right = max.x;
                rect.bottom = min.y;

                if ( useHeight > 0 )
                {
                    rect.top = rect.bottom + useHeight;
                }
                else
                {
                    rect.top = max.y;
                }
            }
        }


        public bool isOverlap( OverlapRect or )
        {
            return rect.isOverlap( or.rect );
        }

        public bool isOverlap( Rect trect )
        {
            return rect.isOverlap( trect );
        }

        public bool isOverlap( Line line )
        {
            return rect.isOverlap( line );
        }

        public bool isOverlap( CircleCollider2D c2d )
        {
            return rect.isOverlap( c2d );
        }

        /// <summary>
        /// Shared pool; allocate supplies new instances, and Query with arguments always runs _init
        /// on the instance it hands out.
        /// </summary>
        public static _ObjPool Pool = new _ObjPool();
        public class _ObjPool : ObjPool<OverlapRect>
        {
            public _ObjPool() : base( "OverlapRect" )
            { }

            override public OverlapRect allocate()
            {
                return new OverlapRect();
            }


            public OverlapRect Query( BoxCollider2D _box2D, int x, DmgRateCom drc )
            {
                OverlapRect o = Query();
                o._init( _box2D, x, drc );
                return o;
            }
        }
    }
}
