/*
 * Night's base class for stage objects, built on the side-scroller StageObj. It holds an animation
 * object, a script VM, a buff manager and optional unit attributes, light mask and HP bar.
 * Elemental helpers turn resistance into a damage multiplier, and each status-effect entry point
 * checks death and immunity before passing work to the buff manager. dmgHP_Monster and dmgHP_Hero
 * remove HP, apply hurt gates and report the loss through onLostHP. The frame methods preWork,
 * work and afterWork do nothing while bTimeStop is set. afterWork moves the light mask, places the
 * animation and detects entering or leaving water to play a splash. read and write store a version
 * byte so older data loads.
 */
using System;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Ani;
using Talribex.UnitAttrib;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Physic;
using Talribex.IO;
using Talribex.Overlap;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Editor;
using UnityEngine;

namespace Night {
    public class StageObj : Talribex.SideScroller.StageObj
    {
        /// <summary>
        /// Depth passed to the animation object whenever extDefZ holds the sentinel.
        /// </summary>
        protected float defZ;
        /// <summary>
        /// Sentinel meaning no depth override; updateAniObjPosZ compares extDefZ against it.
        /// </summary>
        protected const float NO_EXT_DEF_Z = -99f;
        protected float extDefZ = NO_EXT_DEF_Z;
        protected float extRotateY;
        /// <summary>
        /// Far-camera state from the previous checkFarCamera call; starting at true makes the first
        /// call set visibility explicitly.
        /// </summary>
        private bool bPreFarCamera = true;
        /// <summary>
        /// Serialized only from format version 3 onward.
        /// </summary>
        private string visibleControlName = "";

        public Talribex.Script.ScriptVM scriptVM = new ScriptVM();

        public bool bTimeStop;
        public bool bTimeSlow;
        /// <summary>
        /// Facing saved by _backupTimeState and put back by _restoreTimeState.
        /// </summary>
        private bool bBackFaceRight;

        public AniObjRec aniObj = new AniObjRec();

        public bool bCanStealMoney = true;
        public bool bCanStealItem = true;

        public Night.BuffEffectMan buffEffectman;
        private Talribex.Effect.EffectInfo markEffect;
        private Talribex.Effect.EffectInfo stopEffect;
        private Talribex.Effect.EffectInfo recallEffect;
        protected Talribex.Light.LightMask lightMask;
        private Point curFollowBonePos;
        private Talribex.Physic.BackupPhysic backupPhysic;

        public Talribex.Ani.ShadowAni shadowAni;

        public string filePathName = "";
        public Point defSize = new Point(1.2f, 3.85f);
        public Talribex.UnitAttrib.UnitAttrib unitAttr;

        public enum RecordMode
        {
            NORMAL,
            BLUE,
            PURPLE,
            PLAYER
        }
        /// <summary>
        /// Display names in the same order as RecordMode, so a mode's integer value indexes its
        /// name.
        /// </summary>
        public static string[] vRocordModeName = new string[]
        {
            "一般",
            "藍色",
            "紫色",
            "主角專用"
        };
        public RecordMode mRecordMode;
        /// <summary>
        /// Dead flag read back by readSave; readSave clears it before reading.
        /// </summary>
        public bool bReadSaveDead;

        //=====
        protected bool bSkipUPdateAniObjPosZ;

        /// <summary>
        /// Single-bit values, so they can be OR-combined into one collision mask.
        /// </summary>
        protected const int COLLIDE_BIT_PLAYER = 2;
        protected const int COLLIDE_BIT_BLOCK_GATE = 4;
        protected const int COLLIDE_BIT_MONSTER = 8;
        protected const int COLLIDE_BIT_WIND_WALL = 16;

        //=====
        private NameGOMap nameGoMap;
        /// <summary>
        /// Group name that addActiveOverlap assigns to the animation object before matching active
        /// boxes.
        /// </summary>
        private string nameGroupAE_Overlap;
        public void useGoGroupAE_Overlap(string groupName)
        {
            nameGroupAE_Overlap = groupName;
        }
        public StageObj()
        {
            buffEffectman = new Night.BuffEffectMan(this);

            // The static water sound group is filled once by the first constructed object and
            // reused by all others.
            if (waterSurfaceSoundGroup == null)
            {
                waterSurfaceSoundGroup = new SoundGroup();
                waterSurfaceSoundGroup.addSound("Sound/Animal/Toad/Into Water Small 01");
                waterSurfaceSoundGroup.addSound("Sound/Animal/Toad/Into Water Small 02");
                waterSurfaceSoundGroup.addSound("Sound/Animal/Toad/Into Water Small 04");
                waterSurfaceSoundGroup.addSound("Sound/Animal/Toad/Into Water Small 05");
                waterSurfaceSoundGroup.addSound("Sound/Animal/Toad/sInto Water Small 07");
            }
        }
        public override void checkFarCamera(Talribex.Geometry.Rect cameraFarRect)
        {
            base.checkFarCamera(cameraFarRect);

            // Visibility changes in two cases. From a far state, it follows the new state: shown
            // if now near, hidden if still far. From a near state, it is hidden only on becoming
            // far and only if active. Staying near leaves it alone.
            if (bPreFarCamera == true)
            {
                if (this.bFarCamera == false)
                {
                    aniObj.show(true);
                }
                else
                {
                    aniObj.show(false);
                }
            }
            else
            {
                if (this.bFarCamera == true)
                {
                    if (aniObj.isActive() == true)
                        aniObj.show(false);
                }
            }
            bPreFarCamera = this.bFarCamera;
        }

