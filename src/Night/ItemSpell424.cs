/*
 * A spell that hits the nearest monster ahead of the hero. MP cost and damage rate are looked up
 * by level in FormulaTable, and the cooldown is the base value divided by the hero's cooldown
 * regen rate. restart pays the MP after the base check passes, gathers targets in a 10-unit
 * rectangle ahead using ItemSpell421's helpers, picks the one closest horizontally and hits it
 * with no element.
 */
using Talribex.SideScroller;
using Talribex.Effect;

namespace Night
{
    // 工: 打擊前方最近的一隻怪物, 傷害倍率依法力等級
    public class ItemSpell424 : ItemSpell
    {
        EffectInfo preloadCastEffectInfo;

        public ItemSpell424()
            : base(424)
        {
            // The cast effect is set up once per spell object, and its game object is created
            // ahead of the first cast.
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/424A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            preloadCastEffectInfo.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            return getLevelTableInt(FormulaTable.theOne.vSpell424_LevelPower, FormulaTable.theOne.vSpell424_CostMP);
        }

        public override void updateMaxCooldown()
        {
            // A faster regen shortens the cooldown: a base of 6 with rate 1.5 gives 4.
            cooldown.setMax(FormulaTable.theOne.spell424_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        public int getDmg()
        {
            float rate = getLevelTableFloat(FormulaTable.theOne.vSpell424_LevelPower, FormulaTable.theOne.vSpell424_DmgRate);
            // The base damage is scaled by the level rate and truncated before calcDmgPower: base
            // 100 at rate 1.25 gives 125.
            return calcDmgPower((int)(FormulaTable.theOne.spell424_BaseDmg * rate));
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
                return false;
            showCastEffect(hero, preloadCastEffectInfo);
            // MP is paid once the base restart succeeds, even if no target turns out to be in
            // range.
            hero.unitAttr.MP.add(-getCostMP());
            StageActObj nearest = null;
            float nearestDis = float.MaxValue;
            foreach (StageActObj so in ItemSpell421.GetTargets(hero, ItemSpell421.FrontRect(hero, 10f)))
            {
                // Only horizontal distance counts; with a strict comparison, a tie keeps the
                // target found first.
                float dis = System.Math.Abs(so.pos.x - hero.pos.x);
                if (dis < nearestDis)
                {
                    nearestDis = dis;
                    nearest = so;
                }
            }
            if (nearest != null)
                ItemSpell421.HitTarget(nearest, getDmg(), ItemNight.ELEMENT.NULL);
            return true;
        }
    }
}
