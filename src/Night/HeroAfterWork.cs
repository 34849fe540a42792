/*
 * Runs the hero's per-frame work after the main update, plus helpers for slope sliding, fall
 * damage, SP and MP regeneration, weapon cycling and RSA encryption of serial numbers. afterWork
 * runs its subsystems in a fixed order: status and equipment checks, ceiling and terrain act
 * swaps, and the save-point countdown all come before base.afterWork, and several early returns
 * skip everything after them. After base.afterWork come weapon-specific charge transitions, fall
 * damage, camera-bound effects, weapon switching, regeneration and the on-screen key prompts.
 * Slope sliding shares slopeFloor, curSlopeRZ, targetSlopeRZ and accuSlopeSpeedX across frames,
 * and fall damage shares lastOnGroundY, bFallDeath and fallDamageRate. The static RSA helpers
 * store a public key in a resource and use it to encrypt rows of a serial-number table.
 */
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Overlap;
using Talribex.SideScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Night
{
    public partial class Hero : StageActObj
    {
        /// <summary>
        /// Lets a crouching hero step off onto a separate descending floor. While DOWN is held in
        /// "蹲下/待機" on a gentle floor, it probes ahead in the facing direction for a different
        /// floor, confirms it with a second probe, and keeps "下坡跑步" only if that floor is a slope
        /// going down the way the hero faces.
        /// </summary>
        private void doWalkDown(Talribex.SideScroller.StageInfo info)
        {
            // With no floor under the hero there is no edge to step down from.
            if (hitGroundInfo.highFloor == null)
            {
                return;
            }
            // info.keyMan can be null; afterWork sets it to null while
            // Game.theOne.isInEnterWorld(), which blocks input for the rest of that frame.
            KeyMan keyMan = (KeyMan)info.keyMan;
            if (keyMan == null)
            {
                return;
            }

            if (keyMan.isDown(KeyMan.CMD.DOWN))
            {
                if (actSys.curAct.name == "蹲下/待機")
                {
                    // Floors steeper than a slope of 0.5 do not trigger the step-down; atan(0.5)
                    // is about 26.6 degrees.
                    if (Mathf.Abs(hitGroundInfo.highFloor.line.getSlope()) > 0.5f)
                    {
                        return;
                    }

                    // The probe point is 2 units ahead of pos in the facing direction and 0.1
                    // below the feet; getGroundPlatform receives -1.5 and writes the hit point
                    // into pos2.
                    Talribex.Geometry.Point pos1 = this.pos;
                    pos1.y -= 0.1f;
                    if (bFaceRight)
                    {
                        pos1.x += 2f;
                    }
                    else
                    {
                        pos1.x -= 2f;
                    }

                    Talribex.Geometry.Point pos2 = new Talribex.Geometry.Point();
                    Talribex.Physic.Floor floor = info.physicMan.getGroundPlatform(pos1, -1.5f, ref pos2);
                    // Finding the same floor means the hero is not at an edge, so nothing happens.
                    if (floor != null && floor != hitGroundInfo.highFloor)
                    {
                        // A second probe from 3 units above the first hit point must also find a
                        // floor before the act is kept.
                        pos1.y = pos2.y + 3f;
                        Talribex.Geometry.Point pos3 = new Talribex.Geometry.Point();
                        Talribex.Physic.Floor floor1 = info.physicMan.getGroundPlatform(pos1, -2.8f, ref pos3);
                        if (floor1 != null)
                        {
                            // Horizontal floors are skipped. Facing right needs p2 lower than p1,
                            // and facing left needs p2 higher, so the floor must descend in the
                            // facing direction.
                            if (!floor.line.bHorz)
                            {
                                if (bFaceRight)
                                {
                                    if (floor.line.p2.y < floor.line.p1.y)
                                    {
                                        actSys.keepAct("下坡跑步");
                                    }
                                }
                                else
                                {
                                    if (floor.line.p2.y > floor.line.p1.y)
                                    {
                                        actSys.keepAct("下坡跑步");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Divides the accumulated slide speed by 20; for example, 40 becomes 2. The slide acts in
        /// doSlopeGround copy accuSlopeSpeedX into their shift speeds each frame, so the cut shows
        /// up in the next frame they run.
        /// </summary>
        public void reduceSlopeSpeed()
        {
            accuSlopeSpeedX /= 20f;
        }
        /// <summary>
        /// Drives the steep-slope slide as a small state machine. There are branches for the slide
        /// jump, slide fall and slide loop acts, and a branch that either keeps a remembered
        /// slopeFloor looping or starts a new slide from the acts in vActName005.
        /// </summary>
        private void doSlopeGround(Talribex.SideScroller.StageInfo info)
        {
            // During a slide jump the double-jump and air-dash refresh flags are cleared;
            // afterWork sets them back to true once bOnGroundOrObj holds.
            if (actSys.curAct.name == "滑坡/跳躍")
            {
                signTable.bRefreshDoubleJump = false;
                signTable.bRefreshAirDash = false;

                Night.AE_Shift ae = ((Action)actSys.curAct).getAE_Shift();
                // curSlopeRZ is stepped toward 0 by stepNear with a step of 45 × timePass × 1000;
                // a timePass of 0.02 gives a step of 900.
                curSlopeRZ = Talribex.Math.stepNear(0f, curSlopeRZ, 45f * info.timeInfo.timePass * 1000f);
                // The extra Z rotation is held at 0 in every branch, so curSlopeRZ never tilts the
                // animation and only feeds the speed gain in the loop branch.
                aniObj.setExtRotateZ(0f);

                // A jump out of a slide moves at a quarter of the slide speed plus 10; for
                // example, an accumulated speed of 40 gives 20.
                ae.speedFrontXA = accuSlopeSpeedX / 4f + 10f;
                ae.speedFrontXB = accuSlopeSpeedX / 4f + 10f;
            }
            else if (actSys.curAct.name == "滑坡/落下")
            {
                Night.AE_Shift ae = ((Action)actSys.curAct).getAE_Shift();
                curSlopeRZ = Talribex.Math.stepNear(targetSlopeRZ, curSlopeRZ, 45f * info.timeInfo.timePass * 1000f);
                aniObj.setExtRotateZ(0f);

                // While falling out of a slide, the speed is a quarter of the accumulated speed,
                // so 40 gives 10.
                ae.speedFrontXA = accuSlopeSpeedX / 4f;
                ae.speedFrontXB = accuSlopeSpeedX / 4f;
            }
            else if (actSys.curAct.name == "滑坡/循環")
            {
                Night.AE_Shift ae = ((Action)actSys.curAct).getAE_Shift();
                // Speed grows by |curSlopeRZ| × timePass using the angle from before this frame's
                // step; for example, an angle of 15 and a timePass of 0.02 add 0.3.
                if (curSlopeRZ > 0f)
                {
                    accuSlopeSpeedX += curSlopeRZ * info.timeInfo.timePass;
                }
                else
                {
                    accuSlopeSpeedX += -curSlopeRZ * info.timeInfo.timePass;
                }

                // After the gain, the angle is stepped toward targetSlopeRZ, the signed angle of
                // the slope found on entry.
                curSlopeRZ = Talribex.Math.stepNear(targetSlopeRZ, curSlopeRZ, 45f * info.timeInfo.timePass * 1000f);
                aniObj.setExtRotateZ(0f);

                // In the loop act the shift speed equals the accumulated speed directly.
                ae.speedFrontXA = accuSlopeSpeedX;
                ae.speedFrontXB = accuSlopeSpeedX;
            }
            else
            {
                curSlopeRZ = Talribex.Math.stepNear(0f, curSlopeRZ, 45f * info.timeInfo.timePass * 1000f);
                aniObj.setExtRotateZ(0f);

                // Outside the slide acts, a remembered slopeFloor keeps the loop going only while
                // the hero is still grounded on that same floor; landing elsewhere or leaving the
                // ground forgets it.
                if (slopeFloor != null)
                {
                    if (hitGroundInfo.highFloor != slopeFloor)
                    {
                        slopeFloor = null;
                    }
                    else if (!bOnGroundOrObj)
                    {
                        slopeFloor = null;
                    }
                    else
                    {
                        // keepAct re-enters "滑坡/循環" when another act has taken over while the hero
                        // still stands on slopeFloor.
                        actSys.keepAct("滑坡/循環");
                    }
                }
                else
                {
                    // A new slide needs the hero grounded on a non-horizontal floor; each failed
                    // check returns without changing the slide state.
                    if (!bOnGroundOrObj)
                    {
                        return;
                    }

                    if (hitGroundInfo != null)
                    {
                        if (hitGroundInfo.highFloor != null)
                        {
                            if (hitGroundInfo.highFloor.line.bHorz)
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }

                    // A slide can only start from one of the acts in vActName005. The loop stops
                    // at the first match that starts a slide.
                    for (int i = 0; i < vActName005.Length; i++)
                    {
                        if (actSys.curAct.name == vActName005[i])
                        {
                            // Only floors of type SLOPE steeper than 45 degrees (|slope| > 1)
                            // start a slide.
                            if (hitGroundInfo.highFloor.type == Talribex.Physic.Floor.TYPE.SLOPE)
                            {
                                float slope = hitGroundInfo.highFloor.line.getSlope();
                                if (Mathf.Abs(slope) > 1f)
                                {
                                    slopeFloor = hitGroundInfo.highFloor;
                                    // The target angle is atan(|slope|) in degrees, carrying the
                                    // slope's sign; for example, a slope of -2 gives -63.43.
                                    targetSlopeRZ = Talribex.Math.radToDegree(Mathf.Atan(Mathf.Abs(slope)));
                                    if (slope < 0f)
                                    {
                                        targetSlopeRZ = 0f - targetSlopeRZ;
                                    }

                                    // Every slide starts at speed 10 with a 15 degree tilt signed
                                    // by the facing.
                                    accuSlopeSpeedX = 10f;
                                    actSys.startAct("滑坡/循環");
                                    // The hero faces right unless p1 is lower than p2.
                                    bFaceRight = !(hitGroundInfo.highFloor.line.p1.y < hitGroundInfo.highFloor.line.p2.y);
                                    if (bFaceRight)
                                    {
                                        curSlopeRZ = 15;
                                    }
                                    else
                                    {
                                        curSlopeRZ = -15;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies fall damage on landing. The drop is measured from lastOnGroundY, which changes
        /// only on ground contact, so jumping upward does not raise it. Any drop larger than one
        /// camera view height deals damage.
        /// </summary>
        private void checkFallDeath(StageInfo info)
        {
            if (unitAttr.bDead)
                return;

            // Climbing never counts as falling: lastOnGroundY is reset every frame the hero is on
            // a ladder.
            if (curLadder != null)
            {
                resetLastOnGround();
            }

            // After a fatal fall, bFallDeath waits for the next contact and then only resets
            // tracking, so the death landing is not scored again.
            if (bFallDeath)
            {
                if (hitGroundInfo.highFloor != null || hitGroundInfo.highObj != null)
                {
                    bFallDeath = false;
                    lastOnGroundY = pos.y;
                    fallDamageRate = 1f;
                }
            }
            else
            {
                if (hitGroundInfo.highFloor != null || hitGroundInfo.highObj != null)
                {
                    float fall = lastOnGroundY - pos.y;
                    // The threshold is the camera height. With a height of 10, a drop of 15 and a
                    // rate of 1, the damage is (15 − 10) × 12 = 60, truncated to an int.
                    float h = info.stage.getCameraSize().y * 1f;
                    if (fall > h)
                    {
                        // When equipments holds item ID 197, the landing plays "翻滾2" and no damage
                        // is applied.
                        if (equipments.hasItemID(197))
                        {
                            actSys.startAct("翻滾2");
                        }
                        else
                        {
                            int dmg = (int)((fall - h) * 12f * fallDamageRate);
                            unitAttr.HP.add(-dmg);
                            if (unitAttr.bDead)
                            {
                                // With bNoHeroDeath set, a fatal fall leaves the hero at 1 HP
                                // instead of dying.
                                if (bNoHeroDeath)
                                {
                                    unitAttr.HP.cur = 1;
                                }
                                else
                                {
                                    // tryDeathRevine may bring the hero back, so bDead is checked
                                    // again before starting the death act.
                                    tryDeathRevine();
                                    if (unitAttr.bDead)
                                    {
                                        bFallDeath = true;
                                        lastOnGroundY = pos.y;

                                        // If the current act set cannot start "摔死/起始", the current
                                        // act name will not match it, and the generic "死亡" act is
                                        // used instead.
                                        string act = "摔死/起始";
                                        actSys.startAct(act);
                                        if (actSys.curAct.name != act)
                                        {
                                            actSys.startAct("死亡");
                                        }
                                    }
                                    // Blood is shown for every fatal fall outside bNoHeroDeath,
                                    // even when the revive succeeds.
                                    showBloodHero(centerPos, bFaceRight);
                                }
                            }
                        }
                    }

                    // Every landing resets the reference height and sets fallDamageRate back to 1,
                    // so any other rate lasts for one fall only.
                    lastOnGroundY = pos.y;
                    fallDamageRate = 1f;
                }
            }
        }

        /// <summary>
        /// Being hit knocks the hero off any ladder after the base class has handled the hit; the
        /// base result is returned unchanged.
        /// </summary>
        public override bool _beHitHero(StageObj activeObj, float attackHitPauseTime, Talribex.ActSystem.AE_Overlap.HURT hurtType, Point force, float extraActHurtTime, int attackHurtGate, bool bHurtFront)
        {
            bool bRes = base._beHitHero(activeObj, attackHitPauseTime, hurtType, force, extraActHurtTime, attackHurtGate, bHurtFront);
            if (curLadder != null)
            {
                curLadder = null;
            }

            return bRes;
        }

        /// <summary>
        /// Handles overlaps with special objects after the base handling. Overlaps whose active box
        /// is DODGE_DETECT only detect and do nothing more here.
        /// </summary>
        public override void onOverlap(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
        {
            base.onOverlap(activeOO, passiveOO, passiveObj);

            if (((AE_Overlap)activeOO.aeOverlap).hurt == Talribex.ActSystem.AE_Overlap.HURT.DODGE_DETECT)
            {
                return;
            }

            // A touched ToadEgg is flagged for deletion, and blood is drawn at the egg facing away
            // from the hero.
            if (passiveObj is ToadEgg)
            {
                ToadEgg egg = (ToadEgg)passiveObj;
                egg.bNeedDelete = true;
                showBloodHero(egg.pos, !bFaceRight);
            }
            else if (passiveObj is CrowBottle)
            {
                (passiveObj as CrowBottle).onHit();
            }

            // This check is separate from the chain above. A ZombieBall is turned back only while
            // the current act is one of vActName003.
            if (passiveObj is ZombieBall)
            {
                if (actSys.checkAct(vActName003))
                {
                    ZombieBall ball = passiveObj as ZombieBall;
                    ball.turnBackAttack();
                }
            }
        }

        /// <summary>
        /// Creates a fresh key pair and returns it as XML: publicKey carries only the public
        /// parameters, while privateKey also includes the private ones.
        /// </summary>
        private static void GenerateRSAKeys(out string publicKey, out string privateKey)
        {
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                publicKey = rsa.ToXmlString(false);
                privateKey = rsa.ToXmlString(true);
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes with PKCS#1 v1.5 padding (false means not OAEP) and returns
        /// Base64. The input must fit the key size minus 11 bytes, or the provider throws. The
        /// padding is random, so the same text encrypts differently each time.
        /// </summary>
        private static string Encrypt(string publicKey, string content)
        {
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                var encryptedByteArray = rsa.Encrypt(System.Text.Encoding.UTF8.GetBytes(content), false);
                return Convert.ToBase64String(encryptedByteArray);
            }
        }

        /// <summary>
        /// Reverses Encrypt. It needs the XML that includes the private parameters, and it decodes
        /// Base64 first, then removes the same PKCS#1 v1.5 padding.
        /// </summary>
        private static string Decrypt(string privateKey, string encryptedContent)
        {
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                var resultBytes = rsa.Decrypt(Convert.FromBase64String(encryptedContent), false);
                return System.Text.Encoding.UTF8.GetString(resultBytes);
            }
        }
        /// <summary>
        /// Generates a key pair and writes only the public half to the "Config/serial_public_key"
        /// resource; privateKey stays a local value. Nothing is written if the writer cannot be
        /// opened.
        /// </summary>
        public static void MakeNewPublicKey()
        {
            string publicKey = "";
            string privateKey = "";
            GenerateRSAKeys(out publicKey, out privateKey);

            Talribex.IO.BinWriter writer = Talribex.IO.File.OpenWriteResource("Config/serial_public_key");
            if (writer != null)
            {
                // The layout is one version byte (0) followed by the key string; LoadPublicKey
                // reads the fields back in the same order.
                byte @version = 0;
                writer.write(@version);
                writer.write(publicKey);
                writer.release();
            }
        }
        /// <summary>
        /// Returns null when the resource cannot be opened. The version byte is read and not
        /// checked.
        /// </summary>
        public static string LoadPublicKey()
        {
            string publicKey = null;
            Talribex.IO.BinReader reader = Talribex.IO.File.OpenReadResource("Config/serial_public_key");
            if (reader != null)
            {
                byte @version;
                reader.read(out @version);
                reader.read(out publicKey);
                reader.release();
            }

            return publicKey;
        }

        /// <summary>
        /// Reads "SN_Table.tsv" from the download location and encrypts each row's id (column 0)
        /// and serial (column 1) separately with the stored public key. It does nothing when no
        /// public key loads.
        /// </summary>
        public static void EncryptSerialNumber()
        {
            string publicKey = LoadPublicKey();
            if (publicKey == null) return;

            Talribex.IO.BinReader reader = Talribex.IO.File.OpenReadDownload("SN_Table.tsv");
            if (reader != null)
            {
                ExcelTable excel = new ExcelTable(reader);
                List<SerialNumberInfo> sns = new List<SerialNumberInfo>();
                // Rows start at index 1 and stop at the first row missing either cell, or after
                // row 9998.
                for (int i = 1; i < 9999; i++)
                {
                    string id = excel.getString(0, i);
                    if (id == null) break;

                    string sn = excel.getString(1, i);
                    if (sn == null) break;

                    string finalSN = Encrypt(publicKey, sn);
                    string finalId = Encrypt(publicKey, id);
                    sns.Add(new SerialNumberInfo(finalSN, finalId));
                }

                reader.release();
            }
        }

        /// <summary>
        /// Taking overlap damage also drops the hero from any ladder, after the base handling; the
        /// base result is returned unchanged.
        /// </summary>
        public override bool onOverlapDamageHero(OverlapObj activeOO
            , OverlapObj passiveOO
            , Hero hero
            , ref bool bShowBloodk)
        {
            bool bRes = base.onOverlapDamageHero(activeOO
                , passiveOO
                , hero
                , ref bShowBloodk);

            if (curLadder != null)
            {
                curLadder = null;
            }

            return bRes;
        }

        /// <summary>
        /// Moves curWeaponOffset forward, wrapping past 2 to 0, until getCurWeapon returns a
        /// weapon, then rebuilds max HP, SP and MP. For example, from offset 1 with slots 1 and 2
        /// empty, it goes 1 → 2 → 0 and stops. When all three slots are empty it returns before
        /// touching the offset or the stats.
        /// </summary>
        public void useValidMainWeapon()
        {
            if (getWeapon(0) == null && getWeapon(1) == null && getWeapon(2) == null)
            {
                return;
            }
            for (int i = 3; i > 0; i--)
            {
                if (getCurWeapon() == null)
                {
                    curWeaponOffset++;
                }
                else
                {
                    break;
                }

                if (curWeaponOffset >= 3)
                {
                    curWeaponOffset -= 3;
                }
            }
            buildMaxHP_SP_MP();
        }

        /// <summary>
        /// Steps to the next slot (2 wraps to 0) and then skips any empty slots through
        /// useValidMainWeapon.
        /// </summary>
        public void nextValidMainWeapon()
        {
            curWeaponOffset++;
            if (curWeaponOffset >= 3)
            {
                curWeaponOffset = 0;
            }
            useValidMainWeapon();
        }

        /// <summary>
        /// Casts a line from pos to topPos, and if a ceiling crosses it, lowers the hero by 0.4 and
        /// starts "跳躍/往下". Climbing onto a platform is checked too, and the check is skipped while
        /// that fall act is already running.
        /// </summary>
        private void doFallIfHeadTouchCeiling(StageInfo info)
        {
            string actName = "跳躍/往下";
            if (actSys.curAct.name == "攀爬/平台")
            {
                Talribex.Geometry.Line line = new Talribex.Geometry.Line(this.pos, topPos);
                Talribex.Geometry.Point colPos = new Talribex.Geometry.Point();
                Talribex.Physic.Floor floor = info.physicMan.checkCeiling(line, ref colPos);
                if (floor != null)
                {
                    // The 0.4 drop moves the head out of the ceiling before the fall act begins.
                    this.setPos(this.pos.x, this.pos.y - 0.4f);
                    actSys.startAct(actName);
                }
            }
            else
            {
                if (actSys.curAct.name != actName)
                {
                    Talribex.Geometry.Line line = new Talribex.Geometry.Line(this.pos, topPos);
                    Talribex.Geometry.Point colPos = new Talribex.Geometry.Point();
                    Talribex.Physic.Floor floor = info.physicMan.checkCeiling(line, ref colPos);
                    if (floor != null)
                    {
                        this.setPos(this.pos.x, this.pos.y - 0.4f);
                        actSys.startAct(actName);
                    }
                }
            }
        }

        /// <summary>
        /// Checks equipment slots 0 to 11, treating the extra weapon slots as WEAPON_1 and the
        /// extra ring slots as RING_0. Any item whose equipPos differs from the mapped slot sets
        /// equipErrorStr. Nothing here clears it.
        /// </summary>
        private void checkValidEquipment()
        {
            for (int i = 0; i < 12; i++)
            {
                ItemNight item = equipments.getBaseItem((Talribex.UnitAttrib.EQUIP_POS)i) as ItemNight;
                if (item != null)
                {
                    Talribex.UnitAttrib.EQUIP_POS ePos = (Talribex.UnitAttrib.EQUIP_POS)i;
                    if (ePos == Talribex.UnitAttrib.EQUIP_POS._WEAPON_2 || ePos == Talribex.UnitAttrib.EQUIP_POS._WEAPON_3)
                    {
                        ePos = Talribex.UnitAttrib.EQUIP_POS.WEAPON_1;
                    }

                    if (ePos == Talribex.UnitAttrib.EQUIP_POS._RING_1
                        || ePos == Talribex.UnitAttrib.EQUIP_POS._RING_2
                        || ePos == Talribex.UnitAttrib.EQUIP_POS._RING_3)
                    {
                        ePos = Talribex.UnitAttrib.EQUIP_POS.RING_0;
                    }

                    if (item.equipPos != ePos)
                    {
                        equipErrorStr = "EQUIP ERROR !!!"; // ignore translate
                    }
                }
            }
        }

        /// <summary>
        /// Updates SP according to spState. For both regen and drain, each frame adds (3 + 112) ×
        /// timePass × the misc skill rate × getTotalSPRegenRate() to regenSP and applies only its
        /// whole part. For example, a timePass of 0.02 with both rates at 1 gives 2.3: 2 is applied
        /// and 0.3 carries into the next frame.
        /// </summary>
        private void doRegenSP(Talribex.SideScroller.StageInfo info)
        {
            Action nowAct = (Action)actSys.curAct;
            float regenSPMul = getTotalSPRegenRate();

            if (spState == SP_STATE.EXTHAUSTED)
            {
                // The exhaustion clock advances only during acts in vCanRegenSP_Exthausted, scaled
                // by the misc skill rate.
                if (actSys.checkAct(vCanRegenSP_Exthausted))
                {
                    exthaustedClock.work(info.timeInfo.timePass * skillTree.getMiscSkill1RegenRate());
                }
                if (exthaustedClock.bEnd)
                {
                    spState = SP_STATE.NORMAL;
                    unitAttr.SP.cur = 1;
                    // Setting accuRegenTime to 2 passes the 0.05 delay of normal regen, so regen
                    // resumes on the next frame.
                    accuRegenTime = 2f;
                    slowRenenPunishment.setEnd();

                    // show the ui
                    Game.theOne.gameUI.statusWnd.spExhaustedToNormal();

                    // to make hero stand
                    if (bOnGroundOrObj)
                    {
                        actSys.startAct("站立");
                    }
                }
            }
            else if (this.spState == SP_STATE.LOW)
            {
                // In the LOW state, SP is clamped to max. Once the status window's slow bar is
                // full and spLowClock has ended, SP is drained by the regen amount; when the SP
                // rate reaches 0 the state returns to NORMAL with SP at 1.
                spLowClock.work(info.timeInfo.timePass);

                if (this.unitAttr.SP.cur > unitAttr.SP.max)
                {
                    this.unitAttr.SP.cur = unitAttr.SP.max;
                }
                if (Game.theOne.gameUI.statusWnd.isSPSlowFull() && spLowClock.bEnd)
                {
                    accuRegenTime = 2f;
                    accuRegenTime += info.timeInfo.timePass;
                    if (accuRegenTime > 2f)
                    {
                        accuRegenTime = 2f;
                    }

                    float regen = (info.timeInfo.timePass * 3f + 112f * info.timeInfo.timePass) * skillTree.getMiscSkill1RegenRate();
                    regen *= regenSPMul;
                    regenSP += regen;

                    int num = (int)regenSP;
                    regenSP -= num;
                    if (num > 0)
                    {
                        unitAttr.SP.add(-num);
                    }

                    if (unitAttr.SP.rate <= 0f)
                    {
                        spState = SP_STATE.NORMAL;
                        unitAttr.SP.cur = 1;
                    }
                }
            }
            else
            {
                // Every state other than EXHAUSTED and LOW regenerates only while the current
                // action's costSP is negative. Such an act must run for 0.05 s before SP rises,
                // and any other act resets that delay to 0.
                if (nowAct.costSP < 0)
                {
                    accuRegenTime += info.timeInfo.timePass;
                    if (accuRegenTime >= 0.05f)
                    {
                        if (accuRegenTime > 2f)
                        {
                            accuRegenTime = 2f;
                        }

                        float regen = (info.timeInfo.timePass * 3f + 112f * info.timeInfo.timePass) * skillTree.getMiscSkill1RegenRate();
                        regen *= regenSPMul;

                        regenSP += regen;
                        int num = (int)regenSP;
                        regenSP -= num;
                        if (num > 0)
                        {
                            unitAttr.SP.add(num);
                        }
                    }
                }
                else
                {
                    accuRegenTime = 0f;
                }
            }
        }


        /// <summary>
        /// Sets the MP regen rate to initMPRegen × (1 + the table entry for the truncated total
        /// magic power limit + the misc skill 9 rate); the truncated value must be a valid index
        /// into vMagicMPExtRegenRate. regenMP.work returns the new current MP.
        /// </summary>
        private void doRegenMP(Talribex.SideScroller.StageInfo info)
        {
            int level = (int)getTotalMagicPowerLimit();
            float realRate = FormulaTable.theOne.initMPRegen * (1.0f + FormulaTable.theOne.vMagicMPExtRegenRate[level]
                + this.skillTree.getMiscSkill9Rate());
            unitAttr.MP.cur = regenMP.work(unitAttr.MP.cur, unitAttr.MP.max, realRate, info.timeInfo.timePass);
            unitAttr.MP.fix();
        }

        public void showExtUI(bool b)
        {
            if (goUIGroup != null)
            {
                goUIGroup.SetActive(b);
            }
        }

        /// <summary>
        /// Plays the front or back death act. If the act set has neither, so the current name lacks
        /// "死亡", it falls back to the generic "死亡".
        /// </summary>
        public void doDeathAct(bool bFront)
        {
            if (bFront)
            {
                actSys.startAct("死亡/正面");
            }
            else
            {
                actSys.startAct("死亡/背面");
            }

            if (actSys.curAct.name.IndexOf("死亡") < 0)
            {
                actSys.startAct("死亡");
            }
        }

        /// <summary>
        /// The damage value is held while attackBeHurtClock runs, and afterWork sets it back to 0
        /// when the clock ends. A value of zero or less does not restart the clock.
        /// </summary>
        public void setAttackBeHurtDamage(int dmg)
        {
            attackBeHurtDamage = dmg;
            if (attackBeHurtDamage > 0)
            {
                attackBeHurtClock.restart();
            }
        }

        /// <summary>
        /// Reuses the single preloaded effect object, moving it to pos and adding it to EffectMan
        /// on each call.
        /// </summary>
        public void showHitByHeroEffect(Point pos)
        {
            preloadHitByHeroEffect.setPosition(pos);
            Talribex.Effect.EffectMan.AddEffectInternal(preloadHitByHeroEffect);
        }

        /// <summary>
        /// The low-HP effect shows below 30% HP, but only while the status window is visible; it is
        /// moved to the hero every frame.
        /// </summary>
        public void showLowHP()
        {
            bool bShow = false;
            if (this.unitAttr.HP.rate < 0.3f)
            {
                bShow = true;
            }
            if (!GameUI.theOne.statusWnd.bSelfShow)
            {
                bShow = false;
            }

            lowHPEffect.setPosition(pos);
            lowHPEffect.show(bShow);
        }

        public void showGainSkillEffect()
        {
            preloadGainSkillInfo.setPosition(pos);
            Talribex.Effect.EffectMan.AddEffectInternal(preloadGainSkillInfo);
        }

        /// <summary>
        /// Early exits skip all the later work. If itemSpellMan is null, nothing after showLowHP
        /// runs. While the save-point clock runs, or while bWaitLadderLoad is set, base.afterWork
        /// is skipped. When doEnterDoor returns true or the hero has AI, the later steps are
        /// skipped.
        /// </summary>
        public override void afterWork(StageInfo info)
        {
            if (stopSideMenuCounter > 0) stopSideMenuCounter--;

            showLowHP();

            if (itemSpellMan == null)
            {
                return;
            }

            // The passive hit box height follows the current act each frame.
            this.passiveOverlapObj.extHeight = actSys.curAct.height;

            if (bOnGroundOrObj)
            {
                bRefreshAirDagger = true;
                bRefreshAirAttack1 = true;
                bRefreshAirAttack2 = true;
                bRefreshAirAttack3 = true;
            }

            monsterWaveMan.work(info.timeInfo.timePass);

            if (Game.theOne.isPlay())
            {
                GameUI.theOne.mapWnd.updateHeroMask(false);
            }

            checkValidEquipment();

            attackBeHurtClock.work(info.timeInfo.timePass);
            if (attackBeHurtClock.bEnd)
            {
                attackBeHurtDamage = 0;
            }

            doFallIfHeadTouchCeiling(info);

            if (bOnGroundOrObj)
            {
                extAirForceTime = 0;
            }

            // The hero's standard screen cell, the stage ID and the stage screen size (cast to
            // int) are passed to discoveryMan every frame.
            int stdR, stdG;
            info.stage.camera.posToStdScreenCell(pos
                , out stdR
                , out stdG, info.stage.baseData.bOldOversion);

            discoveryMan.setViewCell(info.stage.baseData.stageID
                , stdR, stdG, (int)info.stage.baseData.sizeScreen.x, (int)info.stage.baseData.sizeScreen.y);

            // Deep mud swaps "跑步" for "泥淖", and leaving the mud swaps it back.
            if (isInDeepMud())
            {
                if (actSys.curAct.name == "跑步")
                {
                    actSys.startAct("泥淖");
                }
            }
            else
            {
                if (actSys.curAct.name == "泥淖")
                {
                    actSys.startAct("跑步");
                }
            }

            // In the wind loop, the shift rate falls linearly from 1 to 0 over 3 s; at 1.5 s it is
            // (3 − 1.5) / 3 = 0.5. Leaving the act resets the timer.
            if (actSys.curAct.name == "風壓/循環")
            {
                accuWindTime += info.timeInfo.timePass;
                float v = 3f - accuWindTime;
                v /= 3f;
                if (v < 0f)
                    v = 0f;
                actSys.curAct.setAE_ShiftRate(v);
            }
            else
            {
                accuWindTime = 0f;
            }

            if (climbMoveBlock != null)
            {
                if (!isClimbAct())
                {
                    climbMoveBlock = null;
                }
            }

            if (effectlevelUp != null)
            {
                if (!effectlevelUp.bEnd)
                {
                    effectlevelUp.setPosition(getLevelUpEffectPos());
                }
                else
                {
                    effectlevelUp = null;
                }
            }

            // While the save-point clock runs, only the clock advances and the frame ends here. On
            // the frame it expires, the save point is touched, its menu opens, SP returns to
            // NORMAL and all stats are filled.
            if (!doSavePointClock.bEnd)
            {
                doSavePointClock.work(info.timeInfo.timePass);
                if (doSavePointClock.bEnd)
                {
                    if (this.soSavePoint != null)
                    {
                        this.soSavePoint.onTouch(true);
                        GameUI.theOne.openTalkMenuSavePoint(this, this.soSavePoint, true);

                        // refresh hero
                        spState = SP_STATE.NORMAL;
                        unitAttr.full();
                    }
                }
                return;
            }

            // Clearing info.keyMan blocks input for the rest of this frame, because later steps
            // check it for null.
            if (Game.theOne.isInEnterWorld())
            {
                info.keyMan = null;
            }

            itemSpellMan.afterWork();
            daggerSkill4Clock.work(info.timeInfo.timePass);

            prepareUseItemClock.work(info.timeInfo.timePass);
            if (prepareUseItemClock.bEnd)
            {
                bPrepareUseItem = false;
            }

            if (bWaitLadderLoad)
                return;

            base.afterWork(info);
            postFallBackActClock.work(info.timeInfo.timePass);

            // For vActSys[3], each charge loop switches to its matching "貫穿" act once curTime
            // reaches the loop's original length minus getBowSKill5TimeReduce(); a length of 1.0
            // with a reduction of 0.2 triggers at 0.8.
            if (actSys == vActSys[3])
            {
                if (actSys.curAct.name == "攻擊/第一段/循環")
                {
                    if (actSys.curTime >= actSys.curAct.getOriTimeLength(false) - skillTree.getBowSKill5TimeReduce())
                    {
                        actSys.startActSP("攻擊/第一段/貫穿", this);
                    }
                }
                if (actSys.curAct.name == "攻擊/第二段/循環")
                {
                    if (actSys.curTime >= actSys.curAct.getOriTimeLength(false) - skillTree.getBowSKill5TimeReduce())
                    {
                        actSys.startActSP("攻擊/第二段/貫穿", this);
                    }
                }
                if (actSys.curAct.name == "攻擊/第三段/循環")
                {
                    if (actSys.curTime >= actSys.curAct.getOriTimeLength(false) - skillTree.getBowSKill5TimeReduce())
                    {
                        actSys.startActSP("攻擊/第三段/貫穿", this);
                    }
                }
            }
            else if (actSys == vActSys[1])
            {
                // For vActSys[1], when getAxeSkill5AtkRate() is 0, a charge act switches after
                // frameToTime(60) × getAxeSkill2TimeRate(). It switches to the up-swing act when
                // getAxeSkill4AtkRate() is above 0, and otherwise to the strong attack for that
                // side.
                if (skillTree.getAxeSkill5AtkRate() == 0f)
                {
                    float spellTime = skillTree.getAxeSkill2TimeRate();
                    if (actSys.curTime >= Talribex.ActSystem.ActEvent.frameToTime(60) * spellTime)
                    {
                        if (actSys.curAct.name == "蓄力/左")
                        {
                            if (skillTree.getAxeSkill4AtkRate() > 0f)
                            {
                                actSys.startAct("蓄力/上劈左");
                            }
                            else
                            {
                                actSys.startAct("攻擊/第一段強");
                            }
                        }
                        else if (actSys.curAct.name == "蓄力/右")
                        {
                            if (skillTree.getAxeSkill4AtkRate() > 0f)
                            {
                                actSys.startAct("蓄力/上劈右");
                            }
                            else
                            {
                                actSys.startAct("攻擊/第二段強");
                            }
                        }
                    }
                }
            }

            // Each time axeSkill8Clock ends during "旋風斬/循環", SP is spent: 10 normally, or
            // SPELL_MP_COST when spState is NONE or LOW. If useSP fails, "喘氣" starts. The clock
            // restarts outside the act, so the first cost comes a full period after entering.
            if (actSys.curAct.name == "旋風斬/循環")
            {
                axeSkill8Clock.work(info.timeInfo.timePass);
                if (axeSkill8Clock.bEnd)
                {
                    axeSkill8Clock.restart();
                    int costMP = 10;
                    if (this.spState == SP_STATE.NONE)
                    {
                        costMP = SPELL_MP_COST;
                    }
                    else if (this.spState == SP_STATE.LOW)
                    {
                        costMP = SPELL_MP_COST;
                    }

                    // cost
                    bool bRes = useSP(costMP);
                    if (!bRes)
                    {
                        actSys.startAct("喘氣");
                    }
                }
            }
            else
            {
                axeSkill8Clock.restart();
            }

            this.itemBag.work(info.timeInfo.timePass);

            noJumpClock.work(info.timeInfo.timePass);

            if (info.stage.isInScript())
            {
                aniDialog.show(false);
            }

            // The fall check runs after base.afterWork, so it sees this frame's ground contact.
            checkFallDeath(info);

            if (bOnGroundOrObj)
            {
                actSys.curAirAttackOffset = 0;
                actSys.clearAirOnlyOnceAct();
            }

            // The grounded state is saved for comparisons on the next frame.
            bPreOnGroundOrObj = bOnGroundOrObj;

            // Screen-wide effects follow the camera until they end, then the reference is dropped.
            if (waterEffect != null)
            {
                if (waterEffect.bEnd)
                {
                    waterEffect = null;
                }
                else
                {
                    waterEffect.setPosition(Game.theOne.curStage.camera.curPos);
                }
            }

            if (blindEffect != null)
            {
                if (blindEffect.bEnd)
                {
                    blindEffect = null;
                }
                else
                {
                    blindEffect.setPosition(Game.theOne.curStage.camera.curPos);
                }
            }

            if (blackEffect != null)
            {
                if (blackEffect.bEnd)
                {
                    blackEffect = null;
                }
                else
                {
                    blackEffect.setPosition(Game.theOne.curStage.camera.curPos);
                }
            }

            // effect
            Action curAction = (Action)actSys.curAct;
            weaponTrail.work(this
                , aniObj
                , activeOverlapGroup
                , info
                , curAction.bHideWeapon);


            // Entering a door ends this frame's work.
            if (doEnterDoor(info))
                return;

            doCastSpell(info);

            equipMesh.work(this.pos, aniObj, actSys, equipments, curWeaponOffset);

            deathInfo.work(this, info);

            // switch weapon
            if (info.keyMan != null)
            {
                // SWITCH_WEAPON works only in play mode, and only when SWITCH_ITEM is not pressed
                // in the same frame. Acts in vActName006 get a full switch that includes
                // updateActSys. nextValidMainWeapon runs before updateEquipMeshActSys, so the mesh
                // uses the new offset.
                KeyMan keyMan = (KeyMan)info.keyMan;
                if (!keyMan.isPress(KeyMan.CMD.SWITCH_ITEM))
                {
                    if (keyMan.isPress(KeyMan.CMD.SWITCH_WEAPON))
                    {
                        if (Game.theOne.isModePlay())
                        {
                            string curActName = actSys.curAct.name;
                            if (actSys.checkAct(vActName006))
                            {
                                TDebug.LogNew("###Switch weapon A");
                                sndSwitchWeapon.play();
                                TDebug.LogNew("###Switch weapon B");
                                updateActSys();
                                TDebug.LogNew("###Switch weapon C");
                                nextValidMainWeapon();
                                TDebug.LogNew("###Switch weapon D");
                                updateEquipMeshActSys(false, false, bOnGroundOrObj);
                                TDebug.LogNew("###Switch weapon E");
                                resetArrowBullet();
                                TDebug.LogNew("###Switch weapon F");
                                GameUI.theOne.mainWeaponWnd.updateIcon();
                                TDebug.LogNew("###Switch weapon G");
                                GameUI.theOne.mainWeaponWnd.updateArrow();
                                TDebug.LogNew("###Switch weapon H");
                                equipMesh.restartWeaponEffect(equipments, curWeaponOffset);
                            }
                            else if (actSys.curAct.name.IndexOf("蹲下") >= 0)
                            {
                                sndSwitchWeapon.play();
                                nextValidMainWeapon();
                                updateEquipMeshActSys(false, false, false);
                                actSys.startAct(curActName);
                                resetArrowBullet();
                                GameUI.theOne.mainWeaponWnd.updateIcon();
                                GameUI.theOne.mainWeaponWnd.updateArrow();
                                equipMesh.restartWeaponEffect(equipments, curWeaponOffset);
                            }
                        }
                    }
                }
            }

            // 靈魂
            soulEffect.work(centerPos, info.timeInfo.timePass);


            if (healEffect != null)
            {
                healEffect.setPosition(pos);
            }
            // Double jump and air dash refresh on the ground; doSlopeGround clears them during a
            // slide jump.
            if (bOnGroundOrObj)
            {
                signTable.bRefreshDoubleJump = true;
                signTable.bRefreshAirDash = true;
            }

            // Wall climbing and ground sliding are skipped in witch mode.
            if (!isWitchMode())
            {
                // 爬牆
                doClimbUp(info);

                // 在地面上滑步
                doGoundSllide(info);
            }

            doRegenSP(info);
            doRegenMP(info);

            // bFullMPSP adds 1000 to SP and MP every frame after regeneration.
            if (bFullMPSP)
            {
                unitAttr.SP.add(1000);
                unitAttr.MP.add(1000);
            }

            // Soft blocking against vBlockObjID objects is skipped during "對話/跑步".
            if (actSys.curAct.name != "對話/跑步")
            {
                doSoftBlockX(vBlockObjID, info);
            }

            // An AI-driven hero skips the key prompts and doNotify.
            if (hasAI())
            {
                return;
            }

            // Prompts are hidden while the equipment, shop or warehouse window is open, during a
            // script, or in the talk menu's save/load UI.
            bool bHideGUI = false;
            if (Game.theOne.gameUI.equipmentWnd.bSelfShow
                || Game.theOne.gameUI.shopWnd.bSelfShow
                || Game.theOne.gameUI.wareHouseWnd.bSelfShow
                || info.stage.isInScript())
            {
                bHideGUI = true;
            }
            if (Game.theOne.gameUI.talkMenuWnd.bSelfShow)
            {
                if (Game.theOne.gameUI.talkMenuWnd.isInSaveLoadUI())
                {
                    bHideGUI = true;
                }
            }

            if (!bHideGUI)
            {
                // The first active prompt wins, in this order: go to stage, dialog, save, inspect;
                // if none is active, the prompt is hidden.
                if (aniGotoStage.isActive())
                {
                    instructionUI.show();
                    instructionUI.updateGameKeyMap();
                    string strGo = Talribex.Text.TextTrans.Find("前往");
                    instructionUI.set1(KeyMan.CMD_SLOT.UP, strGo);
                }
                else if (aniDialog.isActive())
                {
                    instructionUI.show();
                    instructionUI.updateGameKeyMap();
                    instructionUI.set1(KeyMan.CMD_SLOT.UP, tmAniDialog.text);
                }
                else if (aniSave.isActive())
                {
                    instructionUI.show();
                    instructionUI.updateGameKeyMap();
                    instructionUI.set1(KeyMan.CMD_SLOT.UP, "儲存");
                }
                else if (aniInspect.isActive())
                {
                    instructionUI.show();
                    instructionUI.updateGameKeyMap();
                    instructionUI.set1(KeyMan.CMD_SLOT.UP, tmAniInspect.text);
                }
                else
                {
                    instructionUI.hide();
                }
            }
            else
            {
                instructionUI.hide();
                aniDialog.show(false);
                aniInspect.show(false);
            }
            // instructionUI.work runs whether the prompt is shown or hidden, and it may receive a
            // null keyMan.
            instructionUI.work((KeyMan)info.keyMan);

            doNotify(info);
        }
        /// <summary>
        /// Applies damage without an attacker. With bNoHeroDeath set, HP at or below 0 is refilled
        /// fully, unlike fall damage, which leaves 1 HP. The hero then faces _bSetFaceRight and
        /// runs the hurt reaction from the front with no hit pause and an extra hurt time of 1.0,
        /// which also drops any ladder. Finally the damage number is shown.
        /// </summary>
        public void _onDmgHit(int dmg, Talribex.Geometry.Point force, AE_Overlap.HURT hurt, bool _bSetFaceRight)
        {
            unitAttr.HP.add(-dmg);
            if (Hero.bNoHeroDeath)
            {
                if (unitAttr.HP.cur <= 0)
                {
                    unitAttr.HP.full();
                }
            }

            this.bFaceRight = _bSetFaceRight;
            _beHitHero(null, 0f, hurt, force, 1.0f, 0, true);
            showDamageInfo(dmg);
        }
    }
}
