/*
 * Three-ball homing attacks, a steal, an HP-for-cooldown trade, a toggled HP-draining state and a
 * poison zone, each started by the restart override of an ItemSpell subclass. ItemSpell416 queues
 * three FogBall objects per cast and spawns one every 0.3 s from afterWork. Each frame it also
 * reassigns targets: it clears shared targets, then hands out monsters found in a widened camera
 * rect, and falls back to the nearest monster already claimed. A FogBall moves toward its target,
 * deals curse damage when its box overlaps, explodes and ends, or ends when its life clock runs
 * out. ItemSpell419 keeps the static bOn flag on while it drains HP, and ItemSpell420 leaves a
 * PoisonArea that poisons overlapping monsters until its clock ends.
 */
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Sound;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    /// <summary>
    /// A homing ball driven by ExtObjMan once constructed; isEnd reports bEnd, which is set either
    /// by a hit or by lifeClock expiring.
    /// </summary>
    public class FogBall:ExtObj
    {
        /// <summary>
        /// Template for the hit explosion; ItemSpell416 passes the same instance to every ball, so
        /// it is repositioned just before each spawn.
        /// </summary>
        EffectInfo explodePreloadEffectInfo;
        /// <summary>
        /// Live effect instance returned by AddEffectInternal; its collider gives the hit box, and
        /// it is faded when the ball ends.
        /// </summary>
        EffectInfo ballEffectInfo;
        /// <summary>
        /// The ball effect's game object must carry a BoxCollider2D, because work builds the
        /// overlap Rect from it each frame.
        /// </summary>
        BoxCollider2D box2D;
        Point curPos;
        int dmg = 10;
        /// <summary>
        /// Cleared when it dies, when another ball's removeShareTarget sees it shared, or by
        /// rematchTarget.
        /// </summary>
        StageActObj targetObj;
        bool bEnd;
        Clock lifeClock;

        /// <summary>
        /// The template is positioned before it is spawned, so the instance appears at initPos.
        /// </summary>
        public FogBall(Point initPos, int _dmg, float lifeTime, EffectInfo ballPreloadEffectInfo,
            EffectInfo _explodePreloadEffectInfo)
        {
            ExtObjMan.theOne.add(this);
            explodePreloadEffectInfo = _explodePreloadEffectInfo;
            curPos = initPos;
            dmg = _dmg;
            lifeClock = new Clock(lifeTime);
            ballPreloadEffectInfo.setPosition(initPos);
            ballEffectInfo = EffectMan.AddEffectInternal(ballPreloadEffectInfo);
            box2D = ballEffectInfo.goEffect.GetComponent<BoxCollider2D>();
            curPos = initPos;
        }

        public override bool isEnd()
        {
            return bEnd;
        }

        /// <summary>
        /// True while the target was borrowed from the already-claimed list as a fallback; the next
        /// rematchTarget drops it so that an unclaimed monster is preferred.
        /// </summary>
        bool bUseNearTarget;
        /// <summary>
        /// Clears the target of every other ball that holds the same target as this one. Worked
        /// case: balls A, B and C all chase M, and the callers go in list order. A clears B and C,
        /// so B and C then only match each other on null, and A alone keeps M.
        /// </summary>
        public void removeShareTarget(System.Collections.Generic.List<FogBall> vFogBall)
        {
            for (int i = 0; i < vFogBall.Count; ++i)
            {
                if (vFogBall[i] == this)
                {
                    continue;
                }
                if (vFogBall[i].targetObj == targetObj)
                {
                    vFogBall[i].targetObj = null;
                }
            }
        }

        /// <summary>
        /// Called once per ball per frame with lists shared across the calls, so balls earlier in
        /// vFogBall get first pick. A live target is kept and moved from vSO to vUsedSO so that
        /// later balls skip it. Otherwise the front candidate is taken, and failing that the
        /// nearest claimed one.
        /// </summary>
        public void rematchTarget(System.Collections.Generic.List<StageObj> vSO,System.Collections.Generic.List<StageObj> vUsedSO)
        {
            if (bUseNearTarget)//中途可能远一点的novice变成targetObj，要放弃已经使用过的目标
            {
                bUseNearTarget = false;
                targetObj = null;
            }
            if (targetObj != null)
            {
                // A dead target is dropped and falls through to a fresh pick in the same call.
                if (targetObj.unitAttr.bDead)
                {
                    targetObj = null;
                }
                else
                {
                    vUsedSO.Add(targetObj);
                    vSO.Remove(targetObj);
                    return;
                }
            }
            if (targetObj == null)
            {
                if (vSO.Count > 0)
                {
                    // Taking from the front and moving the object to vUsedSO means the next ball
                    // in the loop sees the following candidate.
                    targetObj = vSO[0] as StageActObj;
                    vUsedSO.Add(targetObj);
                    vSO.RemoveAt(0);
                }
                else //没有新的novice可击中，再用旧的
                {
                    StageObj oldnovice = null;
                    // Running best distance, replaced via getDistance whenever isShorter accepts a
                    // candidate; the large start lets the first claimed object be accepted.
                    float dist = 1e8f;
                    for (int i = 0; i < vUsedSO.Count; ++i)
                    {
                        if (curPos.isShorter(vUsedSO[i].centerPos, dist))
                        {
                            oldnovice = vUsedSO[i];
                            dist = curPos.getDistance(vUsedSO[i].centerPos);
                        }
                    }
                    if (oldnovice!=null)
                    {
                        targetObj = oldnovice as StageActObj;
                        // Several balls can end up on the same fallback monster this frame; the
                        // flag frees them to repick next frame.
                        bUseNearTarget = true;
                    }
                }
            }
        }

        public override void work(float timePass)
        {
            // A target killed by something else is dropped before moving, so the ball stops
            // chasing it.
            if (targetObj != null && targetObj.unitAttr.bDead)
            {
                targetObj = null;
            }
            // With no target the destination is the current position, so the ball holds still
            // until rematchTarget assigns one.
            Point targetPos = curPos;
            if (targetObj != null)
            {
                targetPos = targetObj.centerPos;
            }
            Point curPointPos = curPos;
            // Step length is timePass * 6, e.g. 0.1 for a 1/60 s frame.
            curPos.moveTo(targetPos, timePass * 6f);
            ballEffectInfo.setPosition(curPos);
            // Compares positions before and after the move; feeds the facing flag passed to the
            // knock-back reaction below.
            bool bMoveRight = curPos.x > curPointPos.x;
            if (targetObj != null)//检测和attackObj是否重合，重合就启动攻击
            {
                // Rebuilt every frame because the effect, and so its collider, moved this frame.
                Rect fogRect = new Rect(box2D);
                if (fogRect.isOverlap(targetObj.rect))
                {
                    AE_Overlap aeOverlap = new AE_Overlap();
                    // Base damage reduced by the target's CURSE resistance before anything is
                    // applied.
                    int finalDmg = ItemSpell.calcElementResistInt(targetObj,dmg, ItemNight.ELEMENT.CURSE);
                    bool faceDir = targetObj.bFaceRight != bMoveRight;
                    targetObj.dmgHP_Monster(finalDmg, StageObj.LOST_HP.HIT, finalDmg);
                    targetObj._beHitAI(null, AE_Overlap.HURT.NORMAL_BACK, new Point(), 0.5f, finalDmg, true);
                    targetObj.showDamageInfo(finalDmg);
                    // Death is checked after the damage lands; a dead target starts the AI state
                    // named by that string instead of receiving the push of (5, 0).
                    if (targetObj.unitAttr.bDead)
                    {
                        targetObj.startAI("死亡");
                    }
                    else
                    {
                        targetObj._beHitAI(null, AE_Overlap.HURT.NORMAL_BACK, new Point(5, 0), 0, finalDmg, faceDir);
                    }
                    // The explosion spawns where the ball was, and bEnd is set in the same frame,
                    // so a ball hits at most once.
                    explodePreloadEffectInfo.setPosition(curPos);
                    EffectMan.AddEffectInternal(explodePreloadEffectInfo);
                    bEnd = true;
                    ballEffectInfo.beginFade(0.2f);
                }
            }
            // The life clock still ticks on a hit frame; both paths set bEnd and fade the same
            // way.
            lifeClock.work(timePass);
            if (lifeClock.bEnd)
            {
                bEnd = true;
                ballEffectInfo.beginFade(0.2f);
            }
        }

        public override void release()
        {
            // Uses the default fade length, unlike the 0.2 s fades in work.
            ballEffectInfo.beginFade();
        }


    }

    /// <summary>
    /// Casting queues balls rather than creating them at once; afterWork spawns them and re-targets
    /// them every frame.
    /// </summary>
    public class ItemSpell416 : ItemSpell
    {
        /// <summary>
        /// Accepts only objects the hero can hit that are StageActObj and overlap the rect given to
        /// set, which must be called before the query.
        /// </summary>
        public class OBJ_FILTER:Talribex.SideScroller.Stage.OBJ_FILTER
        {
            Rect targetRect;
            public void set(Rect r)
            {
                targetRect = r;
            }
            public override bool func(StageObj so)
            {
                if (!CheckCanHitTarget(hero, so))
                {
                    return false;
                }
                StageActObj soAct = so as StageActObj;
                if (soAct==null)
                {
                    return false;
                }
                return so.rect.isOverlap(targetRect);
            }
        }
        EffectInfo spell416BallPreloadEffectInfo;
        EffectInfo spell416ExplodePreloadEffectInfo;
        /// <summary>
        /// Points to the most recently constructed instance.
        /// </summary>
        public static ItemSpell416 theOne;
        public ItemSpell416()
            : base(416)
        {
            theOne = this;
            // Both templates are pre-created here so that casting only positions and spawns them.
            spell416BallPreloadEffectInfo = new EffectInfo();
            spell416BallPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_416_A";
            // A long emit time keeps the ball effect alive until FogBall fades it.
            spell416BallPreloadEffectInfo.maxEmitTime = 999;
            spell416BallPreloadEffectInfo.maxLeftTime = 0.3f;
            spell416BallPreloadEffectInfo.preCreateFreeGameObject();
            spell416ExplodePreloadEffectInfo = new EffectInfo();
            spell416ExplodePreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_416_B";
            spell416ExplodePreloadEffectInfo.maxEmitTime = 3f;
            spell416ExplodePreloadEffectInfo.maxLeftTime = 1.5f;
            spell416ExplodePreloadEffectInfo.preCreateFreeGameObject();
        }
        
        public override int getCostMP()
        {
            return FormulaTable.theOne.spell416_CostMP;
        }

        public override void updateMaxCooldown()
        {
            // The table cooldown is divided by the hero's regen rate, e.g. 10 s at a rate of 2
            // gives 5 s.
            this.cooldown.setMax(FormulaTable.theOne.spell416_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
        }

        Point getEyePos(Hero hero)
        {
            return hero.centerPos;
        }

        int leftBallCount;
        Point bornPos;
        Clock ballClock = new Clock(0.3f);
        OBJ_FILTER objFilter = new OBJ_FILTER();

        /// <summary>
        /// The spawn point is fixed at cast time, 2 units ahead of the hero and 1 up, so later
        /// balls in the queue do not follow the hero.
        /// </summary>
        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
            {
                return false;
            }
            ItemSpell.hero.unitAttr.MP.add(-getCostMP());
            bornPos = ItemSpell.hero.centerPos;
            if (ItemSpell.hero.bFaceRight)
            {
                bornPos.x += 2;
            }
            else
            {
                bornPos.x -= 2;
            }
            bornPos.y++;
            // Adds to the queue rather than replacing it, so recasting before the queue empties
            // stacks more balls.
            leftBallCount += 3;
            // Forcing the clock to its end spawns the first ball on the next afterWork instead of
            // 0.3 s later.
            ballClock.setEnd();
            return true;
        }

        void createFogBall()
        {
            // Ball lifetime comes from the level table; damage is scaled from the base value by
            // calcDmgPower.
            float eachLifeTime = getLevelTableFloat(FormulaTable.theOne.vSpell416_LevelPower,FormulaTable.theOne.vSpell416_Time);
            int dmgPower = calcDmgPower(FormulaTable.theOne.spell416_BaseDmg);
            for (int i = 0; i < 1; ++i)
            {
                FogBall fogBall = new FogBall(bornPos, dmgPower, eachLifeTime, spell416BallPreloadEffectInfo, spell416ExplodePreloadEffectInfo);
                vFogBall.Add(fogBall);
            }
        }
        /// <summary>
        /// Live balls only; afterWork removes ended ones before re-targeting.
        /// </summary>
        System.Collections.Generic.List<FogBall> vFogBall = new System.Collections.Generic.List<FogBall>();
        Rect targetRect;
        EffectInfo curEffectInfo;
        public int shieldValue;
        /// <summary>
        /// The effect is faded and dropped once shieldValue reaches 0 or the effect ends by itself;
        /// until then it follows the hero.
        /// </summary>
        public override void preWork()
        {
            if (curEffectInfo != null)
            {
                if (shieldValue <= 0 || curEffectInfo.bEnd)
                {
                    curEffectInfo.beginFade(0.5f);
                    curEffectInfo = null;
                }
                else
                {
                    curEffectInfo.setPosition(getEyePos(ItemSpell.hero));
                }
            }
        }

        public override void afterWork()
        {
            if (leftBallCount > 0)
            {
                // Ticks on Unity's frame delta, so one ball at most spawns per frame, at 0.3 s
                // spacing.
                ballClock.work(UnityEngine.Time.deltaTime);
                if (ballClock.bEnd)
                {
                    leftBallCount--;
                    createFogBall();
                    ballClock.restart();
                }
            }
            for (int i = 0; i < vFogBall.Count; ++i)
			{
                if (vFogBall[i].isEnd())
                {
                    // Stepping i back after RemoveAt keeps the element that shifted into slot i
                    // from being skipped.
                    vFogBall.RemoveAt(i);
                    --i;
                }
			}
            // Camera rect grown by 15 on each horizontal side and moved by 5 at top and bottom, so
            // balls can chase monsters just off screen.
            targetRect = Game.theOne.curStage.camera.rect;
            targetRect.left -= 15;
            targetRect.right += 15;
            targetRect.top += 5;
            targetRect.bottom -= 5;
            if (vFogBall.Count > 0)
            {
                objFilter.set(targetRect);
                // Both lists are rebuilt every frame, so targets are fully reassigned each frame
                // rather than remembered here.
                System.Collections.Generic.List<StageObj> vSO = Game.theOne.curStage.getObjListInRect(Hero.vMonsterID, targetRect, objFilter);
                System.Collections.Generic.List<StageObj> vUsedSO = new System.Collections.Generic.List<StageObj>();
                // The shared-target pass must run before rematching, so each monster found this
                // frame starts with at most one holder.
                for (int i = 0; i < vFogBall.Count; ++i)
                {
                    vFogBall[i].removeShareTarget(vFogBall);
                }
                for (int i = 0; i < vFogBall.Count; ++i)
                {
                    vFogBall[i].rematchTarget(vSO, vUsedSO);
                }
            }
        }

        public override void onChangeStage()
        {
        }
    }

    /// <summary>
    /// One-shot steal from the first living monster in a thin strip in front of the hero.
    /// </summary>
    public class ItemSpell417 : ItemSpell
    {
        EffectInfo castPreloadEffectInfoA;
        Rect frontRect;
        EffectInfo preloadCastEffectInfo;
        SoundClipR soundClip;
        public ItemSpell417()
            : base(417)
        {
            castPreloadEffectInfoA = new EffectInfo();
            castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_417_A";
            castPreloadEffectInfoA.preCreateFreeGameObject();
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/417A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            preloadCastEffectInfo.preCreateFreeGameObject();
            soundClip = SoundClipR.Query();
            soundClip.load("Sound/Fantasy Medieval Master/UI/UI_GetGold");
        }
        
        public override int getCostMP()
        {
            return FormulaTable.theOne.spell417_CostMP;
        }

        public override void updateMaxCooldown()
        {
            this.cooldown.setMax(FormulaTable.theOne.spell417_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
        }

        Point getEyePos(Hero hero)
        {
            Point pos = hero.pos;
            pos.y += 6;
            return pos;
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
            {
                return false;
            }
            showCastEffect(ItemSpell.hero, preloadCastEffectInfo);
            ItemSpell.hero.unitAttr.MP.add(-getCostMP());
            // A strip 3 units wide starting at the hero's front edge, as tall as the hero rect.
            frontRect = ItemSpell.hero.rect;
            if (ItemSpell.hero.bFaceRight)
            {
                frontRect.left = frontRect.right;
                frontRect.right += 3;
            }
            else
            {
                frontRect.right = frontRect.left;
                frontRect.left -= 3;
            }
            castPreloadEffectInfoA.setPosition(ItemSpell.hero.getSpellHandPos());
            EffectMan.AddEffectInternal(castPreloadEffectInfoA);
            StageObj noviceSO = Game.theOne.curStage.getObjInRectNotDead(Hero.vMonsterID, frontRect) as StageObj;
            if (noviceSO!=null)
            {
                // The table holds a percentage, e.g. 25 becomes 0.25.
                float stealRate = getLevelTableFloat(FormulaTable.theOne.vSpell417_LevelPower, FormulaTable.theOne.vSpell417_StealRate) / 100;
                if (noviceSO.bCanStealMoney)
                {
                    // Money can be stolen once per monster; the flag clears even when the amount
                    // rounds to 0, e.g. 3 money × 0.25 = 0.75 truncates to 0.
                    noviceSO.bCanStealMoney = false;
                    int stealMoney = (int)(noviceSO.unitAttr.money*stealRate);
                    if (stealMoney>0)
                    {
                        soundClip.play();
                        ItemSpell.hero.addMoney(stealMoney);
                        GameUI.theOne.pickItemListWnd.addPickMoneyInfo(stealMoney);
                    }
                }
                if (noviceSO.bCanStealItem)
                {
                    // Range(0, 100) yields 0 to 99, so a rate of 0.25 succeeds on 0 to 24, which
                    // is 25 of 100 values.
                    int randInt = UnityEngine.Random.Range(0, 100);
                    if (randInt < 100 * stealRate)
                    {
                        // The flag clears only on a successful roll, so failed rolls can be
                        // retried on later casts; it clears even when the drop list is empty.
                        noviceSO.bCanStealItem = false;
                        System.Collections.Generic.List<int> vItemID = ItemDropTable.theOne.getMonsterDropItemList(noviceSO.getSID());
                        if (vItemID.Count > 0)
                        {
                            randInt = UnityEngine.Random.Range(0, vItemID.Count);
                            int itemID = vItemID[randInt];
                            // This slot is built only for the pickup notice; the hero receives the
                            // item by ID.
                            Talribex.Item.ItemSlot itemSlot2 = new Talribex.Item.ItemSlot();
                            itemSlot2.createID(itemID);
                            ItemSpell.hero.addItem(itemID);
                            GameUI.theOne.pickItemListWnd.addPickItemInfo(itemSlot2);
                        }
                    }
                }
            }
            return true;
        }

        public override void preWork()
        {
        }

        public override void afterWork()
        {
            
        }

        public override void onChangeStage()
        {
            
        }
    }

    /// <summary>
    /// Pays HP instead of MP to shorten the cooldowns of the other quick-slot items.
    /// </summary>
    public class ItemSpell418 : ItemSpell
    {
        public EffectInfo preloadCastEffectInfo;
        public ItemSpell418()
            : base(418)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/418A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            preloadCastEffectInfo.preCreateFreeGameObject();
        }

        public override bool isReady(int _itemID)
        {
            bool bReady = base.isReady(_itemID);
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // Not ready while HP is at or below the cost, e.g. with cost 20, HP 20 blocks and HP
            // 21 leaves 1 after casting.
            if (bReady && hero.unitAttr.HP.cur <= FormulaTable.theOne.spell418_CostHP)
            {
                bReady = false;
            }
            return bReady;
        }

        public override int getCostMP()
        {
            return 0;
        }

        public override void updateMaxCooldown()
        {
            this.cooldown.setMax(FormulaTable.theOne.spell418_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
            {
                return false;
            }
            preloadCastEffectInfo.setPosition(ItemSpell.hero.centerPos);
            EffectMan.AddEffectInternal(preloadCastEffectInfo);
            ItemSpell.hero.unitAttr.HP.add(-FormulaTable.theOne.spell418_CostHP);//扣血是直接减，不经过盔甲吸收啊
            // Keeps the hero at 1 HP if the subtraction still reaches 0 or less.
            if (ItemSpell.hero.unitAttr.HP.cur <= 0)
            {
                ItemSpell.hero.unitAttr.HP.cur = 1;
            }
            // The level-table value is subtracted from each slot's cooldown.
            float addTime = getLevelTableFloat(FormulaTable.theOne.vSpell418_LevelPower, FormulaTable.theOne.vSpell418_ReduceTime);
            // Scans quick slots 0 to 7, skipping empty slots, this spell's own slot and items
            // whose extension is not ItemExt.
            for (int i = 0; i < 8; ++i)
            {
                var itemSlot2 = ItemSpell.hero.itemBag.getQuickItem(i);
                if (itemSlot2!=null&&itemSlot2.baseItem!=null)
                {
                    if (itemSlot2 != this.itemSlot)
                    {
                        ItemExt itemExt = itemSlot2.itemExt as ItemExt;
                        if (itemExt!=null)
                        {
                            itemExt.reduceCooldown(addTime);
                        }
                    }
                }
            }
            return true;
        }

        public override void preWork()
        {
            
        }

        public override void afterWork()
        {
        }

        public override void onChangeStage()
        {
            
        }
    }

    /// <summary>
    /// A toggle: while bOn is set the hero slowly loses HP until the duration ends or HP falls to
    /// the threshold.
    /// </summary>
    public class ItemSpell419 : ItemSpell
    {
        EffectInfo ItemSpell419PreloadEffectInfoHero;
        /// <summary>
        /// Static, so other code can read whether the state is on; reset and preWork clear it.
        /// </summary>
        public static bool bOn;
        EffectInfo curEffectInfo;
        public static int getDmg()
        {
            return getLevelTableInt(FormulaTable.theOne.vSpell419_LevelPower, FormulaTable.theOne.vSpell419_Dmg);
        }
        const float HP_LOW_RATE = 0.3f;//低于这个血量就停止
        public ItemSpell419()
            : base(419)
        {
            ItemSpell419PreloadEffectInfoHero = new EffectInfo();
            ItemSpell419PreloadEffectInfoHero.effectPathName = "Effect/Hero/Spells/ITEM_419_A";
            ItemSpell419PreloadEffectInfoHero.preCreateFreeGameObject();
            // Starts expired, so nothing runs until the first cast restarts it.
            workClock.setEnd();
        }

        /// <summary>
        /// Turns the state off and fades the aura, e.g. when the spell is reset.
        /// </summary>
        public override void reset()
        {
            base.reset();
            bOn = false;
            if (curEffectInfo!=null)
            {
                curEffectInfo.beginFade();
                curEffectInfo = null;
            }
        }

        public override int getCostMP()
        {
            return 0;
        }

        Clock workClock = new Clock(10);
        Clock tickClock = new Clock(0.5f);
        public override void updateMaxCooldown()
        {
            this.cooldown.setMax(FormulaTable.theOne.spell419_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))//冷却时间里不能使用
            {
                return false;
            }
            // Refuses to start, and forces the state off, when the HP rate is at or below 0.3.
            if (ItemSpell.hero.unitAttr.HP.rate <= HP_LOW_RATE)
            {
                bOn = false;
                return false;
            }
            // Any existing aura is faded first, so toggling off leaves no effect behind and
            // toggling on never doubles it.
            if (curEffectInfo != null)
            {
                curEffectInfo.beginFade(0.1f);
                curEffectInfo = null;
            }
            if (bOn)
            {
                bOn = false;
            }
            else
            {
                // The duration is reloaded from the table on each activation before the clock
                // restarts.
                workClock.setMax(FormulaTable.theOne.spell419_Time);
                workClock.restart();
                tickClock.restart();
                bOn = true;
                ItemSpell419PreloadEffectInfoHero.setPosition(ItemSpell.hero.centerPos);
                ItemSpell419PreloadEffectInfoHero.maxEmitTime = 999;
                ItemSpell419PreloadEffectInfoHero.maxLeftTime = 3;
                ItemSpell419PreloadEffectInfoHero.localZ = -2;
                ItemSpell419PreloadEffectInfoHero.flip = EffectInfo.FLIP.NULL;
                curEffectInfo = EffectMan.AddEffectInternal(ItemSpell419PreloadEffectInfoHero);
            }
            return true;
        }

        /// <summary>
        /// The aura follows the hero every frame. While on, each 0.5 s tick takes 1 HP only while
        /// the rate is above 0.3, and the state ends when the duration runs out or the rate reaches
        /// 0.3. When off, any leftover aura is faded.
        /// </summary>
        public override void preWork()
        {
            if (curEffectInfo!=null)
            {
                curEffectInfo.setPosition(ItemSpell.hero.centerPos);
            }
            if (bOn)
            {
                tickClock.work(UnityEngine.Time.deltaTime);
                if (tickClock.bEnd)
                {
                    tickClock.restart();
                    if (ItemSpell.hero.unitAttr.HP.rate > HP_LOW_RATE)
                    {
                        ItemSpell.hero.unitAttr.HP.add(-1);
                    }
                }
                workClock.work(UnityEngine.Time.deltaTime);
                if (workClock.bEnd)
                {
                    bOn = false;
                }
                // Checked after the tick, so a drain that lowers the rate to the threshold turns
                // the state off in the same frame.
                if (ItemSpell.hero.unitAttr.HP.rate <= HP_LOW_RATE)
                {
                    bOn = false;
                }
            }
            else
            {
                if (curEffectInfo!=null)
                {
                    curEffectInfo.beginFade();
                    curEffectInfo = null;
                }
            }
        }

        public override void afterWork()
        {
            
        }

        public override void onChangeStage()
        {
            
        }
    }

    /// <summary>
    /// A fixed zone that poisons overlapping targets each frame until its clock ends.
    /// </summary>
    public class PoisonArea : ExtObj
    {
        Clock timeClock = new Clock(10);
        Clock hurtClock = new Clock(0.3f);
        int initDmg = 3;
        EffectInfo effectInfo;
        Rect slowRect;
        int[] vHurtObjID;
        bool bUseDamageCom;
        /// <summary>
        /// Registers with ExtObjMan, spawns the effect, then reads its collider once; the zone
        /// rectangle is fixed from then on.
        /// </summary>
        public PoisonArea(int[] vObjID,Point initPos, int _initDmg, float maxTime, EffectInfo preloadEffectInfo,bool _bUseDamageCom)
        {
            bUseDamageCom = _bUseDamageCom;
            initDmg = _initDmg;
            vHurtObjID = vObjID;
            timeClock.setMax(maxTime);
            ExtObjMan.theOne.add(this);
            effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);
            BoxCollider2D slowBox2D = effectInfo.goEffect.GetComponent<BoxCollider2D>();
            slowRect = new Rect(slowBox2D);
        }

        public override bool isEnd()
        {
            return timeClock.bEnd;
        }

        /// <summary>
        /// Used as a visitor by doObjList: besides filtering, it applies addSpellPoison to each
        /// hittable object that overlaps the zone and returns true for it.
        /// </summary>
        public bool fnObjFilter(StageObj so)
        {
            if (!ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(),so))
            {
                return false;
            }
            StageActObj actObj = so as StageActObj;
            if (slowRect.isOverlap(so.rect))
            {
                actObj.addSpellPoison(initDmg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Poison is applied on every frame the zone is active; with bUseDamageCom set, this class
        /// applies none itself.
        /// </summary>
        public override void work(float timePass)
        {
            timeClock.work(timePass);
            if (timeClock.bEnd)
            {
                // On expiry the effect fades, and isEnd, which reads the same clock, now reports
                // true.
                release();
                return;
            }
            if (!bUseDamageCom)
            {
                Game.theOne.curStage.doObjList(vHurtObjID, fnObjFilter);
            }
        }

        public override void release()
        {
            effectInfo.beginFade(0.3f);
        }
    }

    public class ItemSpell420 : ItemSpell
    {
        /// <summary>
        /// Static and created only by the first instance, so every instance spawns from the same
        /// template.
        /// </summary>
        public static EffectInfo castPreloadEffectInfo;
        public EffectInfo effectInfo;
        float moveXSpeed;
        Clock timeClock = new Clock(10);
        public ItemSpell420()
            : base(420)
        {
            if (castPreloadEffectInfo==null)
            {
                castPreloadEffectInfo = new EffectInfo();
                castPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_420_A";
                castPreloadEffectInfo.maxEmitTime = 99999;
                castPreloadEffectInfo.maxLeftTime = 0.1f;
                castPreloadEffectInfo.preCreateFreeGameObject();
            }
        }
        
        public override int getCostMP()
        {
            return FormulaTable.theOne.spell420_CostMP;
        }

        public override void updateMaxCooldown()
        {
            this.cooldown.setMax(FormulaTable.theOne.spell420_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
            {
                return false;
            }
            ItemSpell.hero.unitAttr.MP.add(-getCostMP());
            // The zone is placed 4 units in front of the hero's position.
            Point eyePos = ItemSpell.hero.pos;
            if (ItemSpell.hero.bFaceRight)
            {
                eyePos.x += 4;
            }
            else
            {
                eyePos.x -= 4;
            }
            moveXSpeed = ItemSpell.hero.bFaceRight ? 2 : -2;
            moveXSpeed *= ItemSpell.hero.getTotalMagicPowerRate();
            int dmg = calcDmgPower(FormulaTable.theOne.spell420_BaseDmg);
            // The level-table poison time becomes the zone's lifetime.
            float freezeTime = getLevelTableFloat(FormulaTable.theOne.vSpell420_LevelPower,FormulaTable.theOne.vSpell420_PoisonTime);
            // The zone registers itself with ExtObjMan in its constructor, so no reference is kept
            // here.
            new PoisonArea(Hero.vMonsterID, eyePos, dmg, freezeTime, castPreloadEffectInfo,false);
            return true;
        }

        public override void preWork()
        {
            
        }

        public override void afterWork()
        {
            
        }

        public override void onChangeStage()
        {
            
        }
    }

}
