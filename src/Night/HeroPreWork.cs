/*
 * Prepares the hero each frame before movement and reacts when the action system switches acts.
 * preWork first decides which key input this frame may use, then handles ladder waits, save
 * points, item boxes, slopes, platform drops, moving chains, a roll for one weapon and air
 * steering, with base.preWork called in the middle. The climb probes cast short lines against
 * physicMan to find a ledge and fill the shared climbPos, climbFloor and climbMoveBlock fields,
 * and doClimbUp turns a hit into a grab act. onChangeAct and onCheckChangeActSword receive the new
 * and current act and set damage rates, speed rates, bow state and flags. When a grab act ends in
 * "站立", onChangeAct moves the hero to climbPos, shifted by any drift of the grabbed move block.
 */
namespace Night
{
    using UnityEngine;

    using Talribex.Time;
    using Talribex.ActSystem;
    using Talribex.SideScroller;
    using Talribex.Geometry;
    using Talribex.Physic;
    using Talribex.Item;
using Rect = Talribex.Geometry.Rect;

    public partial class Hero : StageActObj
    {
        /// <summary>
        /// Per-frame setup for the hero; its early returns (no itemSpellMan, waiting for a ladder
        /// load, a save point) skip every later step, base.preWork included.
        /// </summary>
        public override void preWork(StageInfo info)
        {
            // An exhausted hero gets no input: nulling info.keyMan makes every step below that
            // reads it, and base.preWork, see no keys this frame.
            if (spState == SP_STATE.EXTHAUSTED)
            {
                info.keyMan = null;
            }

            // Without an item/spell manager nothing else runs, not even base.preWork.
            if (itemSpellMan == null)
                return;

            // Read before the enter-world check nulls info.keyMan, so this local keeps the keys
            // for the roll and air-steering checks at the end unless the fall check reloads it.
            KeyMan keyMan = (KeyMan)info.keyMan;
            doDebugToggle(keyMan);


            // Talking to an NPC needs UP pressed this frame while no horizontal move is held, and
            // no forced-closed default window.
            if (!GameUI.theOne.bForceCloseDefaultWnd && keyMan != null)
            {
                if (keyMan.isPress(KeyMan.CMD.UP))
                {
                    if (!keyMan.isDown(KeyMan.CMD.MOVE_X))
                    {
                        NPC npc = checkNPC(info.stage as Stage, keyMan);
                        if (npc != null)
                        {
                            prepareNPCDialog(info.stage as Stage, npc);
                        }
                    }
                }

            }




            // The air first-shot timer runs every frame, whatever the input state.
            airFirstShotClock.work(info.timeInfo.timePass);



            // While entering a world, later steps that read info.keyMan, including base.preWork,
            // get no input.
            if (Game.theOne.isInEnterWorld())
            {
                info.keyMan = null;
            }

            noCloneShowGO = equipMesh.getNoCloneGO(curWeaponOffset);

            itemSpellMan.preWork(info.timeInfo.timePass);


            // Cleared each frame and set again below only while a reason holds: the boss-dead
            // timer still running or a long fall.
            AE_Key.bDisableAll_A = false;
            bossDeadClock.work(info.timeInfo.timePass);
            if (!bossDeadClock.bEnd)
            {
                AE_Key.bDisableAll_A = true;
            }

            // Long-fall check: with no floor or object under the hero and a drop from
            // lastOnGroundY larger than one camera height (e.g. last ground y 20, pos.y 9, camera
            // height 10 gives 11 > 10), key state is reset and A-keys disabled.
            if (hitGroundInfo.highFloor == null && hitGroundInfo.highObj == null)
            {
                if (lastOnGroundY - pos.y > info.stage.getCameraSize().y)
                {
                    keyMan = (KeyMan)info.keyMan;
                    if (keyMan != null)
                    {
                        keyMan.resetKeyState();
                        AE_Key.bDisableAll_A = true;
                    }

                }
            }

            // While a stage-ladder load is pending the hero is pinned to walkStageLadderPos in the
            // hold act and the rest of the frame is skipped.
            if (bWaitLadderLoad)
            {
                setPos(walkStageLadderPos);
                actSys.keepAct("爬梯/停留");
                // During the cover layer's fade-in the walk is still tried but its result is
                // ignored, so the wait only ends on a success after the fade.
                if (info.stage.layerCover.isFadeIn())
                {
                    tryWalkStageLadder();
                }
                else
                {
                    if (tryWalkStageLadder())
                    {
                        bWaitLadderLoad = false;
                    }
                }
                return;
            }

            // A handled save point ends the frame here.
            if (doSavePoint(info))
                return;
            doPickItemBox(info);

            doSlopeGround(info);

            doWalkUp(info);    //必須至少先做這兩個, 因為doLadder()會使用到hitGroundInfo.highObj
            doWalkDown(info);



            // An open NPC dialog blocks movement input for move type and ladder handling, but the
            // local keyMan still drives the roll and air steering below.
            KeyMan moveKeyMan = (KeyMan)info.keyMan;
            if (dialogNPC != null)
            {
                moveKeyMan = null;
            }

            doExecution(info);




            // UP wins over DOWN when both are held; with no movement input the type stays NORMAL.
            moveType = WalkGroundInfo.MOVE_TYPE.NORMAL;
            if (moveKeyMan != null)
            {
                if (moveKeyMan.isDown(KeyMan.CMD.UP))
                {
                    moveType = WalkGroundInfo.MOVE_TYPE.UP_STAIR;
                }
                else
                if (moveKeyMan.isDown(KeyMan.CMD.DOWN))
                {
                    moveType = WalkGroundInfo.MOVE_TYPE.DOWN_STAIR;
                }
            }

            // Runs before base.preWork so the repositioning and bSkipActSystemOnce it sets take
            // effect this frame.
            doJumpDownPlatform(info);

            base.preWork(info);

            doPrepareNPCDialog();


            // Ladder handling is skipped in witch mode.
            if (!isWitchMode())
            {
                doLadder(moveKeyMan, info);
            }





            // A moving chain under the hero adds its speed as a horizontal shift (TO_LEFT
            // negative, TO_RIGHT positive, other directions zero); the chain and ground info are
            // then cleared, so the carry applies only on frames where the chain is detected again.
            hitGroundInfo.topYOffset = 0;
            if (standOnMoveBlockChain != null)
            {
                Point speed;
                speed.x = 0;
                speed.y = 0;

                if (standOnMoveBlockChain.dir == MoveBlockChain.DIR.TO_LEFT)
                {
                    speed.x = -standOnMoveBlockChain.speed;
                }
                else
                if (standOnMoveBlockChain.dir == MoveBlockChain.DIR.TO_RIGHT)
                {
                    speed.x = standOnMoveBlockChain.speed;
                }

                addExtShift(speed);

                standOnMoveBlockChain = null;
                hitGroundInfo.clear();
            }


            // Roll only for the action set at vActSys[1], compared by reference, and only when the
            // current weapon's base item ID is 67.
            if (keyMan != null && keyMan.isPress(KeyMan.CMD.ROLL) && (object)actSys == (object)vActSys[1])
            {
                Talribex.Item.ItemSlot itemSlot = getCurWeapon();
                if (itemSlot.baseItem != null && itemSlot.baseItem.ID == 67)
                {
                    // Not while already in a roll act, only on ground or an object, and only when
                    // the current act has an overlap event; MOVE_X held picks "翻滾", otherwise
                    // "後跳".
                    if (!isRollAttackAct(actSys.curAct) && bOnGroundOrObj)
                    {
                        if (actSys.curAct.hasAE_Overlap())
                        {
                            if (keyMan.isDown(KeyMan.CMD.MOVE_X))
                            {
                                actSys.startAct("翻滾");
                            }
                            else
                            {
                                actSys.startAct("後跳");
                            }

                        }

                    }
                }
            }

            // Air steering runs while extAirForceTime stays positive; onChangeAct zeroes it when a
            // non-jump act starts.
            extAirForceTime -= info.timeInfo.timePass;
            if (extAirForceTime > 0)
            {

                if (keyMan != null)
                {
                    // Pushing against the facing side changes extAirForceX by 90 per second with
                    // no limit; pushing toward it changes it by 30 per second, capped at 30 in
                    // magnitude. E.g. timePass 0.1 facing right and holding left subtracts 9 per
                    // frame.
                    if (bFaceRight)
                    {
                        if (keyMan.isCmdDown(KeyMan.CMD.MOVE_LEFT))
                        {
                            extAirForceX -= 90 * info.timeInfo.timePass;
                        }
                        else
                        if (keyMan.isCmdDown(KeyMan.CMD.MOVE_RIGHT))
                        {
                            extAirForceX += (30 * info.timeInfo.timePass);
                            if (extAirForceX > 30)
                                extAirForceX = 30;
                        }
                    }
                    else
                    {
                        if (keyMan.isCmdDown(KeyMan.CMD.MOVE_RIGHT))
                        {
                            extAirForceX += 90 * info.timeInfo.timePass;
                        }
                        else
                        if (keyMan.isCmdDown(KeyMan.CMD.MOVE_LEFT))
                        {
                            extAirForceX -= (30 * info.timeInfo.timePass);
                            if (extAirForceX < -30)
                                extAirForceX = -30;
                        }
                    }
                }

                // In "衝跳/往下" the force is clamped to the range -10 to 10 before it is applied.
                if (actSys.curAct.name == "衝跳/往下")
                {
                    if (extAirForceX < -10)
                    {
                        extAirForceX = -10;
                    }
                    else
                    if (extAirForceX > 10)
                    {
                        extAirForceX = 10;
                    }
                }
                addExtShift(extAirForceX, 0);
            }


        }




