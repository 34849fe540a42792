/*
 * Handles the shared per-frame flow, combat and save data of objects driven by an action system.
 * preWork ticks clocks, then runs the action system unless time stop, hit pause, bHoldAct or a
 * one-shot skip holds it; afterWork detects HP reaching zero, starts the death AI and later calls
 * onDeadFinish once. When this object's attack box overlaps another StageActObj, onOverlap passes
 * the hit to the target's onOverlapDamageHero or onOverlapDamageAI, which compute and apply damage
 * and may start a hurt reaction; on a landed hit the attacker adds hit pause, effects, shake and
 * blood. limitAct caps timed actions and workLimitAct ends them.
 */
using Talribex.AI;
using Talribex.Effect;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Overlap;
using Talribex.SideScroller;
using Talribex.Time;

namespace Night
{
    // 有動作系統的物件: 怪物與主角
    public partial class StageActObj : StageObj
    {
        // 打擊停頓與反擊慢動作 (GameConfig 讀寫)
        public static float _MAX_HIT_PAUSE_TIME = 0.12f;
        /// <summary>
        /// Length handed to beginSlowTime when a fight back succeeds and bNeedFightSlowA is set.
        /// </summary>
        public static float fightBackSlowTime = 0.5f;
        public static bool bNeedFightSlowA = true;
        public static bool _bNeedFightSlowB;
        public static float zoomScale = 0.9f;
        public static float zoomTime = 0.1f;
        public static float keepZoomTime = 0.3f;

        public enum DIZZY
        {
            STUN,
        }

        public enum INIT_IDLE
        {
            NORMAL,
            HIDE_HIGH,
            HIDE_GROUND,
        }
        /// <summary>
        /// Editor popup labels, indexed by the INIT_IDLE value, so their order must follow the
        /// enum.
        /// </summary>
        static string[] vInitIdleName = new string[] { "一般", "高處埋伏", "地面埋伏" };

        public ActionSys actSys = new ActionSys();

        public INIT_IDLE initIdleType;
        /// <summary>
        /// Extra value for the initial idle state; the editor shows it only when asked to, but
        /// write and read always store it.
        /// </summary>
        public int initIdleParam;

        /// <summary>
        /// Set to true in onOverlap when an attack box of this object lands a hit, and cleared by
        /// reset.
        /// </summary>
        public bool bThisActHitTarget;
        /// <summary>
        /// Cleared at the start of each preWork and after a successful fight back, so a fight-back
        /// window counts only if something sets it again during that frame.
        /// </summary>
        public AE_FightBack aeFightBack;
        /// <summary>
        /// Read only by _beHitAI: when true and bNoDir is false, the object turns to face its
        /// attacker on being hit.
        /// </summary>
        public bool bNeedHurtThenTurn = true;
        /// <summary>
        /// Only hides the dodge text; a dodge still cancels the hit.
        /// </summary>
        public bool bNoShowDodge;
        /// <summary>
        /// When set, reset leaves a dead object as it is instead of restoring it.
        /// </summary>
        public bool bNoReborn;
        /// <summary>
        /// Makes setHitPause do nothing, which covers both the pause from being hit and the pause
        /// from landing a hit.
        /// </summary>
        public bool bNoHurtPause;
        public bool bNoDir;
        /// <summary>
        /// Consumed by the first preWork that reaches it; if a hit pause or bHoldAct returns
        /// earlier, the flag waits for a later frame.
        /// </summary>
        public bool bSkipActSystemOnce;
        // 動作暫停在目前這一幀
        public bool bHoldAct;
        // 這次打中時鏡頭的震動 (doHurtEffect 可設定)
        public Talribex.SideScroller.SHAKE hurtShake;

        // 死亡的這一幀為 true
        public bool bDeadNow;
        /// <summary>
        /// HP seen at the last death check; reset and onEnterStage copy the current HP in so the
        /// next check compares against fresh values.
        /// </summary>
        protected int preHP;
        /// <summary>
        /// Keeps onDeadFinish to one call per life; reset clears it.
        /// </summary>
        private bool bDeadFinishDone;

        public Clock hurtLineTime = new Clock(0.5f);
        /// <summary>
        /// While this clock runs, a hit can be answered with AUTO_FIGHT_BACK_ACT; a successful
        /// fight back ends it.
        /// </summary>
        public Clock autoFightBackClock = new Clock(0);
        /// <summary>
        /// One-second cooldown restarted by resetExecutionCooldown; canBeExecution stays false
        /// until it ends.
        /// </summary>
        private Clock executionCooldown = new Clock(1.0f);
        protected EffectInfo dizzyEffectInfo;

