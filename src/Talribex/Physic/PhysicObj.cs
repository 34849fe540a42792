/*
 * Moves a side-scroller body one step at a time and resolves it against the level through
 * PhysicMan queries. preWork stores the previous position; work then checks for mud, damps
 * horizontal speed, applies gravity and clamps fall speed. Next, doMoveX moves sideways with wall,
 * head and ground-walk tests, and the vertical move then lands on ground or stops at a ceiling.
 * Wall, ceiling and several one-step flags share one packed BIT field, and hitGroundInfo carries
 * ground contact from step to step. checkSoftBlockX and doSoftBlockX compare against the position
 * that preWork stored, so preWork must run before work in each step.
 */
using UnityEngine;

using Talribex.Geometry;
using Talribex.Time;
using Talribex.Render;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.IO;
using Rect = Talribex.Geometry.Rect;

using Night;
namespace Talribex.Physic
{
    public class PhysicObj
    {
        /// <summary>
        /// Bottom centre of the body: rect spans pos.x ± size.x/2 horizontally and pos.y to pos.y +
        /// size.y vertically.
        /// </summary>
        private Point mPos;
        private Point mPrePos;
        private Point mSpeed;
        /// <summary>
        /// Left at the NO_DRAW_Z sentinel, draw uses the plain box call instead of the Z variant.
        /// </summary>
        protected float drawZ = NO_DRAW_Z;
        private const float NO_DRAW_Z = 1e7f;

        public Point size = new Point( 1, 1  );


        public float gravityScale = 1;

        /// <summary>
        /// Lowest vertical speed allowed; work raises anything below it to this value.
        /// </summary>
        private float minSpeedY = -60;
        /// <summary>
        /// Subtracted toward zero from the x speed once per step, with no timePass factor. The
        /// default is large enough to zero any x speed before doMoveX reads it, so only extShift
        /// moves the body sideways until enableSpeedX(true) sets it to 0.
        /// </summary>
        private float xSpeedReduce = 1e11f;
        /// <summary>
        /// Extra velocity added on both axes in every step; work never decays it, so it lasts until
        /// it is cleared or scaled.
        /// </summary>
        private Point extShift;

        /// <summary>
        /// Speed as it was when work started, before damping and gravity changed it.
        /// </summary>
        public Point preSpeed;

        /// <summary>
        /// Static, so these affect every PhysicObj at once: one freezes vertical speed and the
        /// other stops all work.
        /// </summary>
        static public bool bStopGravity = false;
        static public bool bAllPhysicWork = true;

        public enum SOFT_BLOCK
        {
            NO,
            SOFT,
            HARD,
            NULL = NO,
        }
        //-----------------------------
        public Point pos
        {
            get
            {
                return mPos;
            }
        }

        public Point prePos
        {
            get
            {
                return mPrePos;
            }
        }
        //-----------------------------
        public Point speed
        {
            get
            {
                return mSpeed;
            }
        }
        //-----------------------------
        public Rect rect
        {
            get
            {
                // Built fresh on every get from pos and size; for example, pos (10, 2) and size
                // (2, 3) give x 9 to 11 and y 2 to 5.
                return new Rect
                    (
                    mPos.x - size.x / 2,
                    mPos.y + size.y,
                    mPos.x + size.x / 2,
                    mPos.y
                    );
            }
        }
        //-----------------------------
        public Line topLine
        {
            get
            {
                return new Line
                    (
                        rect.left, rect.top,
                        rect.right, rect.top
                    );
            }
        }
        //-----------------------------
        public Line bottomLine
        {
            get
            {
                return new Line
                    (
                        rect.left, rect.bottom,
                        rect.right, rect.bottom
                    );
            }
        }
        //-----------------------------
        public Line rightLine
        {
            get
            {
                return new Line
                    (
                        rect.right, rect.bottom,
                        rect.right, rect.top
                    );
            }
        }
        //-----------------------------
        public Line leftLine
        {
            get
            {
                return new Line
                    (
                        rect.left, rect.bottom,
                        rect.left, rect.top
                    );
            }
        }

        //-----------------------------
        public Point centerPos
        {
            get
            {
                return new Point( pos.x, pos.y + size.y / 2 );
            }
        }

        //-----------------------------
        public Point topPos
        {
            get
            {
                return new Point( pos.x, pos.y + size.y );
            }
        }

        /// <summary>
        /// Object found under the body by the last ground hit, or null when standing on level
        /// geometry or in the air.
        /// </summary>
        public PhysicObj standOnObj
        {
            get
            {
                return hitGroundInfo.highObj;
            }
        }