        public override void addExtShift(float speedX, float speedY)
        {
            // Time slow halves both axes, for example (4, 2) becomes (2, 1).
            if (bTimeSlow)
            {
                speedX *= 0.5f;
                speedY *= 0.5f;
            }

            if (unitAttr != null)
            {
                // The buff slow rate scales only horizontal movement, and only for objects with
                // unit attributes.
                speedX *= buffEffectman.getMovSlowRate(this);
            }

            base.addExtShift(speedX, speedY);
        }

        // 被攻擊框碰到 (本物件為被攻擊方)
        public virtual void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
        {
        }

        public override void onPassiveOverlap(Talribex.ActSystem.AE_Overlap attackAeop, object activeObj, object passiveObj)
        {
            // Forwards to the virtual overload only when the attack is the unqualified AE_Overlap
            // type; other overlap kinds are ignored here.
            if (attackAeop is AE_Overlap)
            {
                onPassiveOverlap((AE_Overlap)attackAeop, activeObj, passiveObj);
            }
        }

        public virtual bool isInBattle()
        {
            return false;
        }

        public override bool isDead()
        {
            // Objects without unit attributes never count as dead.
            if (unitAttr != null)
            {
                return unitAttr.bDead;
            }
            return false;
        }

        public virtual void beginBattle()
        {
            // Re-enables hit detection and AI, unpauses the AI graph, and points the AI at the
            // stage's main object.
            this.enablePassiveOverlap(true);
            this.enableAI(true);
            if (aiGraph != null)
            {
                aiGraph.bStopWork = false;
            }
            if (aiData != null)
            {
                aiData.targetObj = Game.theOne.curStage.getMainObj();
            }
        }

        public virtual void stopBattle()
        {
            this.enablePassiveOverlap(false);
            this.enableAI(false);
        }

        public void updateAttribTable(bool bForMonsterDifficult)
        {
            if (unitAttr != null)
            {
                // The last path segment is the table key; for example "Enemies/Rat/GiantRat" looks
                // up "GiantRat".
                string[] temp = filePathName.Split('/');
                UnitAttrTable.Remap(unitAttr, temp[temp.Length - 1], bForMonsterDifficult);
            }
        }
        public void showDamageInfo(int dmg)
        {
            // The number appears one unit above topPos, and the direction flag passed is the
            // opposite of the facing.
            Point pos = topPos;
            pos.y += 1;
            Stage.damageInfoMan.addInfo(pos, !this.bFaceRight, dmg);
        }

        public virtual float getCurTotalATK()
        {
            return unitAttr.getMonsterATK();
        }
        public virtual float getTotalBlockDamageRate()
        {
            return 0;
        }
        public virtual float getTotalATKHurtGate()
        {
            return 0;
        }

        public void makeReduceHurtGateRate()
        {
            unitAttr.lowDefHurtGateRate = buffEffectman.getLowHurtGateRate();
        }

