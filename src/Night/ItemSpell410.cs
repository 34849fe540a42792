/*
 * Casting spell 410 spends MP, shows the cast effect and summons two charmed bats beside the hero,
 * choosing the bat type by the spell's level. Each bat is placed on the stage, started on a chase
 * AI and given a charm lasting spell410_Time. preWork separately manages curEffectInfo: it fades
 * the effect when shieldValue drops to zero or the effect ends, and otherwise keeps it on the
 * hero's center. The static theOne points at the most recently constructed instance.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Item;

using Talribex.Effect;

using Talribex.Time;



using UnityEngine;

namespace Night
{
	public class ItemSpell410 : ItemSpell
	{
		public static ItemSpell410 theOne;
		Talribex.Effect.EffectInfo			ItemSpell410PreloadEffectInfoHero;

		Talribex.Effect.EffectInfo			curEffectInfo;
		public int 						shieldValue;
		Talribex.Effect.EffectInfo		preloadCastEffectInfo;

		public ItemSpell410():base(ItemSpell.ID_410)
		{
			theOne = this;

			ItemSpell410PreloadEffectInfoHero = new Talribex.Effect.EffectInfo();
			ItemSpell410PreloadEffectInfoHero.effectPathName = "Effect/Hero/Spells/ITEM_410_A";
			ItemSpell410PreloadEffectInfoHero.preCreateFreeGameObject();

			preloadCastEffectInfo = new Talribex.Effect.EffectInfo();
			preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/410A_vfx_use";
			preloadCastEffectInfo.maxEmitTime = 3;
			preloadCastEffectInfo.maxLeftTime = 3;
			preloadCastEffectInfo.preCreateFreeGameObject();
		}

		public override int getCostMP()
		{
			return FormulaTable.theOne.spell410_CostMP;
		}

		public override void updateMaxCooldown()
		{
			cooldown.setMax(FormulaTable.theOne.spell410_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}


		private Point getEyePos(Hero hero)
		{
			return hero.centerPos;
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			showCastEffect (hero, preloadCastEffectInfo);

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());



			//召喚蝙蝠





			int level = getLevel (FormulaTable.theOne.vSpell410_LevelPower);



			// Level 0 summons Bat, level 1 summons DeathBat and any other level summons BatPlus.
			// The three branches otherwise run the same steps.
			if (level == 0) {

				for (int i = 0; i < 2; i++) {
					Bat bat = (Bat)Game.theOne.curStage.createObj (SID.BAT);
					bat.reset ();
					// Every summoned bat gets bNoWriteEditor, bNoDropItem, bNoDropMoney and bNoExp
					// set right after reset, so the reset call does not undo them.
					bat.bNoWriteEditor = true;
					bat.bNoDropItem = true;
					bat.bNoDropMoney = true;
					bat.bNoExp = true;

					// Bats appear 2 units ahead of the hero and stacked vertically: from a center
					// y of 5, bat 0 is at y=6 and bat 1 at y=8.
					Point pos = ItemSpell.hero.centerPos;
					if (ItemSpell.hero.bFaceRight) {
						pos.x += 2;
					} else {
						pos.x -= 2;	
					}
					pos.y += 1;
					pos.y += i * 2;

					bat.setPos (pos);
					bat.onEnterStage (Game.theOne.curStage);
					bat.startAI ("空中追擊");
					// The charm takes the hero's facing at cast time.
					bat.batCharm.init (FormulaTable.theOne.spell410_Time, ItemSpell.hero.bFaceRight);
				}
			} else if (level == 1) {
				for (int i = 0; i < 2; i++) {
					DeathBat bat = (DeathBat)Game.theOne.curStage.createObj (SID.DEATH_BAT);
					bat.reset ();
					bat.bNoWriteEditor = true;
					bat.bNoDropItem = true;
					bat.bNoDropMoney = true;
					bat.bNoExp = true;


					Point pos = ItemSpell.hero.centerPos;
					if (ItemSpell.hero.bFaceRight) {
						pos.x += 2;
					} else {
						pos.x -= 2;	
					}
					pos.y += 1;
					pos.y += i * 2;

					bat.setPos (pos);
					bat.onEnterStage (Game.theOne.curStage);
					bat.startAI ("空中追擊");
					bat.batCharm.init (FormulaTable.theOne.spell410_Time, ItemSpell.hero.bFaceRight);
				}
			} else {
				for (int i = 0; i < 2; i++) {
					BatPlus bat = (BatPlus)Game.theOne.curStage.createObj (SID.BAT_PLUS);
					bat.reset ();
					bat.bNoWriteEditor = true;
					bat.bNoDropItem = true;
					bat.bNoDropMoney = true;
					bat.bNoExp = true;

					Point pos = ItemSpell.hero.centerPos;
					if (ItemSpell.hero.bFaceRight) {
						pos.x += 2;
					} else {
						pos.x -= 2;	
					}
					pos.y += 1;
					pos.y += i * 2;

					bat.setPos (pos);
					bat.onEnterStage (Game.theOne.curStage);
					bat.startAI ("空中追擊");
					bat.batCharm.init (FormulaTable.theOne.spell410_Time, ItemSpell.hero.bFaceRight);
				}
			}



			return true;
		}

		public override void preWork()
		{
			if (curEffectInfo != null) {
				// An exhausted shield or a finished effect fades the effect over 0.5 seconds and
				// clears the field, so later frames skip this block.
				if (shieldValue <= 0 || curEffectInfo.bEnd) {
					curEffectInfo.beginFade (0.5f);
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