        WalkGroundInfo walkGroundInfo = new WalkGroundInfo();
        public HitGroundInfo hitGroundInfo = new HitGroundInfo();
        protected HitCeilingInfo hitCeilingInfo = new HitCeilingInfo();
        protected HitWallInfo hitWallInfo = new HitWallInfo();
        protected HitHeadInfo hitHeadInfo = new HitHeadInfo();
        public bool bOnGroundOrObj
        {
            get
            {
                return hitGroundInfo.highFloor != null || hitGroundInfo.highObj != null;
            }
        }

        public bool bCeiling
        {
            get
            {
                return bit.check(BIT_CEILING);
            }
        }
        public bool bFalling
        {
            get
            {
                // Zero vertical speed, as when standing, does not count as falling.
                return mSpeed.y < 0;
            }
        }

        /// <summary>
        /// Refreshed by doMudInfo at the start of every work; depth is measured from the mud
        /// surface down to pos.y.
        /// </summary>
        bool bInMud = false;
        float inMudDepth = 0;
        /// <summary>
        /// World floor: with collision on, work never lets y drop below -20. It is also the forced
        /// move while hitGroundInfo reports mud ground.
        /// </summary>
        const float GROUND_Y = -20f;
        public void work( float timePass, PhysicMan pman, bool bDoCollide )
        {
            // Either global stop or the per-object no-physic flag leaves position, speed and the
            // one-step flags untouched.
            if ( !bAllPhysicWork )
            {
                return;
            }

            if ( bNoPhysic )
            {
                return;
            }

            doMudInfo( timePass, pman );

            // preSpeed is captured before any change in this step.
            preSpeed = mSpeed;

            // Damping stops at zero rather than reversing: speed 5 with reduce 2 gives 3, and with
            // reduce 10 it gives 0, not -5.
            if ( mSpeed.x > 0 )
            {
                mSpeed.x -= xSpeedReduce;
                if ( mSpeed.x < 0 )
                {
                    mSpeed.x = 0;
                }
            }
            else if ( mSpeed.x < 0 )
            {
                mSpeed.x += xSpeedReduce;
                if ( mSpeed.x > 0 )
                {
                    mSpeed.x = 0;
                }
            }

            // bNoGravity holds vertical speed at 0 and so wipes any setForce value. Otherwise
            // speed falls by 65 × gravityScale per second: scale 1 and timePass 0.02 give -1.3.
            if ( bNoGravity || bStopGravity )
            {
                mSpeed.y = 0;
            }
            else
            {
                mSpeed.y += gravityScale * ( -65 ) * timePass;
            }


            // One-shot: the flag clears itself, so vertical speed is zeroed for this single step.
            if ( bTmpNoGravity )
            {
                bTmpNoGravity = false;
                mSpeed.y = 0;
            }


            if ( mSpeed.y < minSpeedY )
            {
                mSpeed.y = ( minSpeedY );
            }


            float tmpMoveY = extShift.y + mSpeed.y;


            // Mud halves upward moves and scales downward ones by 0.4, capped at -1.2. On mud
            // ground the move is forced to -20, which becomes -8 and then -1.2, so the body keeps
            // sinking slowly.
            if ( bInMud )
            {
                if ( hitGroundInfo.bInMud )
                {
                    tmpMoveY = GROUND_Y;
                }
                if ( tmpMoveY > 0 )
                {
                    tmpMoveY *= 0.5f;
                }
                else if ( tmpMoveY < 0 )
                {
                    tmpMoveY *= 0.4f;

                    if ( tmpMoveY < -1.2f )
                    {
                        tmpMoveY = -1.2f;
                    }
                }
            }


            float vyy = tmpMoveY * timePass;


            bool bWalkOnOriGround = false;
            // doMoveX returns true only on a wall hit. The body is then checked from its feet to
            // its centre, and if ground crosses that line it is lifted to sit GROUND_GAP above it.
            if ( doMoveX( timePass, vyy, pman, bDoCollide, out bWalkOnOriGround ) )
            {
                {
                    Line checkLLine = new Line( pos, centerPos );
                    Point itr = new Point();
                    if ( pman.checkGround( checkLLine, ref itr ) != null )
                    {
                        setPos( pos.x, itr.y + GROUND_GAP );
                    }
                }
            }


            // Cleared every step and set again below only when a ceiling stops an upward move.
            bit.clear( BIT_CEILING );
            // After a walk along the current ground, the vertical move is skipped. The floor
            // clamp, the bTmpNoCollideY reset and the platform counter countdown are skipped as
            // well, so those one-step values carry into the next step.
            if ( bWalkOnOriGround )
            {
                mSpeed.y = 0;
                return;
            }
            else
            {
                // The ground probe is rebuilt each step from the new position, reaching the
                // vertical move plus GROUND_GAP downward.
                hitGroundInfo.set( pos, size.x, vyy - GROUND_GAP );
                // No width, collision turned off, or a one-step no-collide request: the body moves
                // freely with no ground or ceiling test.
                if ( size.x == 0 || !bDoCollide || bTmpNoCollideY )
                {
                    mPos.y += vyy;
                }
                else if ( vyy < 0 )
                {
                    // Platforms are only tested while bCheckPlatform is on and the skip counter is
                    // 0. bNoGroundCheck lets the body keep falling even when ground is found.
                    if ( pman.doHitGround( hitGroundInfo, this, bCheckPlatform && skipCheckPlatformCounter == 0, bCheckExtLG ) && !bNoGroundCheck )
                    {
                        mPos.y = hitGroundInfo.itrPos.y + GROUND_GAP;
                        mSpeed.y = ( 0 );
                    }
                    else
                    {
                        mPos.y += vyy;
                        if ( bInMud )
                        {
                            hitGroundInfo.setMudGround( mPos );
                        }
                    }
                }
                else if ( vyy > 0 )
                {
                    // bPassCeiling lets the body rise through. On a hit, the top sits CEILING-wide
                    // below the ceiling: ceiling 10 with height 2 puts pos.y at 7.999.
                    hitCeilingInfo.set( pos, size, vyy );
                    if ( pman.doHitCeiling( hitCeilingInfo, this ) && !bPassCeiling )
                    {
                        mPos.y = ( hitCeilingInfo.itrPos.y - size.y - GROUND_GAP );
                        mSpeed.y = ( 0 );

                        bit.@or( BIT_CEILING );
                    }
                    else
                    {
                        mPos.y += vyy;
                    }
                }
            }

            if ( bDoCollide && mPos.y <= GROUND_Y )
            {
                mPos.y = GROUND_Y;
                mSpeed.y = 0;
            }

            // Any floor recorded in hitGroundInfo zeroes vertical speed after the move.
            if ( hitGroundInfo.highFloor != null )
            {
                mSpeed.y = 0;
            }

            // Counter example: set to 3, platforms are skipped in this step and the next two, and
            // tested again once it reaches 0.
            bTmpNoCollideY = false;
            skipCheckPlatformCounter--;
            if ( skipCheckPlatformCounter < 0 )
            {
                skipCheckPlatformCounter = 0;
            }
        }