        //===
        public int getResistDmg(int dmg, ItemNight.ELEMENT element)
        {
            float rat = getResistDmgRate(element);
            // The result is truncated; for example 99 at rate 0.5 gives 49.
            return (int)(dmg * rat);
        }
        public virtual float getTotalResistValue(ItemNight.ELEMENT element)
        {
            float val = 0;
            if (element != ItemNight.ELEMENT.NULL)
            {
                // vElementResist is indexed by element value minus one; NULL adds no base
                // resistance.
                val = unitAttr.vElementResist[(int)element - 1];
            }

            // The buff reduction is subtracted after the lookup, and the total is floored at zero;
            // for example resist 30 with reduction 50 gives 0.
            val -= buffEffectman.getLowResistPoint();
            if (val < 0)
            {
                val = 0;
            }
            return val;
        }
        public virtual float getResistDmgRate(ItemNight.ELEMENT element)
        {
            if (element == ItemNight.ELEMENT.NULL)
            {
                return 1f;
            }

            // Unlike getTotalResistValue, the reduced value here is not floored, so the multiplier
            // can go above 1 before it is clamped.
            int val = unitAttr.vElementResist[(int)element - 1];

            //=====
            val -= buffEffectman.getLowResistPoint();

            // The multiplier is 1 - resist/100, clamped to 0..1. Resist 40 with reduction 10 gives
            // 30, so the rate is 0.7. Resist 20 with reduction 50 gives -30, so 1.3 clamps to 1.
            // Resist of 100 or more gives 0, which the add* methods below treat as immune.
            float retVal = (1f - val / 100f);
            if (retVal > 1f)
            {
                retVal = 1f;
            }
            else if (retVal < 0)
            {
                retVal = 0;
            }

            return retVal;
        }

        //==

        public void queryLifeBar()
        {
            // Created at most once; later calls keep the existing bar.
            if(enemyHPBar == null)
            {
                enemyHPBar = new EnemyHPBar();
            }
        }

        public void addBurnEffect(int dmg)
        {
            // Burn is ignored for non-positive damage, dead targets and fire-immune targets.
            if (dmg <= 0)
            {
                return;
            }
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.FIRE) <= 0)
            {
                return;
            }

