/*
 * Drives a crow that idles until the hero comes near, then takes off and flies away before hiding.
 * preWork steps a state machine each frame. IDLE cycles random idle acts and watches a box around
 * the crow. TO_FLY waits for the take-off act to end and rolls random speed limits and rates. The
 * final branch pushes the crow sideways and up until a clock ends, then hides its animation. The
 * facing rolled on stage entry fixes the flight direction.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Physic;

namespace Night
{
    public class Crow : StageActObj
    {
        enum STATE
        {
            IDLE,
            TO_FLY,
            FLY,
            HIDE
        }

        STATE state;

        string[] vIdleActName = new string[] { "站立", "站立2", "站立3", "站立4", "5" };
        Point flySpeed;
        Point flySpeedMax;
        Point flySpeedInc;
        Hero hero;
        Clock maxSpeedClock = new Clock (10);

        public Crow ()
        {
            defZ = 0.5f;
            bFixInStageX = false;
            filePathName = "Character/Crow";
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;
            targetCollideBit = 0;
            gravityScale = 0;
            attackTargetFlag = 1;
            hero = (Hero)Game.theOne.curStage.getMainObj ();
            bFaceRight = UnityEngine.Random.Range (0, 2) == 0;
        }

        public override void onEnterStage (Stage stage)
        {
            base.onEnterStage (stage);
            // Range(0, 2) on ints returns 0 or 1, so each facing is equally likely, and it is
            // rolled again here on stage entry.
            bFaceRight = UnityEngine.Random.Range (0, 2) == 0;
            actSys.startAct ("站立");
        }

        static int[] vBlockObjID = new int[] {
            (int)SID.MINION_A,
            (int)SID.HERO,
            (int)SID.HEAVY_KNIGHT
        };

        public override void preWork (StageInfo info)
        {
            base.preWork (info);
            if (state == STATE.IDLE) {
                // The watched box is the crow's rect grown by 5 on every side.
                Rect viewBox = rect;
                viewBox.left -= 5;
                viewBox.right += 5;
                viewBox.top += 5;
                viewBox.bottom -= 5;
                clearForceY ();
                float length = actSys.curAct.getOriTimeLength (actSys.bNoCutFrame);
                // When the current act has run its full length a random idle act is started, which
                // may be the same one again.
                if (actSys.isOverTime (length)) {
                    int actIdx = UnityEngine.Random.Range (0, vIdleActName.Length);
                    actSys.startAct (vIdleActName[actIdx]);
                }
                if (viewBox.isOverlap (hero.rect)) {
                    state = STATE.TO_FLY;
                    actSys.startAct ("起飛");
                }
            }
            else if (state == STATE.TO_FLY) {
                if (actSys.curAct.name != "起飛") {
                    state = STATE.FLY;
                    addForce (0, 1);
                    // Integer Range excludes its upper bound, so max speed x is 10 to 19 and y is
                    // 4 to 11, while rates are x 8 to 19 and y 2 to 19.
                    float maxX = UnityEngine.Random.Range (10, 20);
                    float maxY = UnityEngine.Random.Range (4, 12);
                    flySpeedMax = new Point (maxX, maxY);
                    flySpeedInc.x = UnityEngine.Random.Range (8, 20);
                    flySpeedInc.y = UnityEngine.Random.Range (2, 20);
                }
            }
            else {
                maxSpeedClock.work (info.timeInfo.timePass);
                if (maxSpeedClock.bEnd) {
                    state = STATE.HIDE;
                    aniObj.show (false);
                }
                else {
                    // Each component's step size is its rate times elapsed time, so speed changes
                    // scale with frame time. Facing left only negates x, and y stays positive.
                    flySpeed.x = Math.stepNear (flySpeedMax.x
                        , flySpeed.x
                        , flySpeedInc.x * info.timeInfo.timePass);
                    flySpeed.y = Math.stepNear (flySpeedMax.y
                        , flySpeed.y
                        , flySpeedInc.y * info.timeInfo.timePass);
                    clearForce ();
                    if (bFaceRight) {
                        addExtShift (flySpeed.x, flySpeed.y);
                    }
                    else {
                        addExtShift (-flySpeed.x, flySpeed.y);
                    }
                }
            }
            Talribex.Input.KeyMan keyMan = info.keyMan;
        }

        public override void afterWork (StageInfo info)
        {
            base.afterWork (info);
            doSoftBlockX (vBlockObjID, info);
        }
    }
}