        /// <summary>
        /// Seconds of hit pause left; preWork subtracts frame time and holds the action system
        /// while it is above zero.
        /// </summary>
        private float hitPauseTime;
        // 受傷動作最長的時間, 到了就結束該動作
        private Clock limitActClock = new Clock(0);
        /// <summary>
        /// Name of the action under a time limit, or null for none; the limit lapses if the current
        /// action's name stops matching.
        /// </summary>
        private string limitActName;
        /// <summary>
        /// Action that auto fight back starts; tryFightBack uses it only if the action set contains
        /// it.
        /// </summary>
        const string AUTO_FIGHT_BACK_ACT = "格擋/攻擊";

        const string DIZZY_EFFECT = "Effect/Hit/Dizzy";
        /// <summary>
        /// Index 0 is used by showBloodDefault and index 1 by showBloodHero.
        /// </summary>
        static string[] vBloodEffect = new string[] { "Effect/Hit/Blood_Monster", "Effect/Hit/Blood_Hero" };
        /// <summary>
        /// Indexed by the AE_Overlap.EFFECT value; out-of-range values fall back to index 0.
        /// </summary>
        static string[] vHitEffect = new string[] { "Effect/Hit/Hit_Sword", "Effect/Hit/Hit_Axe", "Effect/Hit/Hit_Dagger", "Effect/Hit/Hit_Bow", "Effect/Hit/Hit_Punch", "Effect/Hit/Hit_Kick" };

        public StageActObj()
        {
            // All four clocks start ended, so no auto fight-back window, execution cooldown or
            // action limit is active at construction.
            hurtLineTime.setEnd();
            autoFightBackClock.setEnd();
            executionCooldown.setEnd();
            limitActClock.setEnd();
        }

        protected void queryUnitAttr()
        {
            queryUnitAttr(false);
        }

        public virtual void reloadActSystem()
        {
            actSys.reload();
        }

        // 立即把目前動作的動畫套上
        public void updateActAni()
        {
            var act = actSys.curAct;
            if (act != null)
            {
                onSetAni(act.aniName, act.extSpeedRate, act.getOriTimeLength(false), act.bLoop, false, act.bNoBlendAni);
            }
            // Runs even when there is no current action.
            updateAniPos();
        }

        //=== 每幀
        public override void preWork(StageInfo info)
        {
            bDeadNow = false;
            aeFightBack = null;
            float timePass = info.timeInfo.timePass;

            // These timers advance before the bTimeStop check, so they keep counting while this
            // object is time-stopped.
            hurtLineTime.work(timePass);
            autoFightBackClock.work(timePass);
            executionCooldown.work(timePass);
            if (unitAttr != null)
            {
                unitAttr.doHurtGateTime(timePass);
            }

            base.preWork(info);
            if (bTimeStop)
            {
                return;
            }

            // Runs before the hit-pause check, so a limited action's clock keeps counting during a
            // hit pause.
            workLimitAct(timePass);

            // Example: a 0.12 pause at 0.05 per frame leaves 0.07, 0.02 and then -0.03, so the
            // action system sits out three frames and runs on the fourth.
            if (hitPauseTime > 0)
            {
                hitPauseTime -= timePass;
                return;
            }
            if (bHoldAct)
            {
                return;
            }
            if (bSkipActSystemOnce)
            {
                bSkipActSystemOnce = false;
                return;
            }
            // Input goes to the action system only when bUseInput is set; otherwise it gets null.
            actSys.work(bUseInput ? info.keyMan as KeyMan : null, this, timePass);
        }

        public override void afterWork(StageInfo info)
        {
            // A time-stopped object skips its death check; preHP keeps its old value, so HP lost
            // meanwhile still triggers the death on the first frame after.
            if (bTimeStop)
            {
                return;
            }
            // Checked before base.afterWork so bDeadNow and the death AI are already set for the
            // rest of this frame's after work.
            checkDeadNow();
            base.afterWork(info);
            updateDizzyEffect();

            if (isDead() && !bDeadFinishDone && isDeadFinish())
            {
                bDeadFinishDone = true;
                onDeadFinish();
            }
        }

        //=== 死亡
        void checkDeadNow()
        {
            if (unitAttr == null)
            {
                return;
            }
            if (preHP > 0 && unitAttr.HP.cur <= 0)
            {
                bDeadNow = true;
                onDeadNow();
                dropDeathReward();
            }
            preHP = unitAttr.HP.cur;
        }