        public void scaleExtShift( float rateX, float rateY )
        {
            extShift.x *= rateX;
            extShift.y *= rateY;
        }

        /// <summary>
        /// Builds a vector from pos and targetpos, normalizes it with speed and adds it to
        /// extShift, so the push keeps applying until it is cleared.
        /// </summary>
        public void addExtShift( Point targetpos, float speed )
        {
            Point dir = new Point( pos, targetpos );

            dir.normalize( speed );
            extShift.shift( dir.x, dir.y );
        }

        public virtual void addExtShift( float dx, float dy )
        {
            extShift.shift( dx, dy );
        }

        public void clearExtShift()
        {
            extShift.x = 0;
            extShift.y = 0;
        }

        public void addExtShift( Point diff )
        {
            extShift.shift( diff );
        }

        
        /// <summary>
        /// Sets vertical speed outright; it does not add to it.
        /// </summary>
        public void setForce( float fy)
        {
            mSpeed.y = ( fy );
        }

        public void clearForce()
        {
            mSpeed.x = 0;
            mSpeed.y = 0;
        }

        public void clearForceY()
        {
            mSpeed.y = 0;
        }

        public void addForce( Point force )
        {
            addForce(force.x, force.y);
        }

        public void addForce(float fx, float fy)
        {
            mSpeed.x += fx;
            addForceY(fy);
        }

        /// <summary>
        /// hitGroundInfo is cleared only when the resulting speed points upward: -2 plus 5 gives 3
        /// and clears it, while -2 plus 1 gives -1 and keeps it.
        /// </summary>
        public void addForceY( float fy )
        {
            mSpeed.y += fy;
            if ( mSpeed.y > 0 )
            {
                hitGroundInfo.clear();
            }
        }

