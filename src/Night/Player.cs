/*
 * Drives the player's sickle-hook move in two phases. The act system's notification in afterWork
 * commits the highlighted hook and sends the Sickle flying to it. doSickleHook keeps the nearest
 * reachable hook highlighted. Once the sickle arrives, it pulls the player toward that hook with
 * gravity off. stopSickleHook ends the move on arrival or on any wall, ceiling or ground contact.
 * The three hook and sickle fields are shared state: focusHookObj is set by doSickleHook and read
 * by afterWork, and workHookObj stays set until stopSickleHook clears it.
 */
using Talribex;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using System;

namespace Night
{
    public class Player : StageActObj
    {

        public Player():base()
        {
            filePathName = "Character/player";
            bUseInput = true;
            bNoWriteEditor = true;
            bNoAutoRelease = true;
            mRecordMode = RecordMode.PLAYER;
            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 4;
            queryUnitAttr();
            queryActiveOverlapGroup();
            queryPassiveOverlap(1);
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            var keyMan = info.keyMan;
        }

       

        /// <summary>
        /// Asks the stage for the nearest HOOK, then drops it unless its angle from the player's
        /// centre lies on the side being faced. Facing right keeps angles of 90 or less, or 315 or
        /// more. Facing left keeps only angles strictly between 90 and 315. For example, a hook at
        /// 180 degrees survives only when facing left, and one at 45 only when facing right. The
        /// method returns null when no hook qualifies.
        /// </summary>
        private Hook getNearHook(Stage stage)
        {
            var hook = (Hook)stage.getNearestObjInType(SID.HOOK, bFaceRight, centerPos, 12);
            if (hook != null)
            {
                //把不能鉤到的鉤子拿掉
                float deg = Talribex.Math.getDegree(centerPos, hook.pos);
                //右邊的鉤子
                if (bFaceRight)
                {
                    if (90 < deg && deg < 270 + 45)
                    {
                        hook = null;
                    }
                }
                else
                {
                    if (!(90 < deg && deg < 270 + 45))
                    {
                        hook = null;
                    }
                }
            }
            return hook;
        }

        /// <summary>
        /// Created the first time doSickleHook runs and reused after that; stopSickleHook only
        /// hides it.
        /// </summary>
        Sickle sickleObj=null;

        private void startSickleHook()
        {

        }

        /// <summary>
        /// Undoes the pull: it restores the gravity the pull set to 0 and turns the highlighted
        /// work hook back to "off". It clears workHookObj, so doSickleHook returns early until
        /// afterWork commits a new hook. With bChangeAct, the act is chosen by ground contact.
        /// </summary>
        private void stopSickleHook(bool bChangeAct)
        {

            if (sickleObj != null)
                sickleObj.startHide();


            enableMoveControl(false);

            gravityScale = 1;
            if (bChangeAct)
            {
                if (bOnGroundOrObj)
                {
                    actSys.startAct("站立");
                }
                else
                {
                    actSys.startAct("跳躍/高點");
                }
            }
            if (workHookObj != null)
            {
                workHookObj.aniObj.updateDisplay("off", true);
            }
            workHookObj = null;
        }

        private float getHookShiftSpeed()
        {
            return 10;
        }

        /// <summary>
        /// focusHookObj is the hook currently shown as "focus"; workHookObj is the hook afterWork
        /// committed to.
        /// </summary>
        Hook focusHookObj=null;
        Hook workHookObj = null;

        private void doSickleHook(StageInfo info)
        {
            var stage= info.stage;
            //第一次聚焦鉤子時,產生鐮刀
            if (sickleObj == null)
            {

                sickleObj = (Sickle)info.stage.createObj(SID.SICKLE);
                sickleObj.init(this);
            }

            //取得最近的鉤子
            Hook nearHook = getNearHook(stage);
            
            //判斷是否改變focusHookObj
            if (nearHook != focusHookObj)
            {
                //主角focus一個新的Hook
                if (nearHook != null)
                {
                    nearHook.aniObj.updateDisplay("focus", true);
                }
                //取消focus
                if (focusHookObj != null)
                {
                    focusHookObj.aniObj.updateDisplay("off", true);
                }
                // The new hook is lit before the old one is switched off; when nearHook is null,
                // only the old one is switched off.
                focusHookObj = nearHook;
            }

            //沒有任何鉤子
            if (workHookObj == null)
            {
                // Nothing is committed, so only the highlight above is maintained.
                return;
            }

            //目前focus 的是工作中的鉤子
            workHookObj.aniObj.updateDisplay("focus", true);

            //剛到目的地
            if (sickleObj.moveControl.bJustReach)
            {
                // The sickle has just reached the hook, so the second phase begins. The player
                // turns toward the hook and gravity and forces are cleared. The player's own move
                // control then carries it in a straight line at getHookShiftSpeed.
                bFaceRight = workHookObj.pos.x > pos.x;

                enableMoveControl(true);
                actSys.startAct("使用鐮刀/拉近");
                gravityScale = 0;
                clearForce();

                // Lifts the player slightly so the pull does not start while touching the ground,
                // which the else branch treats as a stop.
                setPos(pos.x, pos.y + 0.002f);


                Point toPos = workHookObj.pos;
                // The target sits half the player's height below the hook; with the hook at y 10
                // and size.y 2, the player is aimed at y 9.
                toPos.y -= size.y / 2;
                moveControl.setFromToAbsPos(pos, toPos);
                moveControl.mode = MoveControl.MODE.FORWARD;
                moveControl.speed = getHookShiftSpeed();
            }
            else
            {
                if (moveControl != null)
                {
                    //快抵達目的地,彈跳起來
                    if (moveControl.bJustReach)
                    {
                        // The player's own pull has just ended; the launch act starts first and
                        // stopSickleHook(false) keeps it from being replaced.
                        actSys.startAct("使用鐮刀/彈射");

                        stopSickleHook(false);
                    }

                    //撞牆撞天花板
                    if (bWall || bCeiling || bOnGroundOrObj) {
                        // Any contact during the pull aborts it, and stopSickleHook picks the
                        // standing or airborne act.
                        stopSickleHook(true);            
                    }
                }
            }
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // AI-driven players never trigger the hook.
            if (hasAI())
            {
                return;
            }


            // Any popped notification fires the hook. focusHookObj is only set inside doSickleHook
            // after sickleObj is created, so sickleObj exists whenever this branch uses it.
            var aeop = actSys.popNotify();
            if (aeop != null)
            {
                //focus到目標
                if (focusHookObj != null)
                {
                    workHookObj = focusHookObj;
                
                    sickleObj.startMove(focusHookObj.pos);
                }
                else
                {
                    stopSickleHook(true);
                }
            }
        }

       
    }
}