        /// <summary>
        /// Drops the hero through a platform when DOWN is held and JUMP is pressed while the
        /// current act is in vCanJumpDownActName; returns true when it did so.
        /// </summary>
        bool doJumpDownPlatform(Talribex.SideScroller.StageInfo info)
        {
            Action curAct = (Action)actSys.curAct;
            KeyMan keyMan = (KeyMan)info.keyMan;


            if (keyMan != null)
            {
                if (hitGroundInfo != null && hitGroundInfo.highFloor != null)
                {
                    if (hitGroundInfo.highFloor.type == Talribex.Physic.Floor.TYPE.PLATFORM)
                    {
                        for (int i = 0; i < vCanJumpDownActName.Length; i++)
                        {
                            if (curAct.name == vCanJumpDownActName[i])
                            {
                                if (keyMan.isDown(KeyMan.CMD.DOWN) && keyMan.isPress(KeyMan.CMD.JUMP))
                                {
                                    //如果在平台上時按下跳+下
                                    //則我們要主角跳到更下面的Ground上                                    
                                    

                                    Point pos0;
                                    pos0.x = 0;
                                    pos0.y = 0;
                                    // Asks physicMan.getGround from the current position with -1;
                                    // on a hit the hero goes 0.001 above the returned point, else
                                    // just 0.5 below the current position.
                                    Floor tmpFloor0 = info.physicMan.getGround(pos, -1, ref pos0);

                                    Point jumpPos;
                                    if (tmpFloor0 != null)
                                    {
                                        pos0.y += 0.001f;
                                        jumpPos = pos0;
                                    }
                                    else
                                    {
                                        jumpPos = pos;
                                        jumpPos.y -= 0.5f;
                                    }

                                    setPos(jumpPos);
                                    actSys.startAct("跳躍/往下");
                                    // Set with the new act so the action system skips one update
                                    // after the jump down starts.
                                    bSkipActSystemOnce = true;
                                    return true;
                                }
                            }
                        }
                    }
                }

            }


            return false;
        }