        public void mulForce( float ry )
        {
            mSpeed.y *= ry;
        }

        /// <summary>
        /// matchCollideType tests these target bits against the other body's selfCollideBit:
        /// COLLIDE_MON|COLLIDE_PLAYER (6) against COLLIDE_PLAYER (4) matches.
        /// </summary>
        protected int targetCollideBit = COLLIDE_BIT_STATIC;

        protected const int COLLIDE_BIT_STATIC = 1;

        public const int COLLIDE_NO = 0;
        public const int COLLIDE_MAP = COLLIDE_BIT_STATIC;
        public const int COLLIDE_MON = 1 << 1;
        public const int COLLIDE_PLAYER = 1 << 2;
        public const int COLLIDE_OBJ = 1 << 3;

        protected int selfCollideBit = 0;

        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        protected bool bNoWalkGround;
        /// <summary>
        /// Packs the wall, ceiling, gravity, ground-check, physic and one-step flags behind the
        /// bool properties below.
        /// </summary>
        private BIT bit;

        private const int BIT_WALL_R = 1 << 1;
        private const int BIT_WALL_L = 1 << 2;
        private const int BIT_CEILING = 1 << 3;
        private const int BIT_NO_GRAVITY = 1 << 4;
        private const int BIT_WALK_UP_STRAR = 1 << 5;
        private const int BIT_NO_GROUND_CHECK = 1 << 6;
        private const int BIT_NO_PHYSIC = 1 << 7;
        private const int BIT_TMP_NO_GRAVITY = 1 << 8;
        private const int BIT_TMP_NO_COLLIDE_Y = 1 << 9;

        public int skipCheckPlatformCounter = 0;
        /// <summary>
        /// Only ORIGINAL lets doWalkOriGround follow the current line group.
        /// </summary>
        protected WalkGroundInfo.MOVE_TYPE moveType = WalkGroundInfo.MOVE_TYPE.ORIGINAL;

        //-----------------------------
        
        public bool bWallR
        {
            get
            {
                return bit.check( BIT_WALL_R );
            }
        }

        public bool bWallL
        {
            get
            {
                return bit.check( BIT_WALL_L );
            }
        }

        public bool bWall
        {
            get
            {
                return bWallR || bWallL;
            }
        }
        
        public bool bNoGravity
        {
            get
            {
                return bit.check( BIT_NO_GRAVITY );
            }
            set
            {
                bit.copy( BIT_NO_GRAVITY, value );
            }
        }
        public bool bTmpNoGravity
        {
            get
            {
                return bit.check( BIT_TMP_NO_GRAVITY );
            }
            set
            {
                bit.copy( BIT_TMP_NO_GRAVITY, value );
            }
        }

        public bool bTmpNoCollideY
        {
            get
            {
                return bit.check( BIT_TMP_NO_COLLIDE_Y );
            }
            set
            {
                bit.copy( BIT_TMP_NO_COLLIDE_Y, value );
            }
        }

        public bool bNoGroundCheck
        {
            get
            {
                return bit.check( BIT_NO_GROUND_CHECK );
            }
            set
            {
                bit.copy( BIT_NO_GROUND_CHECK, value );
            }
        }

        public bool bNoPhysic
        {
            get
            {
                return bit.check( BIT_NO_PHYSIC );
            }
            set
            {
                bit.copy( BIT_NO_PHYSIC, value );
            }
        }

        protected bool bCheckExtLG = true;
        protected bool bCheckPlatform = true;

        /// <summary>
        /// One-step multiplier on horizontal movement; doMoveX resets it to 1 as soon as it has
        /// been applied.
        /// </summary>
        public float xSpeedScale = 1;
        //-----------------------------
        public bool bCollideStatic
        {
            get
            {
                return ( targetCollideBit & COLLIDE_BIT_STATIC ) != 0;
            }
        }
        //-----------------------------
        public bool matchCollideType( PhysicObj po )
        {
            return ( targetCollideBit & po.selfCollideBit ) != 0;
        }
        //-----------------------------
        public bool selfAtRightside( PhysicObj po )
        {
            return pos.x > po.pos.x;
        }

        //-----------------------------
        public void setPos( float x, float y )
        {
            mPos.x = x;
            mPos.y = y;
        }

        //-----------------------------
        public void setSize( Point s )
        {
            size = s;
        }

        //-----------------------------
        public void setSize( float w, float h )
        {
            size.x = w;
            size.y = h;
        }
        //-----------------------------
        public void setPos( Point pnt )
        {
            mPos = pnt;
        }

