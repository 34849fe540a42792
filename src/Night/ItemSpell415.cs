/*
 * Spell 415 is a shield. A cast spends MP, sets shieldValue from the scaled base shield and shows
 * an effect at the hero's center that lasts the level's time. preWork keeps the effect on the
 * hero. Once shieldValue reaches zero or the effect ends, preWork zeroes the shield and fades the
 * effect. The public static theOne points at the latest instance, and reset clears both the shield
 * and the effect.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Item;
using Talribex.Effect;

namespace Night
{
	public class ItemSpell415 : ItemSpell
	{
		public static ItemSpell415 	theOne;
		Talribex.Effect.EffectInfo		ItemSpell415PreloadEffectInfoHero;

		Talribex.Effect.EffectInfo		curEffectInfo;
		public int 					shieldValue;

		public ItemSpell415():base(ItemSpell.ID_415)
		{
			theOne = this;

			ItemSpell415PreloadEffectInfoHero = new Talribex.Effect.EffectInfo();
			ItemSpell415PreloadEffectInfoHero.effectPathName = "Effect/Hero/Spells/ITEM_415_A";
			ItemSpell415PreloadEffectInfoHero.preCreateFreeGameObject();
		}

		public override void reset()
		{
			base.reset ();
			shieldValue = 0;
			if (curEffectInfo != null) {
				curEffectInfo.beginFade (0.01f);
			}
			curEffectInfo = null;
		}

		public override int getCostMP()
		{
			return FormulaTable.theOne.spell415_CostMP;
		}

		public override void updateMaxCooldown()
		{ 
			cooldown.setMax(getLevelCooldown(FormulaTable.theOne.vSpell415_LevelPower, FormulaTable.theOne.vSpell415_CoolDown) / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}


		private Point getEyePos(Hero hero)
		{
			return hero.centerPos;
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());
			float time = getLevelTableFloat (FormulaTable.theOne.vSpell415_LevelPower, FormulaTable.theOne.vSpell415_Time);

			shieldValue = calcDmgPower (FormulaTable.theOne.spell415_BaseShield);

			ItemSpell415PreloadEffectInfoHero.setPosition (getEyePos (ItemSpell.hero));
			// The shared preload info is rewritten on every cast, so each new effect lasts the
			// current level's time and stays unflipped.
			ItemSpell415PreloadEffectInfoHero.maxEmitTime = time;
			ItemSpell415PreloadEffectInfoHero.maxLeftTime = 0.01f;
			ItemSpell415PreloadEffectInfoHero.localZ = -2;
			ItemSpell415PreloadEffectInfoHero.flip = Talribex.Effect.EffectInfo.FLIP.NULL;

			curEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal (ItemSpell415PreloadEffectInfoHero);

			return true;
		}
			

		public override void preWork()
		{
			if (curEffectInfo != null) {
				// An ending effect also zeroes the shield, so the shield lasts no longer than its
				// visual effect.
				if (shieldValue <= 0 || curEffectInfo.bEnd) {
					shieldValue = 0;
					curEffectInfo.beginFade (0.01f);
					curEffectInfo = null;
				} else {
					curEffectInfo.setPosition (getEyePos (ItemSpell.hero));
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

}