        // HP 歸零的那一幀
        public virtual bool onDeadNow()
        {
            // Clears active overlaps so the dying object's attack boxes stop, drops any action
            // limit so workLimitAct cannot swap the death action for an end action, then starts
            // the death AI.
            clearActiveOverlap();
            limitActName = null;
            startDeathAI();
            return true;
        }

        void startDeathAI()
        {
            // Starts only when the graph has a work named 死亡 and is not already in AIDeath, so
            // repeated calls from later hits do not restart it.
            if (aiGraph != null && aiGraph.getAIWork("死亡") != null && !(aiGraph.getCurAIWork() is AIDeath))
            {
                startAI("死亡");
            }
        }

        // 死亡動作結束: 怪物離開關卡 (主角的由死亡視窗帶回存檔點)
        public virtual void onDeadFinish()
        {
            // Monsters are flagged for deletion; a hero is kept.
            bNeedDelete = !unitAttr.bHero;
        }

        public override bool isDeadFinish()
        {
            // With a death AI running, its bDeathEnd decides; otherwise the death is over once
            // there is no current action or bActOverRun is set.
            if (!isDead())
            {
                return false;
            }
            if (aiGraph != null && aiGraph.getCurAIWork() is AIDeath)
            {
                return ((AIDeath)aiGraph.getCurAIWork()).bDeathEnd;
            }
            return actSys.curAct == null || actSys.bActOverRun;
        }

        //=== 受傷 (AI)
        float hurtDir(StageObj activeObj)
        {
            // Returns the push direction away from the attacker: +1 when the attacker is at or
            // left of this object, -1 otherwise, so an attacker at x 2 and self at x 5 gives +1.
            // With no attacker it pushes against the facing, -1 when facing right.
            if (activeObj == null)
            {
                return bFaceRight ? -1 : 1;
            }
            return activeObj.pos.x <= pos.x ? 1 : -1;
        }

        void setHitPause(float time)
        {
            // Clamps to _MAX_HIT_PAUSE_TIME and keeps the longer of the new and remaining pause
            // instead of adding them: with 0.05 left, a request of 0.3 becomes 0.12.
            if (bNoHurtPause || time <= 0)
            {
                return;
            }
            if (time > _MAX_HIT_PAUSE_TIME)
            {
                time = _MAX_HIT_PAUSE_TIME;
            }
            if (time > hitPauseTime)
            {
                hitPauseTime = time;
            }
        }

        // 反擊: 動作的反擊區間內 (AE_FightBack) 或自動反擊時間內被打中
        bool tryFightBack(bool bCanFightBack)
        {
            // The action's own window (a non-empty fightActName) wins over the auto fight-back
            // clock. On success both windows are cleared so one hit uses them up, and the callers
            // treat the attack as not landed.
            if (!bCanFightBack)
            {
                return false;
            }
            string actName = null;
            if (aeFightBack != null && aeFightBack.fightActName != "")
            {
                actName = aeFightBack.fightActName;
            }
            else if (!autoFightBackClock.bEnd && actSys.getAction(AUTO_FIGHT_BACK_ACT) != null)
            {
                actName = AUTO_FIGHT_BACK_ACT;
            }
            if (actName == null)
            {
                return false;
            }
            actSys.startAct(actName);
            aeFightBack = null;
            autoFightBackClock.setEnd();
            if (bNeedFightSlowA)
            {
                Game.theOne.beginSlowTime(fightBackSlowTime, 0.2f, 1.0f);
            }
            return true;
        }

        public virtual void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront = true)
        {
            if (unitAttr == null)
            {
                return;
            }
            if (unitAttr.bDead)
            {
                // A dead target only gets its death AI.
                startDeathAI();
                return;
            }
            // Direction is taken before faceTo; it depends only on positions unless there is no
            // attacker.
            float dir = hurtDir(activeObj);
            if (!bNoDir && bNeedHurtThenTurn && activeObj != null)
            {
                faceTo(activeObj);
            }
            // Hurt time is raised to the table minimum, never lowered: with a minimum of 0.3, a
            // 0.1 hurt time becomes 0.3.
            if (hurtTime < FormulaTable.theOne.minHurtActTime)
            {
                hurtTime = FormulaTable.theOne.minHurtActTime;
            }

            // Three fallbacks in order: the graph's 受傷 work, given the hit details when it is an
            // AIHurt; the 受傷 action; and last a bare push of force.x toward dir.
            AIWork aiw = aiGraph != null ? aiGraph.getAIWork("受傷") : null;
            if (aiw != null)
            {
                if (aiw is AIHurt)
                {
                    ((AIHurt)aiw).setHurtInfo(force.x, force.y, activeObj, hurtTime, hurtType, bHurtFront);
                }
                aiGraph.start("受傷", aiData);
            }
            else if (actSys.getAction("受傷") != null)
            {
                startActHurt(force.x, force.y, bHurtFront, hurtType, "受傷", hurtTime);
            }
            else
            {
                addForce(force.x * dir, force.y);
            }
        }

