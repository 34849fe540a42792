/*
 * Casting spell 412 spends MP, places an effect 6 units ahead of the hero's feet and reads the
 * effect's BoxCollider2D as the hit area at that moment. Every monster in that area that passes
 * the nested filter and has an AI graph gets addLowAtkDefHurtGate. Both the duration and the
 * strength of that debuff are reduced by the target's curse resistance. The cooldown comes from
 * the level table rather than a fixed value.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Item;
using Talribex.Effect;
using UnityEngine;
using System.Collections.Generic;

namespace Night
{
	public class ItemSpell412 : ItemSpell
	{
		BoxCollider2D							effectBox2D;
		public Talribex.Effect.EffectInfo	castPreloadEffectInfoA;
		OBJ_FILTER								objFilter = new OBJ_FILTER ();

		public ItemSpell412():base(ItemSpell.ID_412)
		{
			castPreloadEffectInfoA = new Talribex.Effect.EffectInfo ();
			castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_412_A";
			castPreloadEffectInfoA.maxEmitTime = 5;
			castPreloadEffectInfoA.maxLeftTime = 2;
			castPreloadEffectInfoA.preCreateFreeGameObject ();
		}

		public override int getCostMP ()
		{
			return FormulaTable.theOne.spell412_CostMP;
		}

		public override void updateMaxCooldown ()
		{
			cooldown.setMax (getLevelCooldown (FormulaTable.theOne.vSpell412_LevelPower, FormulaTable.theOne.vSpell412_CoolDown) / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}

		/// <summary>
		/// This stage filter admits only objects the hero can hit and narrows getObjListInRect.
		/// </summary>
		public class OBJ_FILTER : Stage.OBJ_FILTER
		{
			public override bool func (StageObj so)
			{
				return ItemSpell.CheckCanHitTarget (ItemSpell.hero, so);
			}
		}
			

		public override bool restart (Talribex.Item.ItemSlot slot)
		{
			if (!base.restart (slot))
				return false;

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());

			Point pos = ItemSpell.hero.pos;

			if (ItemSpell.hero.bFaceRight) {
				pos.x += 6;
			} else {
				pos.x -= 6;
			}
			castPreloadEffectInfoA.setPosition (pos);
			Talribex.Effect.EffectInfo	effectInfo = Talribex.Effect.EffectMan.AddEffectInternal (castPreloadEffectInfoA);
			effectBox2D = effectInfo.goEffect.GetComponent<BoxCollider2D> ();

			// The area is sampled once at cast time, so targets that enter the effect later are
			// not touched by this method.
			Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect (effectBox2D);
			List<StageObj>	vSobj = Game.theOne.curStage.getObjListInRect (Hero.vMonsterID, rect, objFilter);

			for (int i = 0; i < vSobj.Count; i++) {
				// Objects that are not StageActObj are skipped.
				StageActObj sao = vSobj [i] as StageActObj;
				if (sao != null) {
					if (sao.aiGraph != null) {
						float time = getLevelTableFloat (FormulaTable.theOne.vSpell412_LevelPower, FormulaTable.theOne.vSpell412_Time);
						time = calcElementResistFloat (sao, time, ItemNight.ELEMENT.CURSE);
						// The scaled base value is divided by 100, so a result of 25 becomes 0.25
						// before resistance is applied.
						float value = calcDmgPower (FormulaTable.theOne.spell412_BaseValue) / 100.0f;
						value = calcElementResistFloat (sao, value, ItemNight.ELEMENT.CURSE);
						sao.addLowAtkDefHurtGate (time, value);
					}
				}
			}
			return true;
		}

		public override void preWork ()
		{
		}

		public override void afterWork ()
		{
		}

		public override void onChangeStage ()
		{
		}
	}
}