            this.buffEffectman.addBurn(dmg, this);
        }
        public int getBurnDamage(StageObj attackObj)
        {
            // Burn damage is (ATK * fireDmgRate_B + blockRate * 100 * fireResistRate_B) *
            // fireDmgRate. For example, ATK 50, fireDmgRate_B 0.2, block rate 0 and fireDmgRate 1
            // give 10. Hero attackers then pass it through weapon enchant, and the result is at
            // least 1.
            float dmg = attackObj.getCurTotalATK() * FormulaTable.theOne.fireDmgRate_B;
            float blockval = attackObj.getTotalBlockDamageRate() * 100 * FormulaTable.theOne.fireResistRate_B;

            float dmgAll = (dmg + blockval) * FormulaTable.theOne.fireDmgRate;

            if (attackObj is Night.Hero)
            {
                dmgAll = ((Hero)attackObj).getWeaponEnchantDmg((int)dmgAll);
            }
            if (dmgAll < 1)
            {
                dmgAll = 1;
            }
            return (int)dmgAll;
        }
        public void addBurnEffect(StageObj attackObj)
        {
            int dmgAll = getBurnDamage(attackObj);
            this.addBurnEffect(dmgAll);
        }

        public int getBleedDamage(StageObj attackObj)
        {
            // ATK and hurt gate are each truncated to int before they are summed, then scaled by
            // bleedDmgRate; non-positive results become 1.
            int dmgAll = (int)attackObj.getCurTotalATK() + (int)attackObj.getTotalATKHurtGate();

            dmgAll = (int)(dmgAll * FormulaTable.theOne.bleedDmgRate);

            if (attackObj is Night.Hero)
            {
                dmgAll = ((Hero)attackObj).getWeaponEnchantDmg(dmgAll);
            }

            if (dmgAll <= 0)
            {
                dmgAll = 1;
            }
            return dmgAll;
        }

        public void addBleedEffect(int dmg)
        {
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.BLEED) <= 0)
            {
                return;
            }
            this.buffEffectman.addBleed(dmg, this);
        }
        public void addBleedEffect(StageObj attackObj)
        {
            int dmgAll = getBleedDamage(attackObj);
            addBleedEffect(dmgAll);
        }

        //==
        public int getThunderDamage(int oriHitDmg)
        {
            // The thunder share of the original hit, truncated; both the original hit and this
            // share go to the buff manager.
            return (int)(oriHitDmg * FormulaTable.theOne.thunderDmgRate);
        }
        public void addThunderEffect(int oriHitDmg)
        {
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.THUNDER) <= 0)
            {
                return;
            }
            int thunderDmg = getThunderDamage(oriHitDmg);

            this.buffEffectman.addThunder(oriHitDmg, thunderDmg, this);
        }

        public void addSpellPoison(int initDmg)
        {
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.POISON) <= 0)
            {
                return;
            }

            this.buffEffectman.addSpellPoison(this, initDmg);
        }

        public void addAccuPoison(int poisonAdd, int extraAccuMaxDmg)
        {
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.POISON) <= 0)
            {
                return;
            }

            this.buffEffectman.addAccuPoison(this, poisonAdd, extraAccuMaxDmg);
        }

        public void addIceSlow()
        {
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.ICE) <= 0)
            {
                return;
            }

            this.buffEffectman.addIceSlow(this);
        }

        public void addCurseEffect(Hero hero)
        {
            if (unitAttr.bDead == true)
            {
                return;
            }
            if (getResistDmgRate(ItemNight.ELEMENT.CURSE) <= 0)
            {
                return;
            }

            this.buffEffectman.addCurse(hero);
        }

        //===
        public void enableShadowAni()
        {
            if (shadowAni == null)
            {
                shadowAni = new ShadowAni();
            }
        }

        //===

        public override void enable(bool b)
        {
            base.enable(b);
            // Disabling also hides the HP bar, but enabling does not show it again.
            aniObj.show(b);

            if (enemyHPBar != null && b == false)
            {
                enemyHPBar.show(false);
            }
        }

        public virtual void resetStatusPos()
        {
            bCanStealMoney = true;
            bCanStealItem = true;
        }

        public override void reset()
        {
            bCanStealMoney = true;
            bCanStealItem = true;

            // The steal flags are reset before base.reset. The animation is then reloaded, which
            // resets size, before passive boxes are matched, so they bind to the current animation
            // object.
            base.reset();

            if (aiGraph != null)
            {
                aiGraph.restart();
            }

            if (aiData != null)
            {
                aiData.reset();
            }

            loadAniFile(filePathName);
            if (unitAttr != null)
            {
                unitAttr.full();
            }
            this.enablePassiveOverlap(true);
			
			if(passiveOverlapObj!=null)
			   passiveOverlapObj.matchPassiveBox(aniObj.getUnityGO());

            bFaceRight = bInitFaceRight;

            // Snaps the light-mask follow point to the reset position so afterWork does not slide
            // it over from the old spot.
            curFollowBonePos = defPos;
        }

        public void beginScript(String eventName)
        {
            if (scriptVM != null)
            {
                scriptVM.beginScript(eventName);
            }
        }
        public virtual bool isComplete()
        {
            return true;
        }

        public static bool CheckNotDead(Talribex.SideScroller.StageObj so)
        {
            // Objects without unit attributes count as alive; the argument is expected to be a
            // Night.StageObj.
            if ((so as StageObj).unitAttr == null)
                return true;

            if ((so as StageObj).unitAttr.bDead == false)
                return true;

            return false;
        }
        public static bool FilterSoftBlockX(Talribex.SideScroller.StageObj soA, Talribex.SideScroller.StageObj soB)
        {
            // Decides whether soB horizontally blocks soA. NULL never blocks and HARD always
            // blocks. Otherwise blocking is off if either object's current action has
            // BLOCK_TYPE.NO, or if soB is a dead StageActObj.
            if (soB.softBlock == Talribex.Physic.PhysicObj.SOFT_BLOCK.NULL)
            {
                return false;
            }

            if (soB.softBlock == Talribex.Physic.PhysicObj.SOFT_BLOCK.HARD)
            {
                return true;
            }

            if (soA is StageActObj)
            {
                if (((StageActObj)soA).actSys.curAct != null)
                {
                    if (((StageActObj)soA).actSys.curAct.blockType == Talribex.ActSystem.Action.BLOCK_TYPE.NO)
                    {
                        return false;
                    }
                }
            }

            if (soB is StageActObj)
            {
                if (((StageActObj)soB).unitAttr.bDead == true)
                {
                    return false;
                }

                if (((StageActObj)soB).actSys.curAct != null)
                {
                    if (((StageActObj)soB).actSys.curAct.blockType == Talribex.ActSystem.Action.BLOCK_TYPE.NO)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public static bool CheckDead(Talribex.SideScroller.StageObj so)
        {
            if ((so as StageObj).unitAttr != null &&
                (so as StageObj).unitAttr.bDead == true)
                return true;

            return false;
        }
        //===
        protected bool fnFilterSO_NotDeadExtLine(Talribex.SideScroller.StageObj so)
        {
            // The segment from last position to current position covers the whole move this frame,
            // so a fast object still hits targets it passed through.
            Line lineMove = new Line(pos, prePos);
            if (so is StageActObj)
            {
                StageActObj soTemp = (StageActObj)so;
                if (soTemp.unitAttr.bDead == true)
                    return false;

                if (soTemp.rect.isOverlap(lineMove) == true)
                    return true;

                return false;
            }

            if (so.rect.isOverlap(lineMove) == true)
                return true;

            return false;
        }
        protected bool fnFilterSO_NotDead(Talribex.SideScroller.StageObj so)
        {
            // Same dead filter as above, but tests overlap against this object's own rect rather
            // than its movement line.
            if (so is StageActObj)
            {
                StageActObj soTemp = (StageActObj)so;
                if (soTemp.unitAttr.bDead == true)
                    return false;

                if (soTemp.rect.isOverlap(this.rect) == true)
                    return true;

                return false;
            }

            if (so.rect.isOverlap(this.rect) == true)
                return true;

            return false;
        }

        //===
        public override OverlapObj addActiveOverlap(Talribex.ActSystem.ActionSys actSys, WeaponTrail wt, Talribex.ActSystem.AE_Overlap aeOverlap, float timeLen, AniObj aniObj)
        {
            OverlapObj oo = base.addActiveOverlap(actSys, wt, aeOverlap, timeLen, aniObj);
            // The animation object is mapped to the configured group name before matching, so the
            // active boxes come from that group.
            nameGoMap.set(aniObj.getUnityGO(), nameGroupAE_Overlap);

            oo.matchActiveBox(ref nameGoMap);

            return oo;
        }

        //===
        public override void onSetAni(string aniName, float extSpeed, float actLen, bool bLoop, bool bKeepFinalFrame, bool bAniNoBlend)
        {
            // When bExtControlAniObj is set, outside code drives the animation and action-driven
            // requests are dropped; otherwise they are applied with force.
            if (bExtControlAniObj == false)
            {
                setAni(aniName, extSpeed, actLen, true, bLoop, bKeepFinalFrame, bAniNoBlend);
            }
        }

        public override BoxCollider2D findAniBox(string boxName)
        {
            return UnityUtility.findChildR(aniObj.getUnityGO(), boxName).GetComponent<BoxCollider2D>();
        }

		public override void onEnterStage(Talribex.SideScroller.Stage stage)
        {
            base.onEnterStage(stage);
			
			if(passiveOverlapObj!=null)
			  passiveOverlapObj.matchPassiveBox(aniObj.getUnityGO());
        }

        protected void loadAniPrefab(UnityEngine.Object _prefab)
        {
            // Unlike loadAniFile, this always loads and does not change filePathName.
            aniObj.load(_prefab, new Point());
            if (aiGraph != null)
            {
                aiGraph.findAniBox(aniObj.getUnityGO());
            }
            defSize = aniObj.getSizeByCom();
            size = defSize;
        }

        protected void loadAniFile(string _fileName)
        {
            TDebug.Log("Night.StageObj.loadAniFile A");
            filePathName = _fileName;
            // An empty name keeps the current animation and defSize, but size is still reset to
            // defSize.
            if (filePathName != "")
            {
                TDebug.Log("Night.StageObj.loadAniFile B");
                TDebug.Log("Night.StageObj.loadAniFile C");
                aniObj.load(filePathName);
                TDebug.Log("Night.StageObj.loadAniFile D");
                if (aiGraph != null)
                {
                    aiGraph.findAniBox(aniObj.getUnityGO());
                }
                TDebug.Log("Night.StageObj.loadAniFile E");
                defSize = aniObj.getSizeByCom();
                TDebug.Log("Night.StageObj.loadAniFile F");
            }
            size = defSize;
            TDebug.Log("Night.StageObj.loadAniFile G");
        }

        public override void onOverlap(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
        {
            base.onOverlap(activeOO, passiveOO, passiveObj);
        }

        protected void queryUnitAttr(bool bHero)
        {
            if (unitAttr == null)
            {
                // Built only once. updateAttribTable keys off filePathName, so the animation file
                // should be set before this runs.
                unitAttr = new Talribex.UnitAttrib.UnitAttrib();
                unitAttr.bHero = bHero;
                this.updateAttribTable(false);

                //===
                unitAttr.full();
            }
        }

        public void setLightMaskInBone(string boneName)
        {
            if (boneName != null)
            {
                GameObject go = aniObj.getGO(boneName);
            }
        }

        //====

        Point getLightPos()
        {
            Point nowPos = this.pos;
            
            // The light sits half the default height above pos, near the body's centre.
            nowPos.y = pos.y + defSize.y /2;
            return nowPos;
        }
        public void syncLightMask()
        {
            if (lightMask != null)
            {
                curFollowBonePos = getLightPos();
                lightMask.setPos(curFollowBonePos);
            }
        }
        protected void queryLightMask(string prefabName)
        {
            if (lightMask == null)
                lightMask = Talribex.Light.LightMaskMan.theOne.queryLightMask(prefabName);
        }
        //====

        protected void setAni(string aniName, float extSpeed, float actLen, bool bForce, bool bLoop, bool bKeepFinalFrame, bool bAniNoBlend)
        {
            aniObj.setAni(aniName, extSpeed, actLen, bForce, bLoop, bKeepFinalFrame, bAniNoBlend);
        }

        public void setTimeFixed(int frame)
        {
            aniObj.setTimeFixed(frame);
        }

        public void startTimeFixed()
        {
            // BLUE and PLAYER record modes never enter or leave fixed-time playback.
            if (mRecordMode == RecordMode.BLUE ||
                mRecordMode == RecordMode.PLAYER)
            {
                return;
            }

            aniObj.startTimeFixed(false);
        }
        public void endTimeFixed()
        {
            if (mRecordMode == RecordMode.BLUE ||
                mRecordMode == RecordMode.PLAYER)
            {
                return;
            }

            aniObj.endTimeFixed();
        }

        public void _backupTimeState()
        {
            // Pairs with _restoreTimeState, which restores whatever was captured by the last call
            // here.
            backupPhysic = this._backupState();
            bBackFaceRight = bFaceRight;
        }
        public void _restoreTimeState()
        {
            restoreState(backupPhysic);
            bFaceRight = bBackFaceRight;
        }

        public void clearSubWeaponEffect()
        {
            if (markEffect != null)
            {
                // A tiny remaining emit time ends each effect by itself on the next update, and
                // dropping the reference stops updateSubWeaponEffect from moving it.
                markEffect.leftEmitTime = 0.001f;
                markEffect = null;
            }
            if (stopEffect != null)
            {
                stopEffect.leftEmitTime = 0.001f;
                stopEffect = null;
            }
            if (recallEffect != null)
            {
                recallEffect.leftEmitTime = 0.001f;
                recallEffect = null;
            }
        }
        void updateSubWeaponEffect()
        {
            if (markEffect != null)
                markEffect.setPosition(centerPos);
            if (stopEffect != null)
                stopEffect.setPosition(centerPos);
            if (recallEffect != null)
                recallEffect.setPosition(centerPos);
        }
        
        public void updateAniPos()
        {
            // A forced direction control overrides the current facing before the animation is
            // placed.
            if (dirControl == DIR_CONTROL.LEFT)
            {
                bFaceRight = false;
            }
            else if (dirControl == DIR_CONTROL.RIGHT)
            {
                bFaceRight = true;
            }

            aniObj.updatePos(bFaceRight, pos, defZ);
        }

        public virtual void onBuffDamage(int dmg, bool bShowDamageInfo)
        {
        }

        public virtual float getNegativeBuffTimeRate()
        {
            return 1;
        }

        public virtual float getBurnDamageRate()
        {
            return 1;
        }

        public virtual float getPoisonDamageRate()
        {
            return 1;
        }

        public virtual float getBleedDamageRate()
        {
            return 1;
        }


        public enum LOST_HP 
        {
            HIT,    //被打
            DOT,    //中毒、中火、撕裂
            /// <summary>
            /// NORMAL is an alias of HIT, not a separate kind.
            /// </summary>
            NORMAL = HIT,
        }
        public int dmgHP_Monster(int dmg, LOST_HP type, int dmgHurtGate)
        {
            // Monsters take no damage before battle has begun, and report 0 lost.
            if (bBeginBattle == false)
                return 0;

            int preHP = unitAttr.HP.cur;
            unitAttr.HP.add(-dmg);

            // Bosses never get a hurt-gate check from this path.
            if (bBoss == false && dmgHurtGate > 0)
            {
                unitAttr.checkHurtGate(dmgHurtGate, 0, 1f, false);
            }

            // The loss is read from HP before and after, so it reflects what HP.add actually
            // applied rather than the requested dmg.
            int gap = preHP - unitAttr.HP.cur;

            onLostHP(gap, type);
            return gap;
        }
        public int dmgHP_Hero(int dmg, LOST_HP type, int dmgHurtGate, bool bDoDeathAct)
        {
            int preHP = unitAttr.HP.cur;
            unitAttr.HP.add(-dmg);
            // The UNSTUN_POTION buff blocks the hurt-gate check for the hero.
            if (dmgHurtGate > 0 && !buffEffectman.hasBuff(BuffEffectMan.BUFF.UNSTUN_POTION))
            {
                unitAttr.checkHurtGate(dmgHurtGate, 0, 1f, false);
            }

            int gap = preHP - unitAttr.HP.cur;

            onLostHP(gap, type);

            // With bNoHeroDeath set, HP at or below zero is refilled before the death checks
            // below.
            if (Night.Hero.bNoHeroDeath == true)
            {
                if (this.unitAttr.HP.cur <= 0)
                {
                    this.unitAttr.HP.full();
                }
            }

            // A revive is attempted first; the death action runs only if the hero is still dead
            // afterwards.
            if ((this.unitAttr).bDead == true)
            {
                ((Hero)this).tryDeathRevine();
                if ((this.unitAttr).bDead == true)
                {
                    ((Hero)this).doDeathAct(true);
                }
            }

            return gap;
        }

        public virtual void onLostHP(int hpDiff, LOST_HP type)
        {
        }

        public override void preWork(StageInfo stageInfo)
        {
            // Time stop also freezes buffs, because buffEffectman.work is skipped along with the
            // base work.
            if (bTimeStop == true)
                return;

            base.preWork(stageInfo);

            buffEffectman.work(stageInfo.timeInfo.timePass);
        }
        public override void work(StageInfo stageInfo)
        {
            if (bTimeStop == true)
                return;

            base.work(stageInfo);
        }

        public void addLowAtkDefHurtGate(float time, float reduceRate)
        {
            this.buffEffectman.addLowAtkDef(time, reduceRate);
        }
        public void addLowResist(float time, int _resistReduce)
        {
            this.buffEffectman.addLowResistPoint(time, _resistReduce);
        }

        public override void afterWork(StageInfo stageInfo)
        {
            if (bTimeStop == true)
                return;

            base.afterWork(stageInfo);

            if (shadowAni != null)
            {
                shadowAni.work(null, aniObj.getUnityGO(), stageInfo.timeInfo.timePass, noCloneShowGO);
            }

            Stage theStage = stageInfo.stage;

            this.updateSubWeaponEffect();
            if (lightMask != null)
            {
                Point newPos = getLightPos();

                // The light trails the body at speed 20; when isGreater reports a gap beyond 10 it
                // uses 1000, which nearly snaps it. A NaN position is replaced by the target
                // position.
                float speedFix = 20f;
                if ((curFollowBonePos.isGreater(newPos, 10f)))
                {
                    speedFix = 1000f;
                }
                curFollowBonePos.moveTo(newPos, stageInfo.timeInfo.timePass * speedFix);

                if (float.IsNaN(curFollowBonePos.x) ||
                    float.IsNaN(curFollowBonePos.y))
                {
                    curFollowBonePos = newPos;
                }
                lightMask.setPos(curFollowBonePos);
            }

            if (bSkipUPdateAniObjPosZ == false)
            {
                updateAniObjPosZ(stageInfo);
            }


            //===
            if (waterSplashEffectInfo == null)
            {
                waterSplashEffectInfo = new EffectInfo();
                waterSplashEffectInfo.effectPathName = "Character/ToadEgg/ToadEgg_watersplash";
                waterSplashEffectInfo.maxEmitTime = 3f;
                waterSplashEffectInfo.maxLeftTime = 3f;
                waterSplashEffectInfo.localZ = -2;
                waterSplashEffectInfo.flip = EffectInfo.FLIP.NULL;
                waterSplashEffectInfo.preCreateFreeGameObject();
            }

            // Enter and leave are found by comparing with last frame's surface. Entering uses the
            // new surface height and leaving uses the old one, so the splash appears at the
            // waterline.
            if (bCheckWaterSurface == true)
            {
                bool bSoundPLay = false;
                Point soundPos = new Point();

                //===
                WaterSurfaceCom nowWaterSurface = theStage.layerMan.doWaterSurface(rect);
                if (nowWaterSurface != null)
                {
                    if (preWaterSurface == null)
                    {
                        soundPos = new Point(pos.x, nowWaterSurface.surfaceY);
                        bSoundPLay = true;
                        onWaterSurface(stageInfo, WATER_SURFACE.ENTER);
                    }
                }
                else
                {
                    if (preWaterSurface != null)
                    {
                        soundPos = new Point(pos.x, preWaterSurface.surfaceY);
                        bSoundPLay = true;
                        onWaterSurface(stageInfo, WATER_SURFACE.LEAVE);
                    }
                }

                if (bSoundPLay == true)
                {
                    waterSplashEffectInfo.setPosition(soundPos);
                    EffectMan.AddEffectInternal(waterSplashEffectInfo);

                    // Volume is set from the distance to the hero before the sound plays.
                    AE_SoundLine.calcSoundVolumeByHero(rect.center, AE_SoundLine.decayDistMin, AE_SoundLine.decayDistMax);
                    waterSurfaceSoundGroup.play();
                }
                preWaterSurface = nowWaterSurface;
            }
        }

        public enum WATER_SURFACE
        {
            ENTER,
            LEAVE,
        }
        public virtual void onWaterSurface(StageInfo stageInfo, WATER_SURFACE waterSurface)
        {
        }

        private void updateAniObjPosZ(StageInfo stageInfo)
        {
            Stage theStage = stageInfo.stage;
            if (dirControl == DIR_CONTROL.LEFT)
            {
                bFaceRight = false;
            }
            else if (dirControl == DIR_CONTROL.RIGHT)
            {
                bFaceRight = true;
            }

            // A depth override, when not the sentinel, replaces defZ.
            if (extDefZ != NO_EXT_DEF_Z)
            {
                aniObj.afterWork(theStage, stageInfo.timeInfo, bFaceRight, pos, extDefZ, extRotateY);
                return;
            }

            aniObj.afterWork(theStage, stageInfo.timeInfo, bFaceRight, pos, defZ, extRotateY);
        }

        public override void finalWork(StageInfo info)
        {
            // A pending skip also bypasses base.finalWork for this frame.
            if (bSkipUPdateAniObjPosZ == true)
            {
                bSkipUPdateAniObjPosZ = false;
                return;
            }

            updateAniObjPosZ(info);

            base.finalWork(info);
        }

        /// <summary>
        /// Returns the child object registered as a soft block, or null if the child or its
        /// BoxCollider2D is missing.
        /// </summary>
        public UnityEngine.GameObject addSoftBlock(string childGOname)
        {
            GameObject childGo = aniObj.getGO(childGOname);
            if (childGo == null)
            {
                UnityEngine.Debug.Log("addSoftBlock fail A: " + childGOname);
                return null;
            }

            BoxCollider2D childBox = childGo.GetComponent<BoxCollider2D>();
            if (childBox != null)
            {
                base.addSoftBlock(childBox);
                return childGo;
            }

            UnityEngine.Debug.Log("addSoftBlock fail : B" + childGOname);
            return null;
        }

        public override void write(Talribex.IO.BinWriter io)
        {
            base.write(io);

            // Layout for version 3 is filePathName, record mode byte, script VM, then
            // visibleControlName; read must follow the same order.
            byte ver = 3;
            io.write(ver);

            io.write(filePathName);
            io.write((byte)mRecordMode);
            scriptVM.write(io);
            io.write(visibleControlName);
        }

        public override void read(Talribex.IO.BinReader io)
        {
            base.read(io);
            byte ver = 0;
            // Data from older versions stops earlier, and the missing fields keep their defaults.
            // Script variables are then reset and the light re-synced.
            io.read(out ver);
            io.read(out filePathName);
            if (ver >= 1)
            {
                this.mRecordMode = (RecordMode)io.readByte();
            }
            if (ver >= 2)
            {
                scriptVM.read(io);
            }
            if (ver >= 3)
            {
                io.read(out visibleControlName);
            }

            scriptVM.resetVar();
            syncLightMask();
        }

        public override void writeSave(BinWriter io)
        {
            base.writeSave(io);

            // The save holds a version byte, the script VM state and the dead flag, which is false
            // when there are no unit attributes.
            byte ver = 1;
            io.write(ver);
            scriptVM.writeSave(io);

            bool bDead = false;
            if (unitAttr != null)
                bDead = unitAttr.bDead;
            io.write(bDead);
        }

        public override void readSave(BinReader io)
        {
            base.readSave(io);
            bReadSaveDead = false;

            byte ver = io.readByte();
            scriptVM.readSave(io);
            bReadSaveDead = io.readBool();
            syncLightMask();
        }

        public override void release()
        {
            base.release();
            // Releases the buffs, HP bar, light mask and animation; the nulled references let a
            // second release skip those parts.
            buffEffectman.release();

            if(enemyHPBar != null)
            {
                enemyHPBar.release();
                enemyHPBar = null;
            }

            if (lightMask != null)
            {
                lightMask.release();
                lightMask = null;
            }
            if (backupPhysic != null)
            {
                backupPhysic = null;
            }
            aniObj.release();
        }

        public override void makeGUI()
        {
            base.makeGUI();
            if (unitAttr != null)
            {
                ED_GUI.LabelField("HP : " + unitAttr.HP.cur + " / " + unitAttr.HP.max);
            }
        }

        public void makeFileNameGUI()
        {
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("prefab", 80);
            ED_GUI.EndHorizontal();
        }

        public bool bBoss;
        public bool bUnDead;

        //===
        public bool bExtControlAniObj;
        public Night.EnemyHPBar enemyHPBar;

        protected GameObject noCloneShowGO;

        //===
        protected bool bCheckWaterSurface = true;
        private static SoundGroup waterSurfaceSoundGroup;
        private WaterSurfaceCom preWaterSurface = null;
        private static Talribex.Effect.EffectInfo waterSplashEffectInfo = null;
    }
}
