/*
 * Casts a short-range stun strike on the side the hero faces. restart charges MP and captures a
 * box 4.5 units wide beside the hero's rect. It also restarts a 0.05 s clock and plays a cast
 * effect mirrored to the facing. afterWork advances that clock and, on the frame it finishes,
 * picks one hittable object in the box. It skips targets immune to dizziness, scales damage by
 * their resistance to the spell's element and applies hurt and knockback. The box is fixed at cast
 * time, so the hero moving during the delay does not move the hit area.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using UnityEngine;

namespace Night
{
    public class ItemSpell400 : ItemSpell
    {
        private const float STUN_TIME = 3f;

        private Talribex.Effect.EffectInfo castPreloadEffectInfoA;

        private Talribex.Geometry.Rect frontRect;
        /// <summary>
        /// Short delay between the cast and the single hit check in afterWork.
        /// </summary>
        private Talribex.Time.Clock stunClock = new Talribex.Time.Clock(0.05f);

        public ItemSpell400() : base(400)
        {
            castPreloadEffectInfoA = new Talribex.Effect.EffectInfo();
            castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_400_A";
            castPreloadEffectInfoA.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            // MP cost is read from the per-level tables, so it rises or falls with the item's
            // level.
            return getLevelMP(FormulaTable.theOne.vSpell400_LevelPower, FormulaTable.theOne.vSpell400_CostMP);
        }

        private Point getEyePos(Hero hero)
        {
            Point p = hero.pos;
            p.y += 6;
            return p;
        }

        override public bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false)
            {
                return false;
            }

            hero.unitAttr.MP.add(-getCostMP());

            // The box starts as the hero's rect and is turned into a strip just outside the facing
            // edge. For example, a rect spanning x 10..12 becomes 12..16.5 when facing right and
            // 5.5..10 when facing left.
            frontRect = hero.rect;

            if (hero.bFaceRight)
            {
                frontRect.left = frontRect.right;
                frontRect.right += 4.5f;
            }
            else
            {
                frontRect.right = frontRect.left;
                frontRect.left -= 4.5f;
            }

            stunClock.restart();

            castPreloadEffectInfoA.setPosition(hero.getSpellHandPos());

            // The effect is rotated 180 degrees about Y when facing left so it points toward
            // frontRect.
            if (hero.bFaceRight)
            {
                castPreloadEffectInfoA.flip = Talribex.Effect.EffectInfo.FLIP.NULL;
            }
            else
            {
                castPreloadEffectInfoA.flip = Talribex.Effect.EffectInfo.FLIP.ROTATE_Y_180;
            }

            Talribex.Effect.EffectMan.AddEffectInternal(castPreloadEffectInfoA);

            return true;
        }

        override public void preWork()
        {
        }

        public bool objFilter(StageObj so)
        {
            return CheckCanHitTarget(hero, so);
        }

        /// <summary>
        /// rate scales both outputs. For example, with a power-adjusted damage of 100 and a rate of
        /// 0.5, dmg becomes 50; the int cast truncates fractions.
        /// </summary>
        private void getDmgTime(out int dmg, out float stunTime, float rate)
        {
            stunTime = FormulaTable.theOne.spell400_StunTime;
            stunTime *= rate;
            dmg = calcDmgPower((int)FormulaTable.theOne.spell400_BaseDmg);
            dmg = (int)(dmg * rate);
        }


        public override void updateMaxCooldown()
        {
            // Called every frame by ItemSpellMan.preWork, so changes to the hero's regen rate
            // apply at once. For example, a 10 s level cooldown with a rate of 1.25 gives 8 s.
            cooldown.setMax(getLevelCooldown(FormulaTable.theOne.vSpell400_LevelPower, FormulaTable.theOne.vSpell400_CoolDown) / hero._getTotalSpellCooldownRegenRate());
        }

        override public void afterWork()
        {
            stunClock.work(Time.deltaTime);

            // bEndNow only holds on the frame the clock finishes, so the hit is applied once per
            // cast.
            if (stunClock.bEndNow == false)
            {
                return;
            }

            StageActObj targetSO = (StageActObj)Game.theOne.curStage.getObjInRect(Hero.vMonsterID, frontRect, objFilter);

            if (targetSO == null)
            {
                return;
            }

            if (targetSO.unitAttr.bNoDizzy)
            {
                return;
            }

            float dmgResistRate = targetSO.getResistDmgRate(FormulaTable.theOne.spellElement400);

            float stunTime;
            int dmg;
            getDmgTime(out dmg, out stunTime, dmgResistRate);

            // True when hero and target face different directions; it is passed to both hurt calls
            // to orient the reaction.
            bool faceLeft = hero.bFaceRight != targetSO.bFaceRight;
            bool checkTerDodge = false;
            int PositivenessValue = 999;
            targetSO.onOverlapDamageAI_Arrow(dmg, PositivenessValue, faceLeft, new AE_Overlap(), targetSO, AE_Overlap.HURT.NORMAL_BACK, ref checkTerDodge);
            targetSO._doHurtAct_HurtGateAI(hero, 0, PositivenessValue, new Point(7, 0), faceLeft, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK);

            // If this hit killed the target, its AI is switched to the "死亡" state.
            if (targetSO.unitAttr.bDead)
            {
                targetSO.startAI("死亡");
            }
        }

        override public void onChangeStage()
        {
        }
    }
}
