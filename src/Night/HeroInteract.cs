/*
 * Extends the hero with its interaction logic: elemental resistance summed over equipped slots,
 * prompts and dialog start for nearby NPCs, save-point use, ladder climbing, slime slowdown, enemy
 * executions, an external horizontal force and a held-key debug sequence. Most methods are
 * per-frame steps that read the KeyMan and StageInfo. They return early when a UI window, a fade
 * or the current act rules the action out, and otherwise show a screen-space prompt (aniDialog,
 * aniInspect, aniSave) placed at an object's top position shifted by (1, 1). Ladder climbing is a
 * state machine kept in curLadder and ladderMode: doLadder picks the handler for the current mode,
 * each handler moves to the next mode when an act starts or ends, and setting curLadder to null
 * leaves the ladder. Executions likewise keep a pending target in targetExecuteionObj between
 * frames until the blocking act reaches a set time.
 */
using Talribex.Text;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.ActSystem;
using Talribex.Ani;
using Talribex.AI;
using Talribex.Input;
using Talribex.Item;
using Talribex.SideScroller;
using Talribex.GUI;
using Talribex.UnitAttrib;
using Talribex.Overlap;
namespace Night
{
    public partial class Hero : StageActObj
    {
        /// <summary>
        /// Adds LUCK_2_CRITICAL_DMG_RATE for each point of total LUCK to the basic rate. For
        /// example, with a basic rate of 150 and a factor of 2, 10 LUCK would give 170. The result
        /// is an int percentage, like its parts.
        /// </summary>
        public int getCriticalDmgRate()
        {
            return Talribex.UnitAttrib.UnitAttrib.BASIC_CRITICAL_DMG_RATE + getTotalLUCK() * Talribex.UnitAttrib.UnitAttrib.LUCK_2_CRITICAL_DMG_RATE;
        }

        /// <summary>
        /// Turns the summed resistance of the hero's own equipment into a damage multiplier by
        /// reading it as a percentage. A resist of 25 gives 1 - 0.25 = 0.75 and 100 gives 0. A
        /// value above 100 yields a negative multiplier, and a negative resist yields one above 1.
        /// </summary>
        public override float getResistDmgRate(ItemNight.ELEMENT element)
        {
            float v = getResist(element, equipments);
            return 1f - (float)v / 100f;
        }

        /// <summary>
        /// Totals the element's resistance over EQUIP_POS values 0 to 11 of the given set, skipping
        /// positions whose slot is null. Each found slot's baseItem must be an ItemNight, since it
        /// is cast explicitly. Because the set is a parameter, any Equipments object can be
        /// totalled, not only the hero's.
        /// </summary>
        public float getResist(ItemNight.ELEMENT element, Equipments equipments)
        {
            float r = 0;
            for (int k = 0; k < 12; k++)
            {
                ItemSlot slot = equipments.get((EQUIP_POS)k, true);
                if (slot != null)
                {
                    r += slot.getTotalResistValue((ItemNight)slot.baseItem, element);
                }
            }
            return r;
        }

        /// <summary>
        /// Override used by shared code; it routes to the overload below, which totals this hero's
        /// own equipments.
        /// </summary>
        public override float getTotalResistValue(ItemNight.ELEMENT element)
        {
            return getResist(element);
        }

        public float getResist(ItemNight.ELEMENT element)
        {
            return getResist(element, this.equipments);
        }

        /// <summary>
        /// 暴擊率%
        /// </summary>
        private int getRingCriticalRate(ItemSlot slot)
        {
            if (slot == null)
                return 0;

            if (slot.bEmpty)
                return 0;


            return 0;
        }

        private int getRingExtDmgRate(ItemSlot slot)
        {
            if (slot == null)
                return 0;

            if (slot.bEmpty)
                return 0;

            return 0;
        }

        /// <summary>
        /// 攻擊加成%
        /// </summary>
        public int getExtDmgRate()
        {
            return 0;
        }

        /// <summary>
        /// 防禦加成%
        /// </summary>
        public int getRingExtDefRate(ItemSlot slot)
        {
            if (slot == null)
                return 0;

            if (slot.bEmpty)
                return 0;

            return 0;
        }

        public int getExtDefRate()
        {
            return 0;
        }

        public Point getSubWeaponPos()
        {
            // The position comes from the animation link named "sub_weapon" on aniObj, not from
            // the hero's pos or rect.
            return this.aniObj.getLinkPos("sub_weapon");
        }

        /// <summary>
        /// Left empty, so the hero takes no action here when it is the passive side of an overlap.
        /// </summary>
        public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
        {
        }

