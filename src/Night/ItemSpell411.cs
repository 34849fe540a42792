/*
 * Casting spell 411 spends MP and builds a 5-unit strip in front of the hero's rect. The first
 * monster with an AI graph found in that strip gets a lowered-resistance debuff, adjusted by its
 * curse resistance. The cast effect is then shown at the strip's center, and its damage components
 * are aimed from the hero whether or not a monster was found.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Item;
using Talribex.Effect;

namespace Night
{
	public class ItemSpell411 : ItemSpell
	{
		Rect									frontRect;
		public Talribex.Effect.EffectInfo	castPreloadEffectInfoA;

		public ItemSpell411():base(ItemSpell.ID_411)
		{
			castPreloadEffectInfoA = new Talribex.Effect.EffectInfo();
			castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_411_A";
			castPreloadEffectInfoA.preCreateFreeGameObject();
		}

		public override int getCostMP()
		{
			return FormulaTable.theOne.spell411_CostMP;
		}

		public override void updateMaxCooldown()
		{
			cooldown.setMax(FormulaTable.theOne.spell411_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}




		public bool FN_OBJ_FILTER(StageObj _so)
		{
			return ItemSpell.CheckCanHitTarget (ItemSpell.hero, _so);
		}


		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());

			// Facing right, the strip runs outward from the hero's right edge, so a hero spanning
			// x 2 to 4 gives a strip from 4 to 9.
			frontRect = ItemSpell.hero.rect;
			if (ItemSpell.hero.bFaceRight) {
				frontRect.left = frontRect.right;
				frontRect.right += 5;
			} else {
				frontRect.right = frontRect.left;
				frontRect.left -= 5;
			}

			//施咒
			StageActObj	monster = (StageActObj)Game.theOne.curStage.getObjInRect (Hero.vMonsterID, frontRect);



			if (monster != null) {
				// Monsters without an aiGraph get no debuff, but the effect is still shown.
				if (monster.aiGraph != null) {
					int oldResist = calcDmgPower (FormulaTable.theOne.spell411_BaseResist);
					// Both values pass through the target's curse resistance before addLowResist
					// receives them.
					oldResist = calcElementResistInt (monster, oldResist, ItemNight.ELEMENT.CURSE);

					float time = getLevelTableFloat (FormulaTable.theOne.vSpell411_LevelPower, FormulaTable.theOne.vSpell411_Time);
					float newResist = getLevelTableFloat (FormulaTable.theOne.vSpell411_LevelPower, FormulaTable.theOne.vSpell411_Time);
					newResist = calcElementResistFloat (monster, newResist, ItemNight.ELEMENT.CURSE);
					monster.addLowResist (newResist, oldResist);
				}
			}





			castPreloadEffectInfoA.setPosition (frontRect.center);
			Talribex.Effect.EffectInfo	effectInfo = Talribex.Effect.EffectMan.AddEffectInternal (castPreloadEffectInfoA);
			SetDamageComInitDir (ItemSpell.hero, effectInfo);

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