        //-----------------------------
        public void setSpeedY( float sy )
        {
            mSpeed.y = sy;
        }

        //-----------------------------
        public void enableSpeedX( bool b )
        {
            if ( b )
            {
                xSpeedReduce = 0;
            }
            else
            {
                xSpeedReduce = MAX_X_SPEED_REDUCE;
            }
        }
        //-----------------------------
        private const float MAX_X_SPEED_REDUCE = 1e11f;

        /// <summary>
        /// Captures pos, prePos, speed, gravityScale, minSpeedY and the flag bits; extShift, size,
        /// xSpeedReduce and ground info are not included.
        /// </summary>
        public BackupPhysic _backupState()
        {
            return new BackupPhysic()
            {
                mPos = mPos,
                mPrePos = mPrePos,
                speed = mSpeed,
                gravityScale = gravityScale,
                minSpeedY = minSpeedY,
                bit = bit
            };
        }

        public void restoreState( BackupPhysic pho )
        {
            if ( pho == null )
            {
                return;
            }

            mPos = pho.mPos;
            mPrePos = pho.mPrePos;
            mSpeed = pho.speed;
            gravityScale = pho.gravityScale;
            minSpeedY = pho.minSpeedY;
            bit = pho.bit;
        }
        
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        public void clearGroundState()
        {
        }
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        //-----------------------------
        protected const float WALL_GAP = 0.001f;
        public const float GROUND_GAP = 0.001f;
        protected const float CEILING_GAP = 0.001f;

        public SOFT_BLOCK softBlock;
        /// <summary>
        /// Tests whether this step's horizontal move ran into target. It reads mPrePos, so preWork
        /// must have run. There is no block when prePos.x is exactly 0 or x did not change, and the
        /// body's rect bottom is raised by bottomDY before testing.
        /// </summary>
        public bool checkSoftBlockX( Rect targetRect, SOFT_BLOCK targetBlock, float softDX, float bottomDY )
        {
            float dx = pos.x - mPrePos.x;

            if ( mPrePos.x == 0 )
            {
                return false;
            }

            if ( dx == 0 )
            {
                return false;
            }

            Rect orgRect = rect;
            orgRect.bottom += bottomDY;


            // SOFT sweeps from the previous trailing edge to the leading edge plus softDX + 0.4,
            // and blocks only if the previous leading edge was short of the target's centre.
            // Moving right with prePos.x 4 and width 2 (edge 5): a centre at 6 blocks, a centre at
            // 4.5 lets the body squeeze past.
            if ( targetBlock == SOFT_BLOCK.SOFT )
            {
                // 軟性，可以從旁邊擠牆
                if ( dx > 0 )
                {
                    orgRect.left = ( mPrePos.x - size.x / 2 );
                    orgRect.right += softDX + 0.4f;

                    if ( !orgRect.isOverlap( targetRect ) )
                    {
                        return false;
                    }

                    if ( !( mPrePos.x + size.x / 2 < targetRect.centerX ) )
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    orgRect.right = ( mPrePos.x + size.x / 2 );
                    orgRect.left -= softDX + 0.4f;

                    if ( !orgRect.isOverlap( targetRect ) )
                    {
                        return false;
                    }

                    if ( !( mPrePos.x - size.x / 2 > targetRect.centerX ) )
                    {
                        return false;
                    }
                    return true;
                }
            }
            else
            {
                // Every value other than SOFT, NO included, only extends the leading edge by
                // softDX + 0.4 and blocks on any overlap.
                if ( dx > 0 )
                {
                    orgRect.right += softDX + 0.4f;

                    if ( !orgRect.isOverlap( targetRect ) )
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    orgRect.left -= softDX + 0.4f;

                    if ( !orgRect.isOverlap( targetRect ) )
                    {
                        return false;
                    }
                    return true;
                }
            }
        }

        protected bool bPassWall;
        protected bool bPassCeiling;
        
