/*
 * Implements an item spell that, once cast, shows an eye effect above the hero for about three
 * seconds while item boxes respond to the camera view. restart spends MP, plays the cast effect
 * and starts the eye, keeping the running instance in curEffectInfo. Each preWork keeps that eye
 * on the hero and passes true to every item box's checkSpellRect. When the eye ends, it passes
 * false once and clears the instance. The static flag mirrors whether an eye is live.
 */
using System.Collections.Generic;
using Talribex.Time;
using Talribex.Item;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.UnitAttrib;
using Talribex.AI;
using Talribex.Physic;
using Talribex.Overlap;
using UnityEngine;

namespace Night
{
	public class ItemSpell405 : ItemSpell
	{
		/// <summary>
		/// Rewritten on every preWork, so it is true only while curEffectInfo is held.
		/// </summary>
		public static bool bViewEyeOn;

		private EffectInfo viewEyePreloadEffectInfoHero;

		private EffectInfo curEffectInfo;

		private EffectInfo preloadCastEffectInfo;

		public ItemSpell405() : base(405)
		{
			this.viewEyePreloadEffectInfoHero = new EffectInfo();
			this.viewEyePreloadEffectInfoHero.effectPathName = "Effect/Spells/TreasureEye";
			this.viewEyePreloadEffectInfoHero.preCreateFreeGameObject();
			this.preloadCastEffectInfo = new EffectInfo();
			this.preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/405A_vfx_use";
			this.preloadCastEffectInfo.maxEmitTime = 3f;
			this.preloadCastEffectInfo.maxLeftTime = 3f;
			this.preloadCastEffectInfo.preCreateFreeGameObject();
			// The cooldown starts finished, so the spell is usable right away.
			this.cooldown.setEnd();
		}

		public override int getCostMP()
		{
			return ItemSpell.getLevelTableInt(FormulaTable.theOne.vSpell405_LevelPower, FormulaTable.theOne.vSpell405_CostMP);
		}

		public override void updateMaxCooldown()
		{
			// If the cooldown had ended, it is ended again after the new maximum is set, so a
			// ready spell stays ready.
			bool bEnd = this.cooldown.bEnd;
			this.cooldown.setMax(FormulaTable.theOne.spell405_CoolDown);
			if (bEnd)
			{
				this.cooldown.setEnd();
			}
		}

		private Point getEyePos(Hero hero)
		{
			Point pos = hero.pos;
			// Hero at y = 10 puts the eye at y = 16.
			pos.y += 6f;
			return pos;
		}

		public override bool restart(ItemSlot slot)
		{
			if (!base.restart(slot))
			{
				return false;
			}
			// MP is charged only after base.restart has accepted the cast.
			ItemSpell.hero.unitAttr.MP.add(-this.getCostMP());
			this.showCastEffect(ItemSpell.hero, this.preloadCastEffectInfo);
			this.viewEyePreloadEffectInfoHero.setPosition(this.getEyePos(ItemSpell.hero));
			this.viewEyePreloadEffectInfoHero.maxEmitTime = 3f;
			this.viewEyePreloadEffectInfoHero.maxLeftTime = 3f;
			this.viewEyePreloadEffectInfoHero.localZ = -2f;
			this.viewEyePreloadEffectInfoHero.flip = EffectInfo.FLIP.NULL;
			// The live instance is kept, not the preloaded template, so preWork can poll its bEnd.
			this.curEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(this.viewEyePreloadEffectInfoHero);
			return true;
		}

		public override void preWork()
		{
			if (this.curEffectInfo != null)
			{
				Talribex.Geometry.Rect cameraRect = Game.theOne.curStage.getCameraRect();
				List<StageObj> objList = Game.theOne.curStage.getObjList(SID.ITEM_BOX);
				if (!this.curEffectInfo.bEnd)
				{
					this.curEffectInfo.setPosition(this.getEyePos(ItemSpell.hero));
					for (int i = 0; i < objList.Count; i++)
					{
						((ItemBox)objList[i]).checkSpellRect(cameraRect, true);
					}
				}
				else
				{
					// This false pass runs once, because clearing curEffectInfo skips later
					// frames.
					for (int j = 0; j < objList.Count; j++)
					{
						((ItemBox)objList[j]).checkSpellRect(cameraRect, false);
					}
					this.curEffectInfo = null;
				}
			}
			ItemSpell405.bViewEyeOn = (this.curEffectInfo != null);
		}

		public override void afterWork()
		{
		}

		public override void onChangeStage()
		{
		}
	}
}