        // 依韌性: 韌性剛被打破時才做受傷動作
        public void _doHurtAct_HurtGateAI(StageObj activeObj, float pauseTime, int hurtGateDmg, Point force, bool bHurtFront, AE_Overlap.HURT hurtType)
        {
            if (unitAttr == null || unitAttr.bDead)
            {
                return;
            }
            // The hit pause applies on each hit, but the hurt reaction only when the hurt gate has
            // just broken, and then with the minimum hurt time rather than the attack's own.
            setHitPause(pauseTime);
            if (unitAttr.bBreakHurtGateNow || unitAttr.bDoHurtBreakActHurtGate)
            {
                _beHitAI(activeObj, hurtType, force, FormulaTable.theOne.minHurtActTime, hurtGateDmg, bHurtFront);
            }
        }

        int calcDifficultDamage(int dmg, bool bToHero)
        {
            // Only damage to a hero is scaled by difficulty, truncated toward zero: 25 damage at a
            // rate of 0.5 becomes 12.
            if (!bToHero)
            {
                return dmg;
            }
            if (Game.theOne.difficult == Game.DIFFICULT.EASY)
            {
                return (int)(dmg * FormulaTable.theOne.stageActObjMonsterDmgRate_Easy);
            }
            if (Game.theOne.difficult == Game.DIFFICULT.HARD)
            {
                return (int)(dmg * FormulaTable.theOne.stageActObjMonsterDmgRate_Hard);
            }
            return dmg;
        }

        // 無屬性的攻擊不算抗性
        int resistDmg(int dmg, ItemNight.ELEMENT element)
        {
            // An element value of zero or below means no element, so resistance is skipped.
            if ((int)element <= 0 || unitAttr == null)
            {
                return dmg;
            }
            return getResistDmg(dmg, element);
        }

        bool checkDodge()
        {
            // Only a current action marked as dodge counts; the text appears one unit above
            // topPos.
            if (actSys.curAct == null || !actSys.isDodge())
            {
                return false;
            }
            if (!bNoShowDodge)
            {
                Point p = topPos;
                p.y += 1;
                Stage.damageInfoMan.addInfo(p, !bFaceRight, "閃避");
            }
            return true;
        }

        // 被攻擊框打中 (怪物)
        public virtual bool onOverlapDamageAI(StageObj activeObj, AE_Overlap attackAeop, object passiveObj, AE_Overlap.HURT hurtType, float hitBoxdmgRate, ref bool bShowBlood)
        {
            // Also refuses damage before bBeginBattle.
            if (unitAttr == null || unitAttr.bDead || !bBeginBattle)
            {
                bShowBlood = false;
                return false;
            }
            if (checkDodge() || tryFightBack(attackAeop.bCanFightBack))
            {
                bShowBlood = false;
                return false;
            }

            // With no attacker, ATK counts as 0 and the damage ends at the floor of 1.
            float atk = activeObj != null ? activeObj.getCurTotalATK() : 0;
            // Example: ATK 40, atkRate 1.5 and hitBoxdmgRate 0.5 give 30; a critical at 150% gives
            // 30 * 150 / 100 = 45; resistance follows, and the floor of 1 is applied last.
            int dmg = (int)(atk * attackAeop.atkRate * hitBoxdmgRate);
            // 爆擊: 主角依爆擊率擲骰, 中了傷害乘上爆擊傷害%
            Hero hero = activeObj as Hero;
            if (hero != null && hero.checkCritical())
            {
                dmg = dmg * hero.getCriticalDmgRate() / 100;
            }
            dmg = resistDmg(dmg, attackAeop.element);
            if (dmg < 1)
            {
                dmg = 1;
            }

            // Hurt gate damage is the hero bonus plus the attacker's monster value, then scaled by
            // extHurtGateRate and truncated.
            int hurtGate = attackAeop.getHeroExtATKHurtGate();
            if (activeObj != null && activeObj.unitAttr != null)
            {
                hurtGate += attackAeop.getMonsterATKHurtGate(activeObj.unitAttr.baseATKHurtGate);
            }
            hurtGate = (int)(hurtGate * attackAeop.extHurtGateRate);

            dmgHP_Monster(dmg, LOST_HP.HIT, hurtGate);
            showDamageInfo(dmg);
            addElementEffect(activeObj, attackAeop.element, dmg);
            DamageSound.theOne.play(attackAeop.atkSound, DamageSound.DEF_HUMAN_BLODY);

            // A hit with no attacker counts as frontal.
            bool bHurtFront = activeObj == null || isFaceTarget(activeObj);
            // When this hit killed the target, _beHitAI only starts the death AI; otherwise the
            // hurt reaction depends on the hurt gate.
            if (unitAttr.bDead)
            {
                _beHitAI(activeObj, hurtType, attackAeop.force, attackAeop.hurtTime, hurtGate, bHurtFront);
            }
            else
            {
                _doHurtAct_HurtGateAI(activeObj, attackAeop.pauseTime, hurtGate, attackAeop.force, bHurtFront, hurtType);
            }
            bShowBlood = true;
            return true;
        }