        public bool checkSoftBlockX( PhysicObj target, float softDX, float bottomDY )
        {
            return checkSoftBlockX( target.rect, target.softBlock, softDX, bottomDY );
        }
        //-----------------------------
        private bool doWalkOriGround( float dx, PhysicMan pman )
        {
            Point doWalkPos = mPos;
            doWalkPos.x += dx;
            if ( moveType == WalkGroundInfo.MOVE_TYPE.ORIGINAL )
            {
                if ( hitGroundInfo.highLineGroup != null )
                {
                    walkGroundInfo.set( doWalkPos, dx, moveType );

                    if ( pman.doWalkOriGround( walkGroundInfo, hitGroundInfo.highLineGroup, hitGroundInfo.highFloor, this ) )
                    {
                        mSpeed.y = 0;
                        hitGroundInfo.itrPos = walkGroundInfo.itrPos;
                        mPos.x = doWalkPos.x;
                        mPos.y = walkGroundInfo.itrPos.y + WALL_GAP;
                        return true;
                    }


                    // 上階無效，下階找
                    doWalkPos.y += 0.2f;

                    hitGroundInfo.set( doWalkPos, 0.001f, -0.5f);

                    if ( pman.doHitGround( hitGroundInfo, this, bCheckPlatform && skipCheckPlatformCounter == 0, bCheckExtLG ) )
                    {
                        if ( hitGroundInfo.highFloor.line.p1.x == 48 )
                        {
                        }
                        mPos.x = doWalkPos.x;
                        mPos.y = ( hitGroundInfo.itrPos.y + WALL_GAP );
                        mSpeed.y = 0;
                        return true;
                    }
                }
            }

            return false;
        }
        //-----------------------------
        bool doMoveX( float timePass, float dy, PhysicMan pman, bool bDoCollide, out bool bWalkOnOriGround )
        {
            bool hitWall = false;
            bWalkOnOriGround = false;
            {
                float dx = ( extShift.x + mSpeed.x ) * timePass * xSpeedScale;
                xSpeedScale = 1;

                if ( dx == 0 )
                {
                    return hitWall;
                }

                if ( bInMud )
                {
                    // Mud scales the step by an eased factor of the depth, never below 0.3.
                    float rateDepth = Talribex.Tween.Easing.ExpoEaseIn(inMudDepth, 1, 0.3f, 2);
                    if ( rateDepth < 0.3f )
                    {
                        rateDepth = 0.3f;
                    }
                    dx *= rateDepth;
                }

                bit.clear( BIT_WALL_R );
                bit.clear( BIT_WALL_L );

                // Passing walls, or standing on a sloped platform with no edge in the move
                // direction, skips the wall test so the body follows the ground instead.
                bool bIgnoreByPlatform = false;

                if ( bPassWall )
                {
                    bIgnoreByPlatform = true;
                }

                if ( hitGroundInfo.highFloor != null &&
                    hitGroundInfo.highFloor.type == Floor.TYPE.PLATFORM &&
                    !hitGroundInfo.highFloor.line.bHorz )
                {
                    if ( dx > 0 )
                    {
                        if ( !hitGroundInfo.highFloor.bEdgeR )
                        {
                            bIgnoreByPlatform = true;
                        }
                    }
                    else
                    {
                        if ( !hitGroundInfo.highFloor.bEdgeL )
                        {
                            bIgnoreByPlatform = true;
                        }
                    }
                }


                if ( size.y == 0 )
                {
                    mPos.x += dx;
                }
                else
                {
                    // The wall probe reaches WALL_GAP further than the move in its direction.
                    float dxright = dx;
                    if ( dx > 0 )
                    {
                        dxright += WALL_GAP;
                    }
                    else
                    {
                        dxright -= WALL_GAP;
                    }

                    if ( !bDoCollide )
                    {
                        mPos.x += dx;
                    }
                    else if ( bIgnoreByPlatform )
                    {
                        if ( !bTmpNoCollideY && doWalkOriGround( dx, pman ) )
                        {
                            bWalkOnOriGround = true;
                            return hitWall;
                        }

                        mPos.x += dx;
                        walkGroundInfo.set( pos, dx, moveType );
                        if ( !bTmpNoCollideY )
                        {
                            if ( pman.doWalkGround( walkGroundInfo, this, bCheckPlatform && skipCheckPlatformCounter == 0, bCheckExtLG ) )
                            {
                                if ( dy <= 0 )
                                {
                                    mPos.y = walkGroundInfo.itrPos.y + WALL_GAP;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A wall stops the body WALL_GAP short of stopPos: stopPos.x 20, width 2,
                        // moving right gives pos.x 18.999.
                        hitWallInfo.set( pos, size, dxright );
                        if ( pman.doHitWall( hitWallInfo, this, bCheckExtLG ) )
                        {
                            if ( dx > 0 )
                            {
                                mPos.x = hitWallInfo.stopPos.x - size.x / 2 - WALL_GAP;
                                bit.copy( BIT_WALL_R, true );
                                hitWall = true;
                            }
                            else
                            {
                                mPos.x = hitWallInfo.stopPos.x + size.x / 2 + WALL_GAP;
                                bit.copy( BIT_WALL_L, true );
                                hitWall = true;
                            }
                        }
                        else
                        {
                            hitHeadInfo.set( pos, size, dxright );
                            // A head hit leaves x unchanged for this step.
                            if ( pman.doHitHead( hitHeadInfo, this ) )
                            {
                                // nothing happen
                            }
                            else
                            {
                                if ( !bTmpNoCollideY && doWalkOriGround( dx, pman ) )
                                {
                                    bWalkOnOriGround = true;
                                    return hitWall;
                                }

                                mPos.x += dx;
                                if ( !bNoWalkGround )
                                {
                                    walkGroundInfo.set( mPos, dx, moveType );
                                    if ( !bTmpNoCollideY )
                                    {
                                        if ( pman.doWalkGround( walkGroundInfo, this, bCheckPlatform && skipCheckPlatformCounter == 0, bCheckExtLG ) )
                                        {
                                            // While moving down or level, the body snaps onto the
                                            // walked ground. While rising, it is pulled up only if
                                            // it is at or below that ground.
                                            if ( dy <= 0 )
                                            {
                                                mPos.y = walkGroundInfo.itrPos.y + WALL_GAP;
                                            }
                                            else if ( mPos.y > walkGroundInfo.itrPos.y + WALL_GAP )
                                            {
                                                // nothing
                                            }
                                            else
                                            {
                                                mPos.y = walkGroundInfo.itrPos.y + WALL_GAP;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return hitWall;
        }
        //-----------------------------
        public void doSoftBlockX( PhysicMan pman )
        {
            mPos.x = mPrePos.x;

            if ( hitGroundInfo.highFloor != null )
            {
                mPos.y = mPrePos.y;
            }
            else
            {
                Line checkLLine = new Line( pos, centerPos );
                Point itr = new Point();
                if ( pman.checkGround( checkLLine, ref itr ) != null )
                {
                    mPos.y = itr.y + 0.001f;
                }
            }
        }
        

        public virtual void draw( DrawTool dt )
        {
            if ( drawZ == NO_DRAW_Z )
            {
                dt.drawBox2D( rect, Color.gray );
            }
            else
            {
                dt.drawBox2DZ( rect, drawZ, Color.gray );
            }
        }
        protected const int CHECK_BIT_SIZE = BIT_NO_PHYSIC;
        //-----------------------------

        //-----------------------------
        public void preWork( TimeInfo info )
        {
            // Must run before work each step; checkSoftBlockX and doSoftBlockX measure movement
            // from the value stored here.
            mPrePos = mPos;
        }

        /// <summary>
        /// Field order here must match read exactly: a zero byte, pos, speed, extShift,
        /// gravityScale, minSpeedY, then the flag bits. prePos and size are not written.
        /// </summary>
        public virtual void write( BinWriter io )
        {
            byte checkSum = 0;
            io.write( checkSum );

            mPos.write( io );
            mSpeed.write( io );
            extShift.write( io );
            io.write( gravityScale );
            io.write( minSpeedY );

            bit.write( io );
        }
        public virtual void read( BinReader io )
        {
            byte checkSum = 0;
            io.read( out checkSum );

            mPos.read( io );
            mSpeed.read( io );
            extShift.read( io );
            io.read( out gravityScale );
            io.read( out minSpeedY );

            bit.read( io );
        }

        /// <summary>
        /// The base save holds only the single byte; read must consume the same number of bytes to
        /// stay aligned.
        /// </summary>
        public virtual void writeSave( BinWriter io )
        {
            byte checkSum = 0;
            io.write( checkSum );
        }

        public virtual void readSave( BinReader io )
        {
            byte checkSum = 0;
            io.read( out checkSum );
        }

        /// <summary>
        /// Makes the body ride a moving gate block. Going down, it attaches when its feet are
        /// between 0.5 below and 1 above the box top: top 5 with feet at 5.6 snaps to 5.001. Going
        /// up, feet inside the box are placed exactly on its top, with no gap.
        /// </summary>
        public void checkStandOnUpDownGateBlock( float groundPreY, float groundNewY, Rect oriRect, Rect boxRect, LineGroup lg )
        {
            if ( groundPreY > groundNewY )
            {
                // 從上往下

                float hurtY = mPos.y - boxRect.top;
                if ( hurtY < 1 && hurtY >= -0.5 )
                {
                    hitGroundInfo.highFloor = lg.getFirstFloor();
                    hitGroundInfo.highLineGroup = lg;
                    hitGroundInfo.highObj = null;
                    hitGroundInfo.itrPos.y = boxRect.top;

                    mPos.y = ( hitGroundInfo.itrPos.y + WALL_GAP );
                }
            }
            else if ( groundPreY < groundNewY )
            {
                // 從下往上
                if ( mPos.y <= boxRect.top && mPos.y >= boxRect.bottom )
                {
                    hitGroundInfo.highFloor = lg.getFirstFloor();
                    hitGroundInfo.highLineGroup = lg;
                    hitGroundInfo.highObj = null;
                    hitGroundInfo.itrPos.y = boxRect.top;
                    
                    mPos.y = boxRect.top;
                }
            }
        }

        /// <summary>
        /// Makes the body ride moving ground. Going down, feet 0 to 0.5 above the old ground y
        /// follow it. Going up, feet between the old and new y are lifted: old 3, new 4, feet 3.5
        /// end at 4.001.
        /// </summary>
        public void checkStandOnUpDownGround( float groundPreY, float groundNewY, PhysicObj groundObj, LineGroup lg )
        {


            if ( groundPreY > groundNewY )
            {
                // 從上往下

                float hurtY = mPos.y - groundPreY;
                if ( hurtY < 0.5f && hurtY >= 0 )
                {
                    hitGroundInfo.highFloor = lg.getFirstFloor();
                    hitGroundInfo.highLineGroup = lg;
                    hitGroundInfo.highObj = groundObj;
                    hitGroundInfo.itrPos.y = groundNewY;
                    mPos.y = hitGroundInfo.itrPos.y + WALL_GAP;
                }
            }
            else if ( groundPreY < groundNewY )
            {
                // 從下往上
                if ( groundPreY <= pos.y && groundNewY >= pos.y )
                {
                    hitGroundInfo.highFloor = lg.getFirstFloor();
                    hitGroundInfo.highLineGroup = lg;
                    hitGroundInfo.highObj = groundObj;
                    hitGroundInfo.itrPos.y = groundNewY;
                    mPos.y = hitGroundInfo.itrPos.y + WALL_GAP;
                }
            }
        }



        /// <summary>
        /// Vertical probe 4 units tall at the leading bottom corner, from 2 below the feet to 2
        /// above them.
        /// </summary>
        public bool checkFrontGround( bool bFaceRight, PhysicMan pman )
        {
            Point itr = new Point();
            Line checkLLine = new Line();
            if ( bFaceRight )
            {
                checkLLine.p1 = new Point( rect.right, rect.bottom - 2 );
                checkLLine.p2 = new Point( rect.right, rect.bottom + 2 );
                return pman.checkGround( checkLLine, ref itr ) != null;
            }
            else
            {
                checkLLine.p1 = new Point( rect.left, rect.bottom - 2 );
                checkLLine.p2 = new Point( rect.left, rect.bottom + 2 );
                return pman.checkGround( checkLLine, ref itr ) != null;
            }
        }

        public bool checkFrontGroundPlatform( bool bFaceRight, PhysicMan pman )
        {
            Point itr = new Point();
            Line checkLLine = new Line();
            if ( bFaceRight )
            {
                checkLLine.p1 = new Point( rect.right, rect.bottom - 2 );
                checkLLine.p2 = new Point( rect.right, rect.bottom + 2 );
                return pman.checkGroundPlatform( checkLLine, ref itr ) != null;
            }
            else
            {
                checkLLine.p1 = new Point( rect.left, rect.bottom - 2 );
                checkLLine.p2 = new Point( rect.left, rect.bottom + 2 );
                return pman.checkGroundPlatform( checkLLine, ref itr ) != null;
            }
        }

        public static Point doGravity( Point curSpeed, float timePass )
        {
            // Uses a fixed 45 per second, not the 65 × gravityScale that work applies.
            curSpeed.y += ( -45 * timePass );
            return curSpeed;
        }

        public void doMudInfo( float timePass, PhysicMan pman )
        {
            Rect orgRect = rect;
            float mudY = 0;
            if ( pman.checkInMud( orgRect, ref mudY ) )
            {
                // Depth is the mud surface minus the feet: surface 3 with feet at 1.5 gives 1.5,
                // which is still not deep by isInDeepMud's 1.8 limit.
                inMudDepth = mudY - pos.y;
                bInMud = true;
                return;
            }
            bInMud = false;
        }

        public bool isInDeepMud()
        {
            return bInMud && inMudDepth > 1.8f;
        }
    }
}
