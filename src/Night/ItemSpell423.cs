/*
 * Raises three ice pillars in a row in front of the hero. When base.restart accepts the cast, it
 * pays a fixed MP cost, reads the pillar lifetime from the level table and computes one damage
 * value. It then creates an ICE_PILLAR object at each spacing step in the facing direction and
 * initialises it with the monster IDs as targets. The constructor pre-creates the effects through
 * the shared preload helper.
 */
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;

namespace Night
{
    // 冰柱: 主角前方升起冰柱, 冰柱存在的時間依法力等級
    public class ItemSpell423 : ItemSpell
    {
        /// <summary>
        /// PILLAR_COUNT sets both the number of pillars spawned and the number of lettered pillar
        /// effects preloaded. PILLAR_GAP is the distance between neighbouring pillars.
        /// </summary>
        const int PILLAR_COUNT = 3;
        const float PILLAR_GAP = 2.5f;

        /// <summary>
        /// These fields are static, so every instance shares them, and each new ItemSpell423
        /// replaces them with fresh preloads.
        /// </summary>
        public static EffectInfo[] vPreloadPillarEffectInfo;
        public static EffectInfo preloadEffectInfo;
        public static EffectInfo preloadPillarInfo;
        EffectInfo preloadCastEffectInfo;

        public ItemSpell423()
            : base(423)
        {
            vPreloadPillarEffectInfo = new EffectInfo[PILLAR_COUNT];
            for (int i = 0; i < vPreloadPillarEffectInfo.Length; i++)
                vPreloadPillarEffectInfo[i] = preload("Effect/Hero/Spells/ITEM_423_PILLAR_" + (char)('A' + i), 5);
            preloadEffectInfo = preload("Effect/Hero/Spells/ITEM_423_SPARKLE", 5);
            preloadPillarInfo = preload("Effect/Hero/Spells/ITEM_423_PILLAR", 5);
            preloadCastEffectInfo = preload("Character/Hero/role_vfx/Item_vfx/423A_vfx_use", 3);
        }

        /// <summary>
        /// Creates an effect description whose emit time and lifetime are both `time`. It
        /// pre-creates the game object so the first use does not have to build it.
        /// </summary>
        static EffectInfo preload(string pathName, float time)
        {
            EffectInfo info = new EffectInfo();
            info.effectPathName = pathName;
            info.maxEmitTime = time;
            info.maxLeftTime = time;
            info.preCreateFreeGameObject();
            return info;
        }

        public override int getCostMP()
        {
            return FormulaTable.theOne.spell423_CostMP;
        }

        public override void updateMaxCooldown()
        {
            // Unlike the MP cost, the cooldown comes from a level table. It is then scaled by the
            // hero's cooldown regen rate.
            cooldown.setMax(getLevelCooldown(FormulaTable.theOne.vSpell423_LevelPower, FormulaTable.theOne.vSpell423_CoolDown) / hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
                return false;
            showCastEffect(hero, preloadCastEffectInfo);
            hero.unitAttr.MP.add(-getCostMP());
            // rockTime is the level-based lifetime that each pillar receives through init.
            float rockTime = getLevelTableFloat(FormulaTable.theOne.vSpell423_LevelPower, FormulaTable.theOne.vSpell423_RockTime);
            int dmg = calcDmgPower(FormulaTable.theOne.spell423_BaseDmg);
            // dir is +1 when facing right and -1 when facing left, so the pillars always rise
            // ahead of the hero.
            float dir = hero.bFaceRight ? 1f : -1f;
            for (int i = 0; i < PILLAR_COUNT; i++)
            {
                Point pos = hero.pos;
                // The pillars stand 1, 2 and 3 gaps ahead. With PILLAR_GAP 2.5 facing left, they
                // sit at x-2.5, x-5 and x-7.5, all at the hero's height.
                pos.x += dir * PILLAR_GAP * (i + 1);
                IcePillar pillar = Game.theOne.curStage.createObj(SID.ICE_PILLAR) as IcePillar;
                pillar.init(pos, Hero.vMonsterID, dmg, rockTime);
            }
            return true;
        }
    }
}