        // 攻擊的屬性在目標身上加上它的效果 (如 HurtObj)
        void addElementEffect(StageObj activeObj, ItemNight.ELEMENT element, int dmg)
        {
            // Nothing is added once the target is dead or when there is no attacker; poison builds
            // from the attacker's current total ATK.
            if (activeObj == null || unitAttr.bDead)
            {
                return;
            }
            if (element == ItemNight.ELEMENT.FIRE)
            {
                addBurnEffect(activeObj);
            }
            else if (element == ItemNight.ELEMENT.BLEED)
            {
                addBleedEffect(activeObj);
            }
            else if (element == ItemNight.ELEMENT.THUNDER)
            {
                addThunderEffect(dmg);
            }
            else if (element == ItemNight.ELEMENT.POISON)
            {
                addAccuPoison((int)activeObj.getCurTotalATK(), 0);
            }
            else if (element == ItemNight.ELEMENT.ICE)
            {
                buffEffectman.addIceSlow(this);
            }
        }

        // 飛行物 (箭、法術) 造成的傷害: bHurtGateBreak 回傳韌性是否剛被打破
        public bool onOverlapDamageAI_Arrow(int dmg, int hurtGateDmg, bool bHurtFront, AE_Overlap attackAeop, object passiveObj, AE_Overlap.HURT hurtType, ref bool bHurtGateBreak)
        {
            // The caller supplies damage and hurt gate; only resistance and the floor of 1 are
            // applied. No hurt action starts here, and bHurtGateBreak keeps its passed value when
            // the hit is refused.
            if (unitAttr == null || unitAttr.bDead || !bBeginBattle)
            {
                return false;
            }
            if (attackAeop != null)
            {
                dmg = resistDmg(dmg, attackAeop.element);
            }
            if (dmg < 1)
            {
                dmg = 1;
            }
            dmgHP_Monster(dmg, LOST_HP.HIT, hurtGateDmg);
            showDamageInfo(dmg);
            bHurtGateBreak = unitAttr.bBreakHurtGateNow;
            return true;
        }

        //=== 受傷 (主角)
        public virtual bool _beHitHero(StageObj activeObj, float attackHitPauseTime, AE_Overlap.HURT hurtType, Point force, float extraActHurtTime, int attackHurtGate = 0, bool bHurtFront = true)
        {
            if (unitAttr == null || unitAttr.bDead)
            {
                return false;
            }
            // The pause is set before the defend check, so a hero whose defend blocks the hurt
            // still freezes.
            setHitPause(attackHitPauseTime);
            if (unitAttr.bForceNoHurtByDefendActHurtGate)
            {
                return false;
            }

            // Converts force.x to the facing-relative sign startActHurt uses, so positive force.x
            // pushes away from the attacker. Example: hero facing right, attacker on the left: fx
            // becomes -force.x, and startActHurt adds -fx, pushing right.
            float fx = force.x;
            if (activeObj != null)
            {
                bool bPushRight = hurtDir(activeObj) > 0;
                fx = bPushRight == bFaceRight ? -force.x : force.x;
            }
            // Both fall types take the knock-back action instead of a plain hurt.
            if (hurtType == AE_Overlap.HURT.HIT_FALL_BACK || hurtType == AE_Overlap.HURT.HIT_FALL_HIGH)
            {
                startActFallBack(new Point(fx, force.y), hurtType);
            }
            else
            {
                startActHurt(fx, force.y, bHurtFront, hurtType, null, extraActHurtTime);
            }
            return true;
        }

