/*
 * Sends a gust of wind forward from the hero that damages each monster it passes at most once per
 * cast. restart pays the MP cost, sets the gust's duration and signed speed from level tables,
 * places the starting rectangle in front of the hero and clears the hit list. preWork then moves
 * the rectangle each frame while the clock runs and hits any new target inside it. reset, which
 * onChangeStage also calls, stops the gust and forgets the targets already hit.
 */
using System.Collections.Generic;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
    // 風: 一陣風從主角往前吹, 經過的怪物各受一次傷害
    public class ItemSpell425 : ItemSpell
    {
        const float WIND_BASE_SPEED = 10f;
        const float WIND_WIDTH = 3f;

        EffectInfo preloadCastEffectInfo;
        /// <summary>
        /// The clock is ended in the constructor, so preWork does nothing until the first cast
        /// restarts it.
        /// </summary>
        Clock windClock = new Clock(1f);
        Rect windRect;
        float windSpeed;
        /// <summary>
        /// vHitObj holds the objects already hit during the current gust. A target that stays
        /// inside the moving rectangle across many frames is therefore damaged only once.
        /// </summary>
        List<StageActObj> vHitObj = new List<StageActObj>();

        public ItemSpell425()
            : base(425)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/425A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            preloadCastEffectInfo.preCreateFreeGameObject();
            windClock.setEnd();
        }

        public override int getCostMP()
        {
            return FormulaTable.theOne.spell425_CostMP;
        }

        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell425_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        public override void reset()
        {
            windClock.setEnd();
            vHitObj.Clear();
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (!base.restart(slot))
                return false;
            showCastEffect(hero, preloadCastEffectInfo);
            hero.unitAttr.MP.add(-getCostMP());
            // The gust's duration is the level table value and replaces the clock's initial 1
            // second.
            windClock.setMax(getLevelTableFloat(FormulaTable.theOne.vSpell425_LevelPower, FormulaTable.theOne.vSpell425_WindTime));
            windClock.restart();
            float speedRate = getLevelTableFloat(FormulaTable.theOne.vSpell425_LevelPower, FormulaTable.theOne.vSpell425_SpeedRate);
            // The speed is signed by the facing direction. For example, a rate of 1.5 facing left
            // gives 10 * 1.5 * -1 = -15 units per second.
            windSpeed = WIND_BASE_SPEED * speedRate * (hero.bFaceRight ? 1f : -1f);
            windRect = ItemSpell421.FrontRect(hero, WIND_WIDTH);
            // The list is cleared on every cast, so a target hit by the previous gust can be hit
            // again.
            vHitObj.Clear();
            return true;
        }

        public override void preWork()
        {
            if (windClock.bEnd)
                return;
            float timePass = UnityEngine.Time.deltaTime;
            // The clock advances before the move, so the frame in which it ends still moves the
            // rectangle and hits targets. Only later frames return early.
            windClock.work(timePass);
            // The rectangle slides sideways by speed times frame time. At -15 units per second and
            // 0.02 seconds, both edges move 0.3 units left.
            windRect.left += windSpeed * timePass;
            windRect.right += windSpeed * timePass;
            // Damage is recomputed every frame, so it follows the hero's current power rather than
            // the power at cast time.
            int dmg = calcDmgPower(FormulaTable.theOne.spell425_BaseDmg);
            foreach (StageActObj so in ItemSpell421.GetTargets(hero, windRect))
            {
                if (vHitObj.Contains(so))
                    continue;
                vHitObj.Add(so);
                ItemSpell421.HitTarget(so, dmg, ItemNight.ELEMENT.NULL);
            }
        }

        public override void onChangeStage()
        {
            reset();
        }
    }
}