        /// <summary>
        /// Looks for a ledge beside the hero while falling and pushing toward the facing side; on
        /// success fills climbPos and climbFloor and returns true.
        /// </summary>
        bool checkClimbWallDown(StageInfo info, ref Point climbPos)
        {
            KeyMan keyMan = (KeyMan)info.keyMan;
            if (keyMan == null)
                return false;

            if (keyMan.isDown(KeyMan.CMD.MOVE_RIGHT) && bFaceRight
               || keyMan.isDown(KeyMan.CMD.MOVE_LEFT) && !bFaceRight
              )
            {
                // Only a downward speed counts; rising or zero vertical speed never grabs here.
                if (speed.y >= 0)
                {
                    return false;
                }


                Point p0, p1;

                Line line;
                line.p1 = pos;
                line.p2 = prePos;

                // The probe is the segment from pos to prePos (this frame's motion), moved
                // sideways by half the width plus 1.1 toward the facing side and up by 1; with
                // size.x 2 that is 2.1.
                float shiftX = size.x / 2f + 1.1f;
                float shiftY = 1f;

                float shiftWidth = bFaceRight ? shiftX : -shiftX;
                line.shift(shiftWidth, shiftY);

                p0.x = 0;
                p0.y = 0;
                Floor tmpFloor = info.physicMan.checkGround(line, ref p0);
                // A floor whose near end already lies within the hero's half-width is ignored, so
                // only a floor edge starting beyond the body can be grabbed.
                if (tmpFloor != null)
                {
                    if (bFaceRight)
                    {
                        if (tmpFloor.line.p1.x <= pos.x + (size.x / 2f))
                            return false;
                    }
                    else
                    if (tmpFloor.line.p2.x >= pos.x - (size.x / 2f))
                    {
                        return false;
                    }

                    //如果左右兩格都是有空的
                    //表示有牆
                    line.p1.x = bFaceRight ? pos.x + 2.9f : pos.x - 2.9f;
                    // A vertical probe at 2.9 from pos.x, spanning 2 below to 2 above the hit
                    // height, is intersected with the floor line to find the exact grab point,
                    // raised by 0.001.
                    line.p1.y = p0.y - 2;
                    line.p2 = line.p1;
                    line.p2.y = p0.y + 2;

                    p1.x = 0;
                    p1.y = 0;
                    if (tmpFloor.line.getIntersection(line, out p1))
                    {
                        climbPos.x = p1.x;
                        climbPos.y = p1.y + 0.001f;

                        climbFloor = tmpFloor;

                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Tries to grab a platform above the head; on success it snaps the hero's y to the ledge,
        /// records the floor and any move block, and refreshes the double jump.
        /// </summary>
        bool _checkClimbWallUpPlatform(StageInfo info, ref Point climbPos)
        {
            Line line;
            // When rising, the probe runs from 0.3 above the head to 0.1 below it; otherwise from
            // topPos.y plus MAX_GROND_SLIDE_TIME down to 0.2 above the head.
            if (speed.y > 0)
            {
                line.p1 = new Point(topPos.x, topPos.y + 0.3f);
                line.p2 = new Point(topPos.x, topPos.y - 0.1f);
            }
            else
            {
                line.p1 = new Point(topPos.x, topPos.y + MAX_GROND_SLIDE_TIME);
                line.p2 = new Point(topPos.x, topPos.y + 0.2f);
            }

            // checkPlatformExtend gets 0.9 of the half-width as its sideways reach.
            float shiftX = size.x / 2f * 0.9f;

            Point p0;
            p0 = new Point();
            Floor tmpFloor = info.physicMan.checkPlatformExtend(line, shiftX, ref p0);
            if (tmpFloor != null)
            {
                climbPos.x = p0.x;
                climbPos.y = p0.y + 0.001f;

                climbFloor = tmpFloor;

                //檢查climbPos位置是否有牆
                Line checkLine = new Line(climbPos, climbPos);
                // A two-unit horizontal line centred on climbPos checks for a wall at the grab
                // point; the block checks below run only when such a wall is found.
                if (bFaceRight)
                {
                    checkLine.p1.x--;
                    checkLine.p2.x++;
                }
                else
                {
                    checkLine.p1.x++;
                    checkLine.p2.x--;
                }

                Point interPos = new Point();
                if (info.stage.physicMan.checkWall(checkLine, ref interPos))
                {
                    //值牆的方向與climb方向相反
                    bool bWallBlock = false;
                    // With a wall present, the grab is refused if the floor starts past the hero's
                    // far edge, or if a ceiling lies within 1 unit above either top corner of the
                    // hero's rect.
                    if (bFaceRight)
                    {
                        if (climbFloor.line.p1.x > rect.right)
                        {
                            bWallBlock = true;
                        }
                    }
                    else
                    {
                        if (climbFloor.line.p2.x < rect.left)
                        {
                            bWallBlock = true;
                        }
                    }

                    //可能是地板面積較寬
                    //機率騙到climbPos為牆面所致
                    Line chkCeilingLine = new Line();
                    if (!bWallBlock)
                    {
                        chkCeilingLine.p1 = rect.leftTop;
                        chkCeilingLine.p2 = new Point(rect.left, rect.top + 1f);

                        Point ceilingPos = new Point();
                        if (info.stage.physicMan.checkCeiling(chkCeilingLine, ref ceilingPos) != null)
                        {
                            bWallBlock = true;
                        }
                    }

                    if (!bWallBlock)
                    {
                        chkCeilingLine.p1 = rect.rightTop;
                        chkCeilingLine.p2 = new Point(rect.right, rect.top + 1f);

                        Point ceilingPos = new Point();
                        if (info.stage.physicMan.checkCeiling(chkCeilingLine, ref ceilingPos) != null)
                        {
                            bWallBlock = true;
                        }
                    }


                    // A refused grab clears the move block and floor, so doClimbUp sees no stale
                    // ledge.
                    if (bWallBlock)
                    {
                        climbMoveBlock = null;
                        climbFloor = null;
                        return false;
                    }
                }


                if (speed.y > 0)
                {
                    setPos(pos.x, climbPos.y + 0f);
                }
                else
                {
                    setPos(pos.x, climbPos.y + 0f);
                }
                bSkipUPdateAniObjPosZ = true;

                // The move block's starting position is stored so onChangeAct can shift climbPos
                // by how far the block moved before the climb finishes.
                climbMoveBlock = info.stage.layerMan.findMoveBlock(tmpFloor);
                if (climbMoveBlock != null)
                {
                    climbMoveBlockInitPos = new Point(climbMoveBlock.goBlock);
                }

                signTable.bRefreshDoubleJump = true;
                return true;
            }

            climbMoveBlock = null;
            return false;
        }


        /// <summary>
        /// Tries to grab a ground ledge at head height; fills climbPos, climbFloor and any move
        /// block but, unlike the platform probe, leaves the hero's position to the caller.
        /// </summary>
        bool _checkClimbWallUpGround(StageInfo info, ref Point climbPos)
        {
            // The probe runs from last frame's head height (prePos.y plus size.y) to the current
            // head, shifted sideways by half the width plus 0.5.
            Line line;
            line.p1 = topPos;
            line.p1.y = prePos.y + size.y;
            line.p2 = topPos;


            float shiftX = size.x / 2f + 0.5f;
            float shiftWidth = bFaceRight ? shiftX : -shiftX;

            line.shift(shiftWidth, 0f);


            Point climbPos0 = new Point();
            climbPos0.x = 0;
            climbPos0.y = 0;
            Floor tmpFloor = info.physicMan.checkGround(line, ref climbPos0);
            if (tmpFloor != null)
            {
                // Any ceiling within 3 units above the head refuses the grab before any state is
                // changed.
                Line ceilingLine = new Line(topPos, topPos);
                ceilingLine.p2.y += 3f;
                Point interPos = new Point();
                if (info.physicMan.checkCeiling(ceilingLine, ref interPos) != null)
                {
                    return false;
                }

                climbFloor = tmpFloor;

                // The exact grab point comes from a vertical probe 2.5 from pos.x, 2 below to 2
                // above the hit, intersected with the floor line; if they do not meet, false is
                // returned with climbFloor already set.
                line.p1.x = bFaceRight ? pos.x + 2.5f : pos.x - 2.5f;
                line.p1.y = climbPos0.y - 2;
                line.p2 = line.p1;
                line.p2.y = climbPos0.y + 2;

                Point p = new Point();
                if (tmpFloor.line.getIntersection(line, out p))
                {
                    climbPos.x = p.x;
                    climbPos.y = p.y + 0.001f;

                    Line checkLine = new Line(climbPos, climbPos);
                    if (bFaceRight)
                    {
                        checkLine.p1.x--;
                        checkLine.p2.x++;
                    }
                    else
                    {
                        checkLine.p1.x++;
                        checkLine.p2.x--;
                    }

                    Point wallPos = new Point();
                    // Same wall and ceiling refusal rules as the platform grab.
                    if (info.stage.physicMan.checkWall(checkLine, ref wallPos))
                    {
                        bool bWallBlock = false;

                        if (bFaceRight)
                        {
                            if (climbFloor.line.p1.x > rect.right)
                            {
                                bWallBlock = true;
                            }
                        }
                        else
                        {
                            if (climbFloor.line.p2.x < rect.left)
                            {
                                bWallBlock = true;
                            }
                        }

                        Line chkCeilingLine = new Line();
                        if (!bWallBlock)
                        {
                            chkCeilingLine.p1 = rect.leftTop;
                            chkCeilingLine.p2 = new Point(rect.left, rect.top + 1f);

                            Point ceilingPos = new Point();
                            if (info.stage.physicMan.checkCeiling(chkCeilingLine, ref ceilingPos) != null)
                            {
                                bWallBlock = true;
                            }
                        }

                        if (!bWallBlock)
                        {
                            chkCeilingLine.p1 = rect.rightTop;
                            chkCeilingLine.p2 = new Point(rect.right, rect.top + 1f);

                            Point ceilingPos = new Point();
                            if (info.stage.physicMan.checkCeiling(chkCeilingLine, ref ceilingPos) != null)
                            {
                                bWallBlock = true;
                            }
                        }

                        if (bWallBlock)
                        {
                            climbMoveBlock = null;
                            climbFloor = null;
                            return false;
                        }


                    }

                    climbMoveBlock = info.stage.layerMan.findMoveBlock(tmpFloor);
                    if (climbMoveBlock != null)
                    {
                        climbMoveBlockInitPos = new Point(climbMoveBlock.goBlock);
                    }

                    signTable.bRefreshDoubleJump = true;
                    return true;
                }

            }

            return false;
        }


        /// <summary>
        /// Mid-height variant: the head-height probe is moved 2.4 down and sideways by half the
        /// width plus 1.1; it has no ceiling or wall checks and does not refresh the double jump.
        /// </summary>
        bool _checkClimbWallMidGround(StageInfo info, ref Point climbPos)
        {
            Line line;
            line.p1 = topPos;
            line.p1.y = prePos.y + size.y;
            line.p2 = topPos;
            line.shift(0, -2.4f);

            float shiftX = size.x / 2f + 1.1f;
            float shiftWidth = bFaceRight ? shiftX : -shiftX;


            line.shift(shiftWidth, 0f);


            Point climbPos0 = new Point();
            Floor tmpFloor = info.physicMan.checkGround(line, ref climbPos0);
            if (tmpFloor != null)
            {
                climbFloor = tmpFloor;

                // On a hit it writes climbFloor even when the intersection below fails and false
                // is returned.
                line.p1.x = bFaceRight ? pos.x + 2.5f : pos.x - 2.5f;
                line.p1.y = climbPos0.y - 2;
                line.p2 = line.p1;
                line.p2.y = climbPos0.y + 2;

                Point p = new Point();
                if (tmpFloor.line.getIntersection(line, out p))
                {
                    climbPos.x = p.x;
                    climbPos.y = p.y + 0.001f;

                    climbMoveBlock = info.stage.layerMan.findMoveBlock(tmpFloor);
                    if (climbMoveBlock != null)
                    {
                        climbMoveBlockInitPos = new Point(climbMoveBlock.goBlock);
                    }
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// With UP held the platform grab is tried first; the ground grab is tried when UP is held
        /// or when pushing toward the facing side.
        /// </summary>
        bool checkClimbWallUp(StageInfo info, ref Point climbPos)
        {
            KeyMan keyMan = (KeyMan)info.keyMan;
            if (keyMan == null)
                return false;

            if (keyMan.isDown(KeyMan.CMD.UP))
            {
                if (_checkClimbWallUpPlatform(info, ref climbPos))
                    return true;
            }

            if (keyMan.isDown(KeyMan.CMD.MOVE_RIGHT) && bFaceRight
               || keyMan.isDown(KeyMan.CMD.MOVE_LEFT) && !bFaceRight
               || keyMan.isDown(KeyMan.CMD.UP)
              )
            {
                if (_checkClimbWallUpGround(info, ref climbPos))
                    return true;
            }


            return false;
        }

        /// <summary>
        /// The mid-height grab is tried only when pushing toward the facing side.
        /// </summary>
        bool checkClimbWallMid(StageInfo info, ref Point climbPos)
        {
            KeyMan keyMan = (KeyMan)info.keyMan;
            if (keyMan == null)
                return false;

            if (keyMan.isDown(KeyMan.CMD.MOVE_RIGHT) && bFaceRight
               || keyMan.isDown(KeyMan.CMD.MOVE_LEFT) && !bFaceRight
              )
            {
                if (_checkClimbWallMidGround(info, ref climbPos))
                    return true;
            }


            return false;
        }


        /// <summary>
        /// Climb state step: UP_ACT or MID_ACT falls back to NO once the current act's name no
        /// longer contains "攀爬"; from NO a grab is tried only while the current act carries a climb
        /// event (curAEClimb).
        /// </summary>
        public void doClimbUp(StageInfo info)
        {
            if (climb == CLIMB.UP_ACT)
            {
                if (actSys.curAct.name.IndexOf("攀爬") < 0)
                {
                    climb = CLIMB.NO;
                }
            }
            else
            if (climb == CLIMB.MID_ACT)
            {
                if (actSys.curAct.name.IndexOf("攀爬") < 0)
                {
                    climb = CLIMB.NO;
                }
            }
            else
            if (climb == CLIMB.NO)
            {

                if (actSys.curAEClimb != null)
                {
                    if (checkClimbWallUp(info, ref climbPos))
                    {
                        climb = CLIMB.UP_ACT;
                        // A ground ledge starts "攀爬低/抓住" and lifts the hero to 0.3 above the grab
                        // point; a platform ledge starts "攀爬/平台", whose probe has already placed
                        // the hero.
                        if (climbFloor.type == Floor.TYPE.GROUND)
                        {
                            actSys.startAct("攀爬低/抓住");
                            setPos(pos.x, climbPos.y + 0.3f);
                            bSkipUPdateAniObjPosZ = true;
                        }
                        else
                        {
                            actSys.startAct("攀爬/平台");
                        }
                    }
                    else
                    {
                        // Fallback probe; it may update climbPos, climbFloor and climbMoveBlock,
                        // but climb stays NO here.
                        checkClimbWallMid(info, ref climbPos);
                    }
                }

            }


        }


        /// <summary>
        /// True for the three roll and step act names listed.
        /// </summary>
        bool isRollAttackAct(Talribex.ActSystem.Action act)
        {
            return act.name == "翻滾" || act.name == "翻滾2" || act.name == "墊步";
        }

        /// <summary>
        /// Exact, case-sensitive match against each entry; an empty array gives false.
        /// </summary>
        bool checkString(string strA, string[] vStr)
        {
            for (int i = 0; i < vStr.Length; i++)
            {
                if (strA == vStr[i])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs with the incoming and the current act; the exhausted-hurt branch and the throw and
        /// cast branches return early, skipping every section after them, including the bow state
        /// and the climb landing.
        /// </summary>
        public void onChangeAct(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
        {
            if (newAct.name == "爬梯/向上跳躍")
            {
                curLadder = null;
            }

            // Leaving a hurt act while exhausted drops the state to LOW with SP at 0, so the
            // exhaustion ends as the hurt act ends.
            if (spState == SP_STATE.EXTHAUSTED)
            {
                if (curAct != null && (object)curAct != (object)newAct)
                {
                    if (curAct.checkName(vHurtActNameA))
                    {
                        spState = SP_STATE.LOW;
                        unitAttr.SP.cur = 0;
                        return;
                    }
                    else
                    if (curAct.checkName(vHurtActNameB))
                    {
                        spState = SP_STATE.LOW;
                        unitAttr.SP.cur = 0;
                        return;
                    }

                }

            }


            // Entering any act listed in noAccuDodgeShotActName resets a count above 1 back to 1.
            if (accuDodgeShotCount > 1 && checkString(newAct.name, noAccuDodgeShotActName))
            {
                accuDodgeShotCount = 1;
            }

            // Each bow step adds one dodge shot, capped at bow skill 8's level plus 1; e.g. level
            // 2 allows at most 3.
            if (newAct.name == "弓墊步/往前" || newAct.name == "弓墊步/往後" || newAct.name == "弓墊2步/往前" || newAct.name == "弓墊步2/往後")
            {
                int skillLV = skillTree.getSkillLevel(SkillTree.GROUP.BOW, 8);
                accuDodgeShotCount++;
                if (accuDodgeShotCount > skillLV + 1)
                {
                    accuDodgeShotCount = skillLV + 1;
                }
            }

            #region 匕首一閃

            // Both "一閃" acts get the dagger skill 9 rate, then the hero turns to the nearest
            // object matching vMonsterID within its rect widened by 14 on each side.
            if (newAct.name == "一閃" || newAct.name == "一閃2")
            {
                float atkRate = skillTree.getDaggerSkill9DmgRate();
                ((Action)actSys.getAction("一閃")).setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_UP, atkRate);
                ((Action)actSys.getAction("一閃2")).setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_UP, atkRate);

                Rect rect0;


                rect0 = this.rect;
                rect0.left -= 14f;
                rect0.right += 14f;

                Stage stage = Game.theOne.curStage;
                StageObj enemy = stage.getNearestObjInRect(vMonsterID, rect0, centerPos);
                faceTo(enemy);

            }
            #endregion


            #region 投擲類型Act

            // Throw speed: the item ATK power limit, cast to int, indexes vItemThrowExtRate, and
            // extSpeedRate is 1 / (1 - rate); e.g. a rate of 0.2 gives 1.25, and a rate of 1 or
            // more leaves it at 1.
            if (newAct.checkName(vThrowActName))
            {
                int atkIndex = (int)getTotalItemATKPowerLimit(true);
                float extRate = 1f - FormulaTable.theOne.vItemThrowExtRate[atkIndex];
                if (extRate > 0)
                {
                    newAct.extSpeedRate = 1f / extRate;
                }
                else
                {
                    newAct.extSpeedRate = 1f;
                }
                return;
            }
            #endregion

            #region 施法類型Act

            // Cast speed follows the same formula using the magic power limit and
            // vMagicCastExtRate.
            if (newAct.checkName(vCastActName))
            {
                int atkIndex = (int)getTotalMagicPowerLimit();
                float extRate = 1f - FormulaTable.theOne.vMagicCastExtRate[atkIndex];
                if (extRate > 0)
                {
                    newAct.extSpeedRate = 1f / extRate;
                }
                else
                {
                    newAct.extSpeedRate = 1f;
                }
                return;
            }
            #endregion




            #region 斧頭蓄力下劈斬        
            if (newAct.name == "蓄力/下劈斬")
            {
                float atkRate = skillTree.getAxeSkill5AtkRate();
                newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, atkRate);
            }
            #endregion

            // Air steering ends when the new act's name contains neither "跳躍" nor "衝跳".
            if (extAirForceTime > 0f)
            {
                if (newAct.name.IndexOf("跳躍") < 0)
                {
                    if (newAct.name.IndexOf("衝跳") < 0)
                    {
                        extAirForceTime = 0;
                    }
                }


            }

            // Leaving "拉弓/射出" ends the bow state even if the new act is also a bow act.
            if (curAct != null && curAct.name == "拉弓/射出")
            {
                bowState = BOW_STATE.END;
            }




            #region 匕首通用Act           

            // Only when the action set is vActSys[2], compared by reference; the dagger skill 0
            // rate sets both the overlap damage rate and the hurt gate rate.
            if ((object)actSys == (object)vActSys[2])
            {
                if (newAct.checkName(vActName000))
                {
                    float atkRate = skillTree.getDaggerSkill0DmgRate();
                    newAct.setAE_OverlapDmgRate(1, atkRate).extHurtGateRate = atkRate;
                }

            }
            #endregion

            #region 【拔箭起始, 射出】判斷
            if (newAct.name == "拉弓/起始")
            {
                // Holding the left mouse button when the draw starts marks a mouse-driven draw;
                // otherwise the draw is key-driven.
                if (UnityEngine.Input.GetKey(KeyCode.Mouse0) == true)
                {
                    bowState = BOW_STATE.MOUSE;
                }
                else
                {
                    bowState = BOW_STATE.KEY_BEGIN;
                }



            }
            else
            if (newAct.name == "拉弓/射出")
            {
                bowState = BOW_STATE.END;
                // The body rotation at release is kept in preBodyRotateDegreeZ.
                preBodyRotateDegreeZ = bodyRotateDreeeZ;
            }

            #endregion
            // Starting any act listed in vAirActName sets fallDamageRate to 0.6.
            for (int i = 0; i < vAirActName.Length; i++)
            {
                if (newAct.name == vAirActName[i])
                {
                    fallDamageRate = 0.6f;
                    break;
                }
            }


            #region 執行換行類型的Act

            if (curAct != null)
            {
                // Starting the double jump or air dash act uses up its refresh flag; the climb
                // probes set the double-jump flag again.
                if (newAct.name == SignTable.DOUBLE_JUMP_ACT_NAME)
                {
                    signTable.bRefreshDoubleJump = false;
                }

                if (newAct.name == SignTable.AIR_DASH_ACT_NAME)
                {
                    signTable.bRefreshAirDash = false;
                }

                // Landing from a grab: climbPos is moved by the block's drift since the grab, e.g.
                // a block at (10,5) when grabbed and (12,5) now adds 2 to x; the block is then
                // cleared so the drift is added only once.
                if (newAct.name == "站立" && curAct.name == "攀爬低/抓住")
                {
                    if (climb != CLIMB.NO)
                    {
                        if (climbMoveBlock != null)
                        {
                            Point goBlock = new Point(climbMoveBlock.goBlock);
                            climbPos.x += goBlock.x - climbMoveBlockInitPos.x;
                            climbPos.y += goBlock.y - climbMoveBlockInitPos.y;
                            climbMoveBlock = null;
                        }
                        // After a low grab only y is taken from climbPos; after a mid grab or a
                        // platform climb the full position is.
                        setPos(pos.x, climbPos.y);
                    }
                }
                else
                if (newAct.name == "站立" && curAct.name == "攀爬中/抓住")
                {
                    if (climb != CLIMB.NO)
                    {
                        if (climbMoveBlock != null)
                        {
                            Point goBlock = new Point(climbMoveBlock.goBlock);
                            climbPos.x += goBlock.x - climbMoveBlockInitPos.x;
                            climbPos.y += goBlock.y - climbMoveBlockInitPos.y;
                            climbMoveBlock = null;
                        }
                        setPos(climbPos);
                    }
                }
                else
                if (newAct.name == "站立" && curAct.name == "攀爬/平台")
                {
                    if (climb != CLIMB.NO)
                    {
                        if (climbMoveBlock != null)
                        {
                            Point goBlock = new Point(climbMoveBlock.goBlock);
                            climbPos.x += goBlock.x - climbMoveBlockInitPos.x;
                            climbPos.y += goBlock.y - climbMoveBlockInitPos.y;
                            climbMoveBlock = null;
                        }
                        setPos(climbPos);
                    }
                }

            }
            #endregion

        }


        /// <summary>
        /// Reloads the count of air third-stage starts needed before the next forced execution.
        /// </summary>
        void makeSwordSkill2Counter()
        {
            forceExecutionCounter = skillTree.getSwordSkill2HitCounter();
        }
        /// <summary>
        /// Sword act hook; returns true only when the new act is "後跳" and the side menu is HIDE,
        /// NORMAL or FADE.
        /// </summary>
        public bool onCheckChangeActSword(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
        {
            bool bAttackURToDodge = false;

            // Touching ground or an object cancels a pending forced execution.
            if (bOnGroundOrObj)
            {
                bForceExecutionOnce = false;
            }

            if (newAct.name == "後跳")
            {
                if ((GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.HIDE)
                || (GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.NORMAL)
                || (GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.FADE))
                {
                    bAttackURToDodge = true;
                }
            }


            if (newAct.name == "攻擊/第二段突進")
            {
                // After a successful back-jump dodge the second thrust gets skill 5's rate and cut
                // and the flag is consumed; otherwise rate 1 and cut 0 are written back so an
                // earlier bonus does not stay on the act.
                if (bJumpBackDodgeSuccess)
                {
                    int atkCut;
                    float atkRate = skillTree.getSwordSkill5DmgRate_HurtGate(out atkCut);
                    newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, atkRate);
                    newAct.setAE_OverlapHeroExtCut(AE_Overlap.HURT.NORMAL_BACK, atkCut);
                    bJumpBackDodgeSuccess = false;
                }
                else
                {
                    newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, 1f);
                    newAct.setAE_OverlapHeroExtCut(AE_Overlap.HURT.NORMAL_BACK, 0);
                }
            }
            else
            if (newAct.name == "攻擊/第四段")
            {
                // The fourth stage's state window frames and damage rate come from skill 4;
                // frameToTime runs after the frames are written so the times follow them.
                AE_State ae_state = (AE_State)newAct.getAE_State();
                float atkRate = 0f;
                skillTree.getSwordSkill4FrameDmgRate(out ae_state.beginFrame, out ae_state.endFrame, out atkRate);
                newAct.setAE_OverlapDmgRate(atkRate);
                ae_state.frameToTime();
            }
            else
            if (newAct.name == "攻擊/第四段連技")
            {
                float atkRate = skillTree.getSwordSkill6DmgRate();
                newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, atkRate);
                newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_UP, atkRate);
            }
            else
            if (newAct.name == "攻擊/第五段")
            {
                AE_Overlap ae_Overlap = (AE_Overlap)newAct.getAE_Overlap(AE_Overlap.HURT.NORMAL_BACK);
                ae_Overlap.setHeroExtATKHurtGate(skillTree.getSwordSkill3ExtCut());
            }
            else
            if (newAct.name == "空中/攻擊/第三段/起始")
            {
                // With sword skill 2 learned, each air third-stage start counts down; at zero or
                // below the next execution is forced and the count reloads, e.g. from 3 the third
                // start triggers it.
                if (skillTree.getSkillLevel(SkillTree.GROUP.SWORD, 2) > 0)
                {
                    forceExecutionCounter--;
                    if (forceExecutionCounter <= 0)
                    {
                        bForceExecutionOnce = true;
                        makeSwordSkill2Counter();
                    }
                }

            }
            else
            if (newAct.name == "格擋/起始")
            {
                // Auto fight-back restarts its clock with skill 11's time at each block start;
                // fast block doubles the block's speed, otherwise it is reset to 1.
                if (skillTree.isAutoFightBack())
                {
                    autoFightBackClock.@set(skillTree.getSwordSkill11Time());
                    autoFightBackClock.restart();
                }

                if (skillTree.isBlockFast())
                {
                    newAct.extSpeedRate = 2;
                }
                else
                {
                    newAct.extSpeedRate = 1;
                }
            }
            else
            if (newAct.name == "格擋/攻擊")
            {
                // The fight-back window frames come from sword skill 8 and are converted to time
                // afterwards.
                AE_FightBack ae_FightBack = (AE_FightBack)newAct.getAE_FightBack();
                skillTree.getSwordSkill8Frame(out ae_FightBack.beginFrame, out ae_FightBack.endFrame);
                ae_FightBack.frameToTime();
            }

            return bAttackURToDodge;
        }





    }
}