        public virtual bool onOverlapDamageHero(OverlapObj activeOO, OverlapObj passiveOO, Hero hero, ref bool bShowBlood)
        {
            // When the box owner is not a StageObj, ATK counts as 0 and damage ends at the floor
            // of 1.
            StageObj activeObj = activeOO.getObj() as StageObj;
            AE_Overlap aeop = activeOO.aeOverlap as AE_Overlap;
            if (unitAttr == null || unitAttr.bDead || aeop == null)
            {
                bShowBlood = false;
                return false;
            }
            if (checkDodge() || tryFightBack(aeop.bCanFightBack))
            {
                bShowBlood = false;
                return false;
            }

            float atk = activeObj != null ? activeObj.getCurTotalATK() : 0;
            // Example: ATK 50, atkRate 1.2, dmgRate 1 and a DEF rate of 0.25 give 45; resistance
            // then difficulty follow, and the floor of 1 comes last. There is no critical on this
            // path.
            int dmg = (int)(atk * aeop.atkRate * activeOO.dmgRate * (1f - hero.getTotalDEFRate(true)));
            dmg = calcDifficultDamage(resistDmg(dmg, aeop.element), true);
            if (dmg < 1)
            {
                dmg = 1;
            }
            // Only the attacker's monster hurt gate counts against a hero.
            int hurtGate = 0;
            if (activeObj != null && activeObj.unitAttr != null)
            {
                hurtGate = aeop.getMonsterATKHurtGate(activeObj.unitAttr.baseATKHurtGate);
            }

            bool bHurtFront = activeObj == null || isFaceTarget(activeObj);
            dmgHP_Hero(dmg, LOST_HP.HIT, hurtGate, bHurtFront);
            showDamageInfo(dmg);
            DamageSound.theOne.play(aeop.atkSound, DamageSound.DEF_HUMAN_BLODY);
            // The hurt reaction starts only if the hero survived the damage.
            if (!unitAttr.bDead)
            {
                _beHitHero(activeObj, aeop.pauseTime, aeop.hurt, aeop.force, aeop.hurtTime, hurtGate, bHurtFront);
            }
            bShowBlood = true;
            return true;
        }

        /// <summary>
        /// Shorthands that use a hurt gate of 0 and, for the hero, a frontal hit.
        /// </summary>
        public int dmgHP_Hero(int dmg)
        {
            return dmgHP_Hero(dmg, LOST_HP.HIT, 0, true);
        }

        public int dmgHP_Hero(int dmg, LOST_HP type)
        {
            return dmgHP_Hero(dmg, type, 0, true);
        }

        public int dmgHP_Monster(int dmg, LOST_HP type)
        {
            return dmgHP_Monster(dmg, type, 0);
        }

        //=== 受傷動作
        // fx > 0: 往面向的反方向推
        public void startActHurt(float fx, float fy, bool bHurtFront, AE_Overlap.HURT hurtType, string actName = null, float hurtTime = 0)
        {
            if (actName == null)
            {
                // Without a name, picks the front or back hurt action by bHurtFront and falls back
                // to plain 受傷 when that one is missing.
                actName = bHurtFront ? "受傷/正面" : "受傷/背面";
                if (actSys.getAction(actName) == null)
                {
                    actName = "受傷";
                }
            }
            Action act = actSys.startAct(actName) as Action;
            // A hurtTime of 0 leaves the action to end by itself.
            limitAct(actName, hurtTime);

            // 擊退: 物理每幀清掉 X 速度, 由受傷動作的位移事件往面向的反方向推
            AE_Shift shift = act != null ? act.getAE_Shift() : null;
            if (shift != null)
            {
                shift.speedFrontXA = -fx;
                shift.speedFrontXB = 0;
            }
            // Old force is cleared so knock-backs do not stack.
            clearForce();
            addForce(bFaceRight ? -fx : fx, fy);
        }

        public void startActHurt_Hero(float fx, float fy, bool bHurtFront, AE_Overlap.HURT hurtType)
        {
            startActHurt(fx, fy, bHurtFront, hurtType, null, 0);
        }

        // force.x > 0: 往面向的反方向飛
        public void startActFallBack(Point force, AE_Overlap.HURT hurtType)
        {
            // Falls back from the ground or air start action to 擊飛 and then to 受傷.
            string actName = bOnGroundOrObj ? "擊飛/地/起始" : "擊飛/空/起始";
            if (actSys.getAction(actName) == null)
            {
                actName = "擊飛";
            }
            if (actSys.getAction(actName) == null)
            {
                actName = "受傷";
            }
            actSys.startAct(actName);
            // Knock-back is not time-limited, so any earlier hurt limit is dropped.
            limitActName = null;

            clearForce();
            // HIT_FALL_HIGH lifts 1.5 times higher: a y force of 8 becomes 12.
            float fy = hurtType == AE_Overlap.HURT.HIT_FALL_HIGH ? force.y * 1.5f : force.y;
            addForce(bFaceRight ? -force.x : force.x, fy);
        }