        /// <summary>
        /// Returns false for every overlap without showing any effect.
        /// </summary>
        public override bool doHurtEffect(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
        {
            return false;
        }

        #region 判斷NPC

        /// <summary>
        /// Returns the NPC the hero can interact with this frame and, as a side effect, shows the
        /// matching prompt. It returns null while the boss window is shown, while the side menu is
        /// not in its END state, during a stage fade, without a current act, or when the current
        /// act's name is not in vCanTalkDoorActName. Shop-type NPCs in front are checked before
        /// touch NPCs, so a front NPC wins when both are in range.
        /// </summary>
        public NPC checkNPC(Stage stage, KeyMan keyMan)
        {
            if (Game.theOne.gameUI.bossWnd.bSelfShow)
                return null;

            NPC attachNPC = null;
            // Both prompts are hidden first, so only the prompt chosen below, if any, stays
            // visible this frame.
            aniDialog.show(false);
            aniInspect.show(false);

            if (Game.theOne.gameUI.sideMenuWnd.state != SideMenuWnd.STATE.END)
                return null;

            if (!stage.layerCover.isFadeOff())
                return null;

            if (this.actSys.curAct == null)
                return null;

            // Any exact name match in vCanTalkDoorActName allows interaction; the loop keeps going
            // after a match, but the result stays true.
            bool bCanTalkDoor = false;
            for (int i = 0; i < this.vCanTalkDoorActName.Length; ++i)
            {
                if (this.actSys.curAct.name == this.vCanTalkDoorActName[i])
                    bCanTalkDoor = true;
            }

            if (!bCanTalkDoor)
                return null;

            // With no KeyMan the search is skipped and null is returned, with both prompts already
            // hidden.
            if (keyMan != null)
            {
                #region 尋找可互動NPC

                {
                    // Extends the interaction area 2 units on the facing side only, so an NPC just
                    // behind the hero is not found by this search.
                    Rect interactRect = this.rect;
                    if (this.bFaceRight)
                        interactRect.right += 2;
                    else
                        interactRect.left -= 2;

                    bool bIgnoreInspect = false;

                    if (!bIgnoreInspect)
                    {
                        // Looks up an object of one of the vSID_NPC_SHOP ids in that area; the
                        // cast to NPC requires every such id to belong to an NPC.
                        attachNPC = (NPC)stage.getObjInArea(this.vSID_NPC_SHOP, interactRect);
                        if (attachNPC != null)
                        {
                            // A front-talk NPC counts only when its animation is active and
                            // checkBank accepts the game's current bank; otherwise the search
                            // falls through to touch NPCs.
                            if (attachNPC.sub == NPC.SUB.TALK_FRONT && attachNPC.aniObj.isActive() && attachNPC.checkBank(Game.theOne.getBank()))
                            {
                                // The prompt goes at the NPC's top position converted to screen
                                // space and shifted by (1, 1).
                                Point p2 = Talribex.GUI.UIRender.theOne.WorldToScreenPos(attachNPC.topPos);
                                p2.shift(1, 1);
                                // A non-empty sceneDisplayName is shown in the inspect prompt
                                // instead of the dialog prompt; either text goes through
                                // TextTrans.Find before display.
                                if (attachNPC.sceneDisplayName != "")
                                {
                                    this.tmAniInspect.text = attachNPC.sceneDisplayName;
                                    this.tmAniInspect.text = TextTrans.Find(this.tmAniInspect.text);
                                    aniInspect.setPos(p2);
                                    aniInspect.show(true);
                                }
                                else
                                {
                                    this.tmAniDialog.text = "對話";
                                    this.tmAniDialog.text = TextTrans.Find(this.tmAniDialog.text);
                                    aniDialog.setPos(p2);
                                    aniDialog.show(true);

                                    // The GameKeyMap components under the prompt are fetched once
                                    // and cached, then remapAuto is called on each of them every
                                    // time the prompt is shown.
                                    if (this.vgkmDialog == null)
                                    {
                                        this.vgkmDialog = aniDialog.getUnityGO().GetComponentsInChildren<GameKeyMap>();
                                    }

                                    for (int k = 0; k < this.vgkmDialog.Length; ++k)
                                    {
                                        this. vgkmDialog[k].remapAuto();
                                    }
                                }


                                return attachNPC;
                            }
                        }


                        // Touch NPCs are searched in a strip 0.2 wide, centred on pos.x and
                        // running from pos.y to pos.y + size.y, so the hero must stand almost over
                        // the NPC. With pos (10, 0) and a height of 2, the strip covers x 9.9 to
                        // 10.1 and y 0 to 2.
                        Rect touchRect = new Rect(this.pos.x - 0.1f, this.pos.y + this.size.y, this.pos.x + 0.1f, this.pos.y);


                        #region 找觸碰

                        if (!bIgnoreInspect)
                        {
                            // An NPC found in the strip is returned only if it is a TOUCH NPC with
                            // an active animation; any other NPC there gives null.
                            attachNPC = (NPC)stage.getObjInArea(SID.NPC, touchRect);
                            if (attachNPC != null)
                            {
                                if (attachNPC.sub == NPC.SUB.TOUCH)
                                {
                                    if (attachNPC.aniObj.isActive())
                                    {
                                        Point p = Talribex.GUI.UIRender.theOne.WorldToScreenPos(attachNPC.topPos);
                                        p.shift(1, 1);
                                        // Unnamed touch NPCs get the default "調查" label, which is
                                        // still translated by TextTrans.Find below.
                                        if (attachNPC.sceneDisplayName != "")
                                        {
                                            this.tmAniInspect.text = attachNPC.sceneDisplayName;
                                        }
                                        else
                                        {
                                            this.tmAniInspect.text = "調查";
                                        }

                                        this.tmAniInspect.text = TextTrans.Find(this.tmAniInspect.text);
                                        aniInspect.setPos(p);
                                        aniInspect.show(true);

                                        if (this.vgkmInspect == null)
                                        {
                                            this.vgkmInspect = aniInspect.getUnityGO().GetComponentsInChildren<GameKeyMap>();
                                        }

                                        for (int k = 0; k < this.vgkmInspect.Length; ++k)
                                        {
                                            this.vgkmInspect[k].remapAuto();
                                        }

                                        return attachNPC;
                                    }
                                }
                            }
                        }

                        #endregion 找觸碰
                    }
                }

                #endregion 尋找可互動NPC
            }

            return null;
        }

        /// <summary>
        /// Walks the hero to a point 2 units beyond the side dialogNPC faces, then starts the talk;
        /// it does nothing while dialogNPC is null. For an NPC facing right with rect.right at 10,
        /// the target x is 12. A hero at 8 keeps "對話/跑步" facing right, while one at or past 12
        /// turns left, stands and starts the NPC's "互動" script.
        /// </summary>
        private void doPrepareNPCDialog()
        {
            if (this.dialogNPC == null)
                return;

            Point npcFrontPos = new Point();
            npcFrontPos = this.dialogNPC.pos;

            if (this.dialogNPC.bFaceRight)
            {
                npcFrontPos.x = this.dialogNPC.rect.right + 2;
                if (this.pos.x < npcFrontPos.x)
                {
                    this.actSys.keepAct("對話/跑步");
                    this.bFaceRight = true;
                }
                else
                {
                    // On arrival the hero turns back toward the NPC, and the NPC starts its dialog
                    // act and script. dialogNPC is then cleared so later calls return at once, and
                    // stopSideMenuCounter is set to 5.
                    this.bFaceRight = false;
                    this.actSys.startAct("站立");
                    this.dialogNPC.doDialogAct();
                    this.dialogNPC.beginScript("互動");
                    this.dialogNPC = null;
                    this.stopSideMenuCounter = 5;
                }
            }
            else
            {
                npcFrontPos.x = this.dialogNPC.rect.left - 2;
                if (this.pos.x > npcFrontPos.x)
                {
                    this.actSys.keepAct("對話/跑步");
                    this.bFaceRight = false;
                }
                else
                {
                    this.bFaceRight = true;
                    this.actSys.startAct("站立");
                    this.dialogNPC.doDialogAct();
                    this.dialogNPC.beginScript("互動");
                    this.dialogNPC = null;
                    this.stopSideMenuCounter = 5;
                }
            }
        }

        /// <summary>
        /// Starts a talk with soNPC, either at once or by handing the NPC to doPrepareNPCDialog,
        /// which first walks the hero in front of it. TOUCH NPCs and NPCs whose rect does not
        /// overlap the hero start immediately, after turning toward the stage's main object when
        /// bDialogFaceHero is set. soNPC must not be null.
        /// </summary>
        public void prepareNPCDialog(Stage stage, NPC soNPC)
        {
            aniDialog.show(false);
            aniInspect.show(false);


            Rect heroRect = this.rect;
            if (soNPC.sub == NPC.SUB.TOUCH || !heroRect.isOverlap(soNPC.rect))
            {
                if (soNPC.bDialogFaceHero)
                    soNPC.faceTo(stage.getMainObj());
                soNPC.doDialogAct();
                soNPC.beginScript("互動");
                this.stopSideMenuCounter = 5;
                return;
            }

            // An overlapping front-talk NPC is stored in dialogNPC. When it should face the hero
            // and the hero is behind it, only the NPC's facing flips here. That flip moves the
            // front point that doPrepareNPCDialog walks the hero to.
            this.dialogNPC = soNPC;
            if (this.dialogNPC.bDialogFaceHero)
            {
                if (this.dialogNPC.bFaceRight)
                {
                    if (this.pos.x < this.dialogNPC.pos.x)
                    {
                        this.dialogNPC.bFaceRight = false;
                        return;
                    }
                }
                else
                {
                    if (this.pos.x > this.dialogNPC.pos.x)
                    {
                        this.dialogNPC.bFaceRight = true;
                        return;
                    }
                }
            }
        }

        #endregion 判斷NPC

        #region 存盤點

        /// <summary>
        /// Handles the save point overlapping the hero for one frame and returns true only on the
        /// frame the hero uses it. It requires the side menu in its END state, no fade, the hero on
        /// ground or on an object, and a current act of "站立" or "跑步". curAct must be non-null,
        /// because its name is read without a check.
        /// </summary>
        private bool doSavePoint(StageInfo info)
        {
            // The save prompt is hidden on every call and shown again below only while a save
            // point is in range and not being used.
            aniSave.show(false);

            if (Game.theOne.gameUI.sideMenuWnd.state != SideMenuWnd.STATE.END)
                return false;

            if (!info.stage.layerCover.isFadeOff())
                return false;

            if (!this.bOnGroundOrObj)
                return false;

            if (!(this.actSys.curAct.name == "站立" || this.actSys.curAct.name == "跑步"))
                return false;

            KeyMan keyMan = (KeyMan)info.keyMan;
            if (keyMan != null)
            {
                bool bShowInteractiveButton = false;
                this.soSavePoint = (SavePoint)info.stage.getObjInArea(SID.SAVE_POINT, this.rect);
                
                if (this.soSavePoint != null)
                {
                    // Use needs an UP press on this frame with MOVE_X not held, so pressing up
                    // while moving sideways past a save point does not trigger it.
                    if (keyMan.isPress(KeyMan.CMD.UP))
                    {
                        if (!keyMan.isDown(KeyMan.CMD.MOVE_X))
                        {
                            TDebug.ResetTime();
                            TDebug.LogNew("Hero.doSavePoint A");
                            // First the teleport table gets the stage id and save point name. Then
                            // the hero's SP state is reset, its attributes refilled and the death
                            // revive counter zeroed. The save stage, point name and position are
                            // all stored before the autosave slot is written.
                            TeleportTable.theOne.setWork(info.stage.baseData.stageID, this.soSavePoint.name);

                            this.spState = SP_STATE.NORMAL;


                            this.unitAttr.full();
                            this.deathRevineCounter = 0;
                            this.saveStageID = info.stage.baseData.stageID;
                            this.savePointName = this.soSavePoint.name;
                            this.savePointPos = this.pos;
                            Game.theOne.writeAutoSlotGame(false);

                            TDebug.LogNew("Hero.doSavePoint B");
                            ((Stage)Game.theOne.curStage).refreshAllMonsterNotBoss();
                            TDebug.LogNew("Hero.doSavePoint C");

                            TDebug.LogNew("Hero.doSavePoint D");

                            // A save point in OFF mode first plays the "點燈" act and restarts
                            // doSavePointClock; the act-name check stops a repeated press during
                            // that act from restarting it. Otherwise the save point menu opens
                            // with a sound, and the SP state and attributes are reset again.
                            if (this.soSavePoint.mode == SavePoint.MODE.OFF && this.actSys.curAct.name != "點燈")
                            {
                                TDebug.LogNew("Hero.doSavePoint E1");
                                this.actSys.startAct("點燈");
                                this.doSavePointClock.restart();

                                TDebug.LogNew("Hero.doSavePoint F1");
                            }
                            else
                            {
                                TDebug.LogNew("Hero.doSavePoint E2");
                                GameUI.PlaySound(GameUI.SOUND.ENTER);

                                GameUI.theOne.openTalkMenuSavePoint(this, this.soSavePoint, true);
                                this.spState = SP_STATE.NORMAL;
                                unitAttr.full();
                                TDebug.LogNew("Hero.doSavePoint F2");
                            }

                            // The walk-stage save flag is set on both branches before the method
                            // reports use.
                            Talribex.SideScroller.Game.bNeedWalkStageSave = true;
                            return true;
                        }
                    }

                    // Reached when a save point is in range but not used this frame, which makes
                    // the prompt appear.
                    bShowInteractiveButton = true;
                }

                if (bShowInteractiveButton)
                {
                    // The prompt sits above the save point's top position, shifted (1, 1) in
                    // screen space. Its key-map children are cached once and remapped on every
                    // show, as with the NPC prompts.
                    Point p = Talribex.GUI.UIRender.theOne.WorldToScreenPos(this.soSavePoint.topPos);
                    p.shift(1, 1);
                    aniSave.setPos(p);
                    aniSave.show(true);

                    if (this.vgkmSave == null)
                    {
                        this.vgkmSave = aniSave.getUnityGO().GetComponentsInChildren<GameKeyMap>();
                    }

                    for (int k = 0; k < this.vgkmSave.Length; ++k)
                    {
                        this.vgkmSave[k].remapAuto();
                    }
                }
            }

            return false;
        }

        #endregion 存盤點

        #region 移動繩索

        /// <summary>
        /// Approach phase when entering a ladder from the top; DOWN must stay held, otherwise the
        /// ladder is dropped and the hero stands. The hero faces toward ladderBeginPos.x, adjusted
        /// by small per-direction offsets. Once past that target, the hero is snapped onto it,
        /// switched to CHANGE_FROM_TOP with the "爬梯起始/向下" act, and turned according to the ladder
        /// direction.
        /// </summary>
        private void doLadderToPosFromTop(KeyMan keyMan, StageInfo info)
        {
            if (!keyMan.isDown(KeyMan.CMD.DOWN))
            {
                this.curLadder = null;
                this.actSys.startAct("站立");
                return;
            }

            this.actSys.keepAct("爬梯/靠近");

            if (this.bLadderToPosAtRight)
            {
                this.bFaceRight = false;
                // Coming from the right, a RIGHT ladder moves the target 0.3 to the right. With a
                // begin x of 5, the hero snaps once pos.x drops below 5.3.
                float destX = this.ladderBeginPos.x;
                if (this.curLadder.dir == Ladder.DIR.RIGHT)
                {
                    destX += 0.3f;
                }
                if (this.pos.x < destX)
                {
                    this.setPos(destX, this.pos.y);
                    this.ladderMode = LADDER.CHANGE_FROM_TOP;
                    this.actSys.startAct("爬梯起始/向下");

                    if (this.curLadder.dir == Ladder.DIR.LEFT)
                    {
                        this.bFaceRight = false;
                    }
                    else
                    {
                        this.bFaceRight = true;
                    }
                }
            }
            else
            {
                this.bFaceRight = true;
                // Coming from the left, a LEFT ladder moves the target 0.35 to the left and a
                // RIGHT ladder moves it 0.3 to the right. With a begin x of 5, a LEFT ladder snaps
                // once pos.x exceeds 4.65.
                float destX = this.ladderBeginPos.x;

                if (this.curLadder.dir == Ladder.DIR.LEFT)
                {
                    destX -= 0.35f;
                }

                if (this.curLadder.dir == Ladder.DIR.RIGHT)
                {
                    destX += 0.3f;
                }

                if (this.pos.x > destX)
                {
                    this.setPos(destX, this.pos.y);
                    this.ladderMode = LADDER.CHANGE_FROM_TOP;
                    this.actSys.startAct("爬梯起始/向下");

                    if (this.curLadder.dir == Ladder.DIR.LEFT)
                    {
                        this.bFaceRight = false;
                    }
                    else
                    {
                        this.bFaceRight = true;
                    }
                }
            }
        }


        /// <summary>
        /// Approach phase when entering from the bottom; UP must stay held. Unlike the top approach
        /// there is no snap. The mode changes to CHANGE_FROM_BOTTOM as soon as pos.x reaches or
        /// passes ladderBeginPos.x from the side recorded in bLadderToPosAtRight, and the hero
        /// turns according to the ladder direction.
        /// </summary>
        private void doLadderToPosFromBottom(KeyMan keyMan, StageInfo info)
        {
            if (!keyMan.isDown(KeyMan.CMD.UP))
            {
                this.curLadder = null;
                this.actSys.startAct("站立");
                return;
            }

            this.actSys.keepAct("爬梯/靠近");

            if (this.bLadderToPosAtRight)
            {
                if (this.pos.x >= this.ladderBeginPos.x)
                {
                    this.ladderMode = LADDER.CHANGE_FROM_BOTTOM;
                    this.actSys.startAct("爬梯起始/向上");

                    if (this.curLadder.dir == Ladder.DIR.LEFT)
                    {
                        this.bFaceRight = true;
                    }
                    else
                    {
                        this.bFaceRight = false;
                    }
                }
            }
            else
            {
                if (this.pos.x <= this.ladderBeginPos.x)
                {
                    this.ladderMode = LADDER.CHANGE_FROM_BOTTOM;
                    this.actSys.startAct("爬梯起始/向上");

                    if (this.curLadder.dir == Ladder.DIR.LEFT)
                    {
                        this.bFaceRight = true;
                    }
                    else
                    {
                        this.bFaceRight = false;
                    }
                }
            }
        }
        #endregion 移動繩索

        #region 改變繩索

        /// <summary>
        /// Waits until the current act name no longer contains "爬梯起始", then enters READY with a
        /// restarted doLadderClock. The hero is placed at the ladder's air begin x and lowered by
        /// its own height. "爬梯/向下" then starts without animation blending.
        /// </summary>
        private void doLadderChangeFromTop(KeyMan keyMan, StageInfo info)
        {
            if (this.actSys.curAct.name.IndexOf("爬梯起始") < 0)
            {
                this.ladderMode = LADDER.READY;
                doLadderClock.restart();

                if (this.curLadder.dir == Ladder.DIR.LEFT)
                {
                    this.bFaceRight = true;
                    this.setPos(this.curLadder.getAirBeginPosX(), this.pos.y - this.size.y);
                }
                else
                {
                    this.bFaceRight = false;
                    this.setPos(this.curLadder.getAirBeginPosX(), this.pos.y - this.size.y);
                }

                this.actSys.startAct("爬梯/向下").bNoBlendAni = true;
            }
        }

        /// <summary>
        /// Same hand-off from the bottom: once no "爬梯起始" act runs, READY begins with a restarted
        /// clock and "爬梯/向上" starts without blending, keeping the hero's position. An act such as
        /// "爬梯/停留" already passes the check, so the mode changes on the first call.
        /// </summary>
        private void doLadderChangeFromBottom(KeyMan keyMan, StageInfo info)
        {
            if (this.actSys.curAct.name.IndexOf("爬梯起始") < 0)
            {
                this.ladderMode = LADDER.READY;
                doLadderClock.restart();

                if (this.curLadder.dir == Ladder.DIR.LEFT)
                {
                    this.bFaceRight = true;
                }
                else
                {
                    this.bFaceRight = false;
                }

                this.actSys.startAct("爬梯/向上").bNoBlendAni = true;
            }
        }
        #endregion 改變繩索

        #region 爬繩ㄅ

        /// <summary>
        /// Climbing step while READY. doLadderClock loops, restarting whenever it ends, and the
        /// climb shift is 8 * (1 - rate), so each cycle starts at 8 and falls toward 0; at a rate
        /// of 0.25 the shift is 6. Being on the ladder also refreshes double jump and air dash and
        /// resets lastOnGroundY and fallDamageRate, so any fall is measured from the ladder.
        /// </summary>
        private void doLadderReady(KeyMan keyMan, StageInfo info)
        {
            this.doLadderClock.work(info.timeInfo.timePass);
            if (this.doLadderClock.bEnd)
            {
                this.doLadderClock.restart();
            }

            this.signTable.bRefreshDoubleJump = true;
            this.signTable.bRefreshAirDash = true;
            this.lastOnGroundY = this.pos.y;
            this.fallDamageRate = 1;

            // JUMP leaps off only when the held run direction is opposite to the facing, and it
            // flips the hero. Any other JUMP press lets go downward through END_TO_DOWN. Either
            // way the step ends here.
            if (keyMan.isPress(KeyMan.CMD.JUMP))
            {
                if (keyMan.isDown(KeyMan.CMD.RUN_LEFT) && this.bFaceRight)
                {
                    this.actSys.startAct("爬梯/跳躍");
                    this.ladderMode = LADDER.JUMP_OUT;
                    this.bFaceRight = !this.bFaceRight;
                }
                else
                {
                    if (keyMan.isDown(KeyMan.CMD.RUN_RIGHT) && !this.bFaceRight)
                    {
                        this.actSys.startAct("爬梯/跳躍");
                        this.ladderMode = LADDER.JUMP_OUT;
                        this.bFaceRight = !this.bFaceRight;
                    }
                    else
                    {
                        this.actSys.startAct("爬梯結束/向下");
                        this.ladderMode = LADDER.END_TO_DOWN;
                    }
                }

                return;
            }

            if (keyMan.isDown(KeyMan.CMD.UP))
            {
                if (this.curLadder.isUnderTop(this.rect))
                {
                    this.addExtShift(0, 8 * (1 - this.doLadderClock.rate));
                    this.actSys.keepAct("爬梯/向上");
                }
                else
                {
                    // Past the top, the exit target is built. Its x is the current x plus 2.05 for
                    // a LEFT ladder or minus 2.05 otherwise. Its y starts 1 above the top begin
                    // point, and a 2-unit downward line looks for the platform to land on.
                    this.ladderMode = LADDER.END_TO_UP;
                    this.actSys.startAct("爬梯結束/向上");
                    this.ladderBeginPos = this.curLadder.getTopBeginPos();

                    if (this.curLadder.dir == Ladder.DIR.LEFT)
                    {
                        this.ladderBeginPos.x = this.pos.x + 2.05f;
                    }
                    else
                    {
                        this.ladderBeginPos.x = this.pos.x - 2.05f;
                    }

                    Point isectPos = new Point();
                    this.ladderBeginPos.y += 1;
                    Talribex.Geometry.Line tryLine = new Talribex.Geometry.Line(this.ladderBeginPos, this.ladderBeginPos);
                    tryLine.p2.y -= 2;

                    Talribex.Physic.Floor gi = info.stage.physicMan.checkGroundPlatform(tryLine, ref isectPos);
                    if (gi != null)
                    {
                        // The landing y sits 0.001 above the hit point; without a hit, the top
                        // begin y plus 1 is kept. bSetLadderEndPos makes doLadder apply this y
                        // once during END_TO_UP.
                        this.ladderBeginPos.y = isectPos.y + 0.001f;
                    }

                    this.bSetLadderEndPos = true;
                }
            }
            else
            {
                if (keyMan.isDown(KeyMan.CMD.DOWN))
                {
                    // Climbing down ends early when getGround finds ground within 0.5 below pos.
                    // Otherwise it continues until isAtBottomLadder reports the bottom.
                    Point hitPos = new Point();
                    if (info.physicMan.getGround(this.pos, -0.5f, ref hitPos) != null)
                    {
                        this.actSys.startAct("爬梯結束/向下");
                        this.ladderMode = LADDER.END_TO_DOWN;
                    }
                    else if (!this.curLadder.isAtBottomLadder(this.rect))
                    {
                        this.addExtShift(0, -8 * (1 - this.doLadderClock.rate));
                        this.actSys.keepAct("爬梯/向下").bNoBlendAni = true;
                    }
                    else
                    {
                        this.actSys.startAct("爬梯結束/向下");
                        this.ladderMode = LADDER.END_TO_DOWN;
                    }
                }
                else
                {
                    // With neither UP nor DOWN held, the clock restarts, so the next climb begins
                    // at full speed.
                    this.doLadderClock.restart();
                    this.actSys.keepAct("爬梯/停留");
                }
            }
        }

        /// <summary>
        /// Stores the position for a pending ladder load, raises bWaitLadderLoad and drops the
        /// current ladder.
        /// </summary>
        public void setWaitLadderLoad(Point _walkStageLadderPos)
        {
            this.walkStageLadderPos = _walkStageLadderPos;
            this.bWaitLadderLoad = true;
            this.curLadder = null;
        }

        /// <summary>
        /// Re-attaches the hero to a ladder, searching with the rect widened by 5 units on each
        /// side. curLadder is cleared first, so a failed search leaves the hero off any ladder. A
        /// hit enters CHANGE_FROM_BOTTOM with "爬梯/停留", which doLadderChangeFromBottom turns into
        /// READY on its next call.
        /// </summary>
        public bool tryWalkStageLadder()
        {
            Ladder walkStageLadder = null;
            Rect heroRect = this.rect;
            heroRect.left -= 5;
            heroRect.right += 5;
            walkStageLadder = LadderMan.theOne.getTouchLadder(heroRect);

            this.curLadder = null;
            if (walkStageLadder != null)
            {
                this.curLadder = walkStageLadder;
                this.ladderMode = LADDER.CHANGE_FROM_BOTTOM;
                if (this.curLadder.dir == Ladder.DIR.LEFT)
                {
                    this.bFaceRight = true;
                }
                else
                {
                    this.bFaceRight = false;
                }
                this.actSys.startAct("爬梯/停留");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks for a ladder to start on when none is attached. UP on the ground picks a ladder by
        /// its bottom and starts a TO_POS_FROM_BOTTOM walk. UP in the air, searching 1 unit to each
        /// side, attaches at once with CHANGE_FROM_BOTTOM and snaps x to the air begin point. DOWN
        /// picks a ladder by its top in the facing direction and starts TO_POS_FROM_TOP.
        /// </summary>
        private void doLadderTry(KeyMan keyMan, StageInfo info)
        {
            if (keyMan.isDown(KeyMan.CMD.UP))
            {
                // No ladder search is made while "爬梯/向上跳躍" runs.
                if (this.actSys.curAct.name == "爬梯/向上跳躍")
                    return;

                Ladder ladder = null;

                // A set highFloor is what counts as standing on ground here.
                if (this.hitGroundInfo.highFloor != null)
                {
                    ladder = LadderMan.theOne.getTouchLadderMidBottom(this.rect, false); // 在地面上, 向上
                }
                else
                {
                    Rect checkRect = this.rect;
                    checkRect.left -= 1;
                    checkRect.right += 1;
                    ladder = LadderMan.theOne.getTouchLadderMidBottom(checkRect, true); // 在浮空中, 向上
                    if (ladder != null)
                    {
                        this.curLadder = ladder;
                        this.ladderMode = LADDER.CHANGE_FROM_BOTTOM;
                        this.actSys.startAct("爬梯/停留");

                        if (this.curLadder.dir == Ladder.DIR.LEFT)
                        {
                            this.bFaceRight = true;
                        }
                        else
                        {
                            this.bFaceRight = false;
                        }

                        this.setPos(this.curLadder.getAirBeginPosX(), this.pos.y);

                        return;
                    }
                }

                if (ladder != null)
                {
                    this.curLadder = ladder;
                    this.ladderMode = LADDER.TO_POS_FROM_BOTTOM;

                    this.ladderBeginPos = this.curLadder.getBottomBeginPos();
                    // The approach side is wherever the bottom begin point lies. A ladder facing
                    // the approach direction pulls the target 0.5 toward the hero: a begin x of 5,
                    // a hero at 3 and a RIGHT ladder give 4.5.
                    if (this.ladderBeginPos.x > this.pos.x)
                    {
                        this.bLadderToPosAtRight = true;
                        if (this.curLadder.dir == Ladder.DIR.RIGHT)
                            this.ladderBeginPos.x -= 0.5f;
                        this.bFaceRight = true;
                    }
                    else
                    {
                        this.bLadderToPosAtRight = false;
                        if (this.curLadder.dir == Ladder.DIR.LEFT)
                            this.ladderBeginPos.x += 0.5f;
                        this.bFaceRight = false;
                    }
                }
            }
            else
            {
                if (keyMan.isDown(KeyMan.CMD.DOWN))
                {
                    Ladder ladder = LadderMan.theOne.getTouchLadderTop(this.rect, this.bFaceRight);
                    if (ladder != null)
                    {
                        // bLadderToPosAtRight is true when the hero stands right of the top begin
                        // point, and doLadderToPosFromTop uses it to pick the arrival test.
                        if (this.pos.x > ladder.getTopBeginPos().x)
                        {
                            this.bLadderToPosAtRight = true;
                        }
                        else
                        {
                            this.bLadderToPosAtRight = false;
                        }

                        this.curLadder = ladder;
                        this.ladderMode = LADDER.TO_POS_FROM_TOP;
                        this.ladderBeginPos = this.curLadder.getTopBeginPos();
                        if (this.curLadder.dir == Ladder.DIR.LEFT)
                        {
                            this.bFaceRight = false;
                        }
                        else
                        {
                            this.bFaceRight = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches from any ladder and resets the climb state in one call.
        /// </summary>
        public void setNotOnLadderClilmb()
        {
            this.curLadder = null;
            this.climb = Hero.CLIMB.NO;
        }

        /// <summary>
        /// Runs the ladder state machine for one step and returns whether the hero is still on a
        /// ladder. Gravity and ground checks are switched back on at the start of each call and
        /// turned off only while a ladder is held. The exceptions are JUMP_OUT and END_TO_DOWN,
        /// where the hero falls normally. A dead hero loses the ladder, and with no KeyMan the
        /// state is left as it is.
        /// </summary>
        private bool doLadder(KeyMan keyMan, StageInfo info)
        {
            this.bNoGravity = false;
            this.bNoGroundCheck = false;

            if (this.unitAttr.bDead)
            {
                this.curLadder = null;
                return false;
            }

            if (keyMan == null)
                return this.curLadder != null;

            // Only a hero without a ladder searches. doLadderTry may set curLadder, and the chain
            // below then runs the new mode's handler in the same call.
            if (this.curLadder == null && this.curLadder == null)
            {
                this.doLadderTry(keyMan, info);
            }

            if (this.curLadder != null)
            {
                if (this.ladderMode == LADDER.TO_POS_FROM_TOP)
                {
                    this.doLadderToPosFromTop(keyMan, info);
                }
                else
                {
                    if (this.ladderMode == LADDER.TO_POS_FROM_BOTTOM)
                    {
                        this.doLadderToPosFromBottom(keyMan, info);
                    }
                    else
                    {
                        if (this.ladderMode == LADDER.CHANGE_FROM_TOP)
                        {
                            this.doLadderChangeFromTop(keyMan, info);
                        }
                        else
                        {
                            if (this.ladderMode == LADDER.CHANGE_FROM_BOTTOM)
                            {
                                this.doLadderChangeFromBottom(keyMan, info);
                            }
                            else
                            {
                                if (this.ladderMode == LADDER.READY)
                                {
                                    this.doLadderReady(keyMan, info);
                                }
                                else
                                {
                                    // END_TO_UP applies the landing y once, then keeps the ladder
                                    // until the act name no longer contains "爬梯結束". END_TO_DOWN
                                    // and JUMP_OUT likewise release the ladder once their act,
                                    // "爬梯結束" or "爬梯/跳躍", is gone.
                                    if (this.ladderMode == LADDER.END_TO_UP)
                                    {
                                        if (this.bSetLadderEndPos)
                                        {
                                            this.setPos(this.pos.x, this.ladderBeginPos.y);
                                            this.bSetLadderEndPos = false;
                                        }

                                        if (this.actSys.curAct.name.IndexOf("爬梯結束") < 0)
                                        {
                                            this.curLadder = null;
                                        }
                                    }
                                    else
                                    {
                                        if (this.ladderMode == LADDER.END_TO_DOWN)
                                        {
                                            if (this.actSys.curAct.name.IndexOf("爬梯結束") < 0)
                                            {
                                                this.curLadder = null;
                                            }
                                        }
                                        else
                                        {
                                            if (this.ladderMode == LADDER.JUMP_OUT)
                                            {
                                                if (this.actSys.curAct.name.IndexOf("爬梯/跳躍") < 0)
                                                {
                                                    this.curLadder = null;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (this.curLadder != null)
            {
                this.bNoGravity = true;
                this.bNoGroundCheck = true;
            }

            // ladderMode is not reset when curLadder is cleared, so JUMP_OUT can still be set on
            // later calls; there it only repeats the false values set at the top.
            if (this.ladderMode == LADDER.JUMP_OUT)
            {
                this.bNoGravity = false;
                this.bNoGroundCheck = false;
            }

            if (this.curLadder != null && this.ladderMode == LADDER.END_TO_DOWN)
            {
                this.bNoGravity = false;
                this.bNoGroundCheck = false;
            }
            return this.curLadder != null;
        }

        #endregion 爬繩ㄅ

        #region 史萊姆減速
        /// <summary>
        /// Filter for slimes that can slow the hero: a dead slime never counts, and a live one
        /// counts when its getSlowRect overlaps the hero rect as adjusted below. Every object
        /// passed in must be a Slime because of the explicit cast.
        /// </summary>
        private bool fnInRectSlimeNotDead(StageObj so)
        {
            Slime slime = (Slime)so;
            if (slime.unitAttr.bDead)
            {
                return false;
            }

            Rect heroRect = this.rect;
            heroRect.left -= 0.5f;
            heroRect.right -= 0.5f;

            Rect slowRect = slime.getSlowRect();

            return heroRect.isOverlap(slowRect);
        }
        #endregion 史萊姆減速

        /// <summary>
        /// When at least one matching slime is found among the vSlimeID objects, the hero's
        /// external shift is scaled by 0.3 on each axis.
        /// </summary>
        private void doSlimeSlow(StageInfo info)
        {
            if (info.stage.getObjInType(vSlimeID, this.fnInRectSlimeNotDead).Count > 0)
            {
                this.scaleExtShift(0.3f, 0.3f);
            }
        }

        #region Hero 判斷動作類群組
        /// <summary>
        /// These checks either test membership in a name list through checkAct or look for a
        /// substring in the current act name. The substring checks match any act whose name
        /// contains the text and read curAct without a null check.
        /// </summary>
        private bool isIdleOrRun()
        {
            return this.actSys.checkAct(vActNameIdleRun);
        }

        public bool isClimbAct()
        {
            return this.actSys.curAct.name.IndexOf("攀爬") >= 0;
        }

        public bool isStandOrIdle()
        {
            return this.actSys.checkAct(str_isStandOrIdle);
        }

        public bool isHurtAct()
        {
            return this.actSys.curAct.name.IndexOf("受傷") >= 0;
        }

        public bool isStand_Idle_Run()
        {
            return this.actSys.checkAct(str_isStand_Idle_Run);
        }

        #endregion Hero 判斷動作類群組

        #region 執行處決

        /// <summary>
        /// True for an object whose current AI work is an AIExecution and whose rect overlaps a
        /// 3-unit zone starting at the hero's front edge. With the hero's rect right at 10 and the
        /// hero facing right, the zone spans 10 to 13. Null objects and objects without an AI graph
        /// are rejected first.
        /// </summary>
        public bool filterObjExecution(StageObj so)
        {
            if (so == null)
                return false;

            if (so.aiGraph == null)
                return false;

            if (!(so.aiGraph.getCurAIWork() is AIExecution))
                return false;

            Rect heroRect = this.rect;

            if (this.bFaceRight)
            {
                heroRect.left = heroRect.right;
                heroRect.right += 3;
            }
            else
            {
                heroRect.right = heroRect.left;
                heroRect.left -= 3;
            }

            if (so.rect.isOverlap(heroRect))
                return true;

            return false;
        }

        /// <summary>
        /// Performs the execution on targetExecuteionObj. It needs SWORD skill 9 at level 1 or more
        /// unless SkillTree.bEnableAll is set, and it stops if the "格擋/處決" act cannot start. A
        /// living Miner has its HP set to 1 before the "處決" AI work hurts it. AI is disabled if the
        /// target dies, and the target's execution cooldown is reset.
        /// </summary>
        private void realDoExection(StageInfo info)
        {
            if (!SkillTree.bEnableAll && this.skillTree.getSkill(SkillTree.GROUP.SWORD, 9).curLevel < 1)
                return;


            if (this.actSys.startAct("格擋/處決") == null)
                return;

            if (this.targetExecuteionObj is Miner && !this.targetExecuteionObj.unitAttr.bDead)
            {
                ((Miner)this.targetExecuteionObj).unitAttr.HP.cur = 1;
            }

            ((AIExecution)this.targetExecuteionObj.aiGraph.getAIWork("處決")).toHurt(this.targetExecuteionObj);

            if (this.targetExecuteionObj.unitAttr.bDead)
            {
                this.targetExecuteionObj.enableAI(false);
            }

            this.targetExecuteionObj.resetExecutionCooldown();

            
            this.finalExecutionObj = this.targetExecuteionObj;
            
            // Clearing info.keyMan means any code reading this StageInfo afterwards sees no
            // KeyMan. The target field is released, while finalExecutionObj keeps a reference to
            // the executed object.
            info.keyMan = null;
            this.targetExecuteionObj = null;
        }

        /// <summary>
        /// Chooses and triggers executions. A SPECIAL_ATTACK press with the first act system active
        /// looks up one monster through ifDO_EXECUTION that is alive and passes canBeExecution.
        /// During the three listed acts with curAniTime between 0.1666667 and 1.1666666 the target
        /// is only stored; while idle or running, or later in those acts, it is executed at once. A
        /// stored target is executed when "格擋/攻擊" reaches 1.1666666 and is dropped if it leaves its
        /// AIExecution work.
        /// </summary>
        private void doExecution(StageInfo info)
        {
            // The filter object is created on first use and reused after that.
            if (this.ifDO_EXECUTION == null)
            {
                this.ifDO_EXECUTION = new IF_DO_EXECUTION(this);
            }

            KeyMan keyMan = (KeyMan)info.keyMan;
            if (keyMan == null)
                return;

            if (this.targetExecuteionObj != null && !(this.targetExecuteionObj.aiGraph.getCurAIWork() is AIExecution))
            {
                this.targetExecuteionObj = null;
            }

            if (this.targetExecuteionObj == null)
            {
                if (keyMan.isPress(KeyMan.CMD.SPECIAL_ATTACK))
                {
                    if (this.actSys != this.vActSys[0])
                        return;

                    StageObj soExecution = info.stage.getOneObjInType(Hero.vMonsterID, this.ifDO_EXECUTION);
                    if (soExecution == null)
                        return;

                    if (((StageActObj)soExecution).unitAttr.bDead)
                        return;

                    if (!((StageActObj)soExecution).canBeExecution())
                        return;

                    // Example: pressing at curAniTime 0.5 in "格擋/攻擊" stores the target, and a
                    // later frame at 1.2 in that act executes it. Pressing at 1.3 executes right
                    // away through the second branch.
                    if ((this.actSys.curAct.name == "空中/攻擊/第三段/落地" || this.actSys.curAct.name == "格擋/起始" || this.actSys.curAct.name == "格擋/攻擊") && this.actSys.curAniTime >= 0.1666667f && this.actSys.curAniTime <= 1.1666666f)
                    {
                        this.targetExecuteionObj = (StageActObj)soExecution;
                        return;
                    }
                    else
                    {
                        if (this.isIdleOrRun() || ((this.actSys.curAct.name == "空中/攻擊/第三段/落地" || this.actSys.curAct.name == "格擋/起始" || this.actSys.curAct.name == "格擋/攻擊") && this.actSys.curAniTime >= 0.1666667f))
                        {
                            this.targetExecuteionObj = (StageActObj)soExecution;
                            this.realDoExection(info);

                            return;
                        }
                    }
                }
            }
            else
            {
                if (this.actSys.curAct.name == "格擋/攻擊"
                    && this.actSys.curAniTime >= 1.1666666f)
                {
                    this.realDoExection(info);
                    return;
                }
            }
        }
        #endregion 執行處決

        #region 外向風案子

        /// <summary>
        /// Zeroes both the horizontal force and its remaining time.
        /// </summary>
        public void clearExtAirForce()
        {
            this.extAirForceX = 0;
            this.extAirForceTime = 0;
        }
        
        /// <summary>
        /// Replaces any current force and time with the new values rather than adding to them.
        /// </summary>
        public void addExtAirForce(float forceX, float time)
        {
            this.extAirForceX = forceX;
            this.extAirForceTime = time;
        }
        #endregion 外向風案子

        #region Debug Toggle 系統

        /// <summary>
        /// Watches for a debug key sequence while debugHoldeKey is held, and releasing that key
        /// clears the recorded keys. vCurKeyOrder works as a shift register: each press of a key
        /// from vCheckDebugKey drops the oldest entry and appends the new one, so [NULL, A, B] plus
        /// C becomes [A, B, C]. At most one key is taken per frame, because the loop returns after
        /// the first press it finds.
        /// </summary>
        private void doDebugToggle(KeyMan keyMan)
        {
            if (keyMan == null)
                return;

            if (!keyMan.isDown(this.debugHoldeKey))
            {
                for (int i = 0; i < this.vCurKeyOrder.Length; ++i)
                    this.vCurKeyOrder[i] = KeyMan.CMD.NULL;
                return;
            }

            for (int i = 0; i < this.vCheckDebugKey.Length; ++i)
            {
                KeyMan.CMD ck = this.vCheckDebugKey[i];
                if (keyMan.isPress(ck))
                {
                    for (int k = 0; k < this.vCurKeyOrder.Length - 1; ++k)
                    {
                        this.vCurKeyOrder[k] = this.vCurKeyOrder[k + 1];
                    }
                    this.vCurKeyOrder[this.vCurKeyOrder.Length - 1] = ck;

                    bool bMatch = true;
                    // The pattern is compared entry by entry from index 0 against the recorded
                    // keys. With arrays of equal length, it must match the most recent presses in
                    // order.
                    for (int k = 0; k < this.vDebugPatternKey.Length; ++k)
                    {
                        if (this.vDebugPatternKey[k] != this.vCurKeyOrder[k])
                            bMatch = false;
                    }

                    if (bMatch)
                    {
                        for (int k = 0; k < this.vCurKeyOrder.Length; ++k)
                            this.vCurKeyOrder[k] = KeyMan.CMD.NULL;

                        // On a match the record is cleared and debug mode is toggled. Switching it
                        // on also grants all items and maximum HP, SP and MP, and the mouse cursor
                        // is visible only while debug mode is on.
                        this.toggleDebug();

                        if (bEnableDebugMode)
                        {
                            this.giveAllItem();
                            this.buildMaxHP_SP_MP();
                        }
                        UnityEngine.Cursor.visible = bEnableDebugMode;
                    }

                    return;
                }
            }

        }

        #endregion Debug Toggle 系統
    }
}