        public void startActDizzyHero(float time, DIZZY type)
        {
            // Blocked for dead or dizzy-immune units; with no unit attributes the dizzy still
            // starts.
            if (unitAttr != null && (unitAttr.bDead || unitAttr.bNoDizzy))
            {
                return;
            }
            actSys.startAct("暈眩");
            limitAct("暈眩", time);
        }

        // time <= 0: 動作自己結束
        void limitAct(string actName, float time)
        {
            // Restarts the clock on each call, replacing any limit already running.
            limitActName = time > 0 ? actName : null;
            limitActClock.set(time);
            limitActClock.restart();
        }

        void workLimitAct(float timePass)
        {
            if (limitActName == null)
            {
                return;
            }
            var act = actSys.curAct;
            // Another action took over, so the limit is dropped without touching it.
            if (act == null || act.name != limitActName)
            {
                limitActName = null;
                return;
            }
            limitActClock.work(timePass);
            if (limitActClock.bEnd)
            {
                limitActName = null;
                // Time is up: the action's end action starts, or 站立 when it names none.
                actSys.startAct(act.endActName != "" ? act.endActName : "站立");
            }
        }

        //=== 處決
        public bool canBeExecution()
        {
            // True only while the AI is in AIExecution and the cooldown has ended;
            // resetExecutionCooldown restarts the one-second wait.
            if (unitAttr == null || unitAttr.bDead || !executionCooldown.bEnd)
            {
                return false;
            }
            return aiGraph != null && aiGraph.getCurAIWork() is AIExecution;
        }

        public void resetExecutionCooldown()
        {
            executionCooldown.restart();
        }

        void updateDizzyEffect()
        {
            // The dizzy effect shows while the AI is in AIExecution and the object is alive.
            bool bDizzy = aiGraph != null && aiGraph.getCurAIWork() is AIExecution && !isDead();
            if (bDizzy)
            {
                Point p = topPos;
                if (dizzyEffectInfo == null)
                {
                    // Created once with a very long lifetime and then moved to topPos each frame,
                    // so it lasts until stopped below.
                    dizzyEffectInfo = EffectMan.AddEffectInternal(DIZZY_EFFECT, 1e30f, 1e30f, p, -1, EffectInfo.FLIP.NULL);
                }
                else
                {
                    dizzyEffectInfo.setPosition(p);
                }
            }
            else if (dizzyEffectInfo != null)
            {
                // Stopping sets a tiny emit time left and drops the reference; release does the
                // same so the effect stops along with the object.
                dizzyEffectInfo.leftEmitTime = 0.001f;
                dizzyEffectInfo = null;
            }
        }

        //=== 效果
        public void showBlood(int bloodType, int level, Point p, bool bAttackFaceRight)
        {
            if (bloodType < 0 || bloodType >= vBloodEffect.Length)
            {
                // Out-of-range types fall back to the monster blood.
                bloodType = 0;
            }
            EffectInfo.FLIP flip = bAttackFaceRight ? EffectInfo.FLIP.NULL : EffectInfo.FLIP.NEGTIVE_X;
            // Level lengthens the effect: level 2 gives 2 seconds. The flip mirrors it when the
            // attacker faces left.
            float time = 1.0f + level * 0.5f;
            EffectMan.AddEffectInternal(vBloodEffect[bloodType], time, time, p, -1, flip);
        }

        public void showBloodDefault(Point p, bool bAttackFaceRight)
        {
            showBlood(0, 0, p, bAttackFaceRight);
        }

        public void showBloodHero(Point p, bool bAttackFaceRight)
        {
            showBlood(1, 0, p, bAttackFaceRight);
        }

        public void showHitEffect(AE_Overlap.EFFECT effect, ItemNight.ELEMENT element, Point p, bool bAttackFaceRight)
        {
            int i = (int)effect;
            if (i < 0 || i >= vHitEffect.Length)
            {
                i = 0;
            }
            EffectInfo.FLIP flip = bAttackFaceRight ? EffectInfo.FLIP.NULL : EffectInfo.FLIP.NEGTIVE_X;
            EffectMan.AddEffectInternal(vHitEffect[i], 0.5f, 1.0f, p, -2, flip);
        }

        //=== 攻擊框打中別人 (本物件為攻擊方)
        public virtual bool doHurtEffect(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
        {
            // Returning true tells onOverlap the default hit effect is not needed.
            return false;
        }

        public virtual void onActiveOverlap(StageObj targetObj)
        {
        }

        public override void onOverlap(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
        {
            base.onOverlap(activeOO, passiveOO, passiveObj);

            AE_Overlap aeop = activeOO.aeOverlap as AE_Overlap;
            // DODGE_DETECT boxes deal no damage, and neither do overlaps without an AE_Overlap.
            if (aeop == null || aeop.hurt == AE_Overlap.HURT.DODGE_DETECT)
            {
                return;
            }
            // Any StageObj target hears about the hit, before the self and type checks below.
            if (passiveObj is Talribex.SideScroller.StageObj)
            {
                ((Talribex.SideScroller.StageObj)passiveObj).onPassiveOverlap(aeop, this, passiveObj);
            }

            StageActObj target = passiveObj as StageActObj;
            if (target == null || target == this)
            {
                return;
            }
            bool bShowBlood = true;
            bool bHit;
            // Heroes and other StageActObj targets take different damage paths.
            if (target is Hero)
            {
                bHit = target.onOverlapDamageHero(activeOO, passiveOO, (Hero)target, ref bShowBlood);
            }
            else
            {
                bHit = target.onOverlapDamageAI(this, aeop, passiveObj, aeop.hurt, activeOO.dmgRate, ref bShowBlood);
            }
            if (!bHit)
            {
                return;
            }

            bThisActHitTarget = true;
            // The attacker pauses too, with the same pause time, merged by setHitPause.
            setHitPause(aeop.pauseTime);
            if (!doHurtEffect(activeOO, passiveOO, passiveObj))
            {
                showHitEffect(aeop.effect, aeop.element, target.centerPos, bFaceRight);
            }
            // hurtShake is one-shot: it shakes the camera on the next landed hit and is then
            // cleared.
            if (hurtShake != Talribex.SideScroller.SHAKE.NULL)
            {
                Game.theOne.curStage.camera.beginShake(hurtShake);
                hurtShake = Talribex.SideScroller.SHAKE.NULL;
            }
            if (bShowBlood)
            {
                if (target is Hero)
                {
                    target.showBloodHero(target.centerPos, bFaceRight);
                }
                else
                {
                    target.showBloodDefault(target.centerPos, bFaceRight);
                }
            }
            onActiveOverlap(target);
        }

        //=== 重設/釋放
        public override void reset()
        {
            // With bNoReborn set, a dead object stays dead through reset.
            if (bNoReborn && isDead())
            {
                return;
            }
            base.reset();
            hitPauseTime = 0;
            limitActName = null;
            bDeadNow = false;
            bDeadFinishDone = false;
            bThisActHitTarget = false;
            aeFightBack = null;
            if (unitAttr != null)
            {
                unitAttr.resetHurtGate();
                // preHP matches current HP so the first death check after a reset compares fresh
                // values.
                preHP = unitAttr.HP.cur;
            }
        }

        public override void onEnterStage(Talribex.SideScroller.Stage stage)
        {
            base.onEnterStage(stage);
            if (unitAttr != null)
            {
                preHP = unitAttr.HP.cur;
            }
            // 第一次進入關卡時讀入自己的動作 (Action/<filePathName 的最後一段>)
            if (actSys.vAction.Count == 0 && !string.IsNullOrEmpty(filePathName))
            {
                // Example: Character/Slime loads the action set named Slime and starts 站立; an
                // object that already has actions is left alone.
                string[] temp = filePathName.Split('/');
                actSys.load(temp[temp.Length - 1]);
                actSys.startAct("站立");
            }
        }

        public override void release()
        {
            if (dizzyEffectInfo != null)
            {
                dizzyEffectInfo.leftEmitTime = 0.001f;
                dizzyEffectInfo = null;
            }
            base.release();
        }

        //=== 編輯/存檔
        public void makeInitIdleGUI(bool bHasParam)
        {
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("初始狀態", 80);
            initIdleType = (INIT_IDLE)ED_GUI.Popup((int)initIdleType, vInitIdleName, 100);
            // The parameter field appears only when bHasParam is set.
            if (bHasParam)
            {
                initIdleParam = ED_GUI.IntField(initIdleParam, 50);
            }
            ED_GUI.EndHorizontal();
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            // Writes base data, a version byte of 0, the idle type as one byte and the param; read
            // takes them in the same order, so both must change together.
            byte ver = 0;
            io.write(ver);
            io.write((byte)initIdleType);
            io.write(initIdleParam);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte ver = io.readByte();
            initIdleType = (INIT_IDLE)io.readByte();
            io.read(out initIdleParam);
        }
    }
}
