/*
 * Casting spell 408 spends MP, places a damage effect 5 units ahead of the hero's center and arms
 * the effect's DamageCom components. hurtClock links the cast to the per-frame step: restart
 * rewinds it, and afterWork advances it. When bEndNow reports the end, afterWork looks for a fire
 * block inside the effect's box and breaks it.
 */
using UnityEngine;

using Talribex.Geometry;

namespace Night
{
	public class ItemSpell408 : ItemSpell
	{
		public Talribex.Effect.EffectInfo		castPreloadEffectInfo;
		public Talribex.Effect.EffectInfo		effectInfo;

		Talribex.Time.Clock					hurtClock = new Talribex.Time.Clock (0.4f);
		BoxCollider2D						box2D;

		public ItemSpell408():base(ItemSpell.ID_408)
		{
			castPreloadEffectInfo = new Talribex.Effect.EffectInfo();
			castPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_408_A";
			castPreloadEffectInfo.maxEmitTime = 1.4f;
			castPreloadEffectInfo.maxLeftTime = 0.1f;
			castPreloadEffectInfo.preCreateFreeGameObject();
			// The clock starts ended so it stays idle until the first cast restarts it and sets
			// box2D.
			hurtClock.setEnd();
		}


		public override int getCostMP()
		{
			return FormulaTable.theOne.spell408_CostMP;
		}

		public override void updateMaxCooldown()
		{
			cooldown.setMax(FormulaTable.theOne.spell408_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			hurtClock.restart ();

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());

			int dmg = calcDmgPower (FormulaTable.theOne.spell408_BaseDmg);

			Talribex.Geometry.Point		pos = ItemSpell.hero.centerPos;
			if (ItemSpell.hero.bFaceRight){
				pos.x += 5;
				castPreloadEffectInfo.flip = Talribex.Effect.EffectInfo.FLIP.NULL;
			}
			else {
				pos.x -= 5;
				// When the hero faces left, the effect is mirrored on X so it points the same way
				// as the offset.
				castPreloadEffectInfo.flip = Talribex.Effect.EffectInfo.FLIP.NEGTIVE_X;
			}
			castPreloadEffectInfo.setPosition(pos);
			Talribex.Effect.EffectInfo	effectInfo = Talribex.Effect.EffectMan.AddEffectInternal (castPreloadEffectInfo);
			box2D = effectInfo.goEffect.GetComponent<BoxCollider2D> ();




			DamageCom[]	vDamageCom = effectInfo.goEffect.GetComponents<DamageCom> ();
			// Only the first count DamageCom components get the damage and stay enabled; the rest
			// are disabled. With count 2 and three components, the third stays off.
			int count = ItemSpell.getLevelTableInt (FormulaTable.theOne.vSpell408_LevelPower, FormulaTable.theOne.vSpell408_Count);


			for (int i = 0; i < vDamageCom.Length; i++) {
				if (i < count) {
					vDamageCom [i].setInitDir (ItemSpell.hero, !ItemSpell.hero.bFaceRight);
					vDamageCom [i].damage = dmg;
					vDamageCom [i].hurtGate = dmg;
					vDamageCom [i].enabled = true;
				} else {
					vDamageCom [i].enabled = false;
				}
			}


			
			return true;
		}

		public override void preWork()
		{
		}

		public override void afterWork()
		{
			hurtClock.work (Time.deltaTime);
			if (hurtClock.bEndNow) {
				// The rect comes from the collider read at cast time, and only the first fire
				// block found inside it is broken.
				Talribex.Geometry.Rect	rect = new Talribex.Geometry.Rect (box2D);
				Talribex.SideScroller.StageObj	so = Game.theOne.curStage.getObjInRect (new int[]{ SID.FIRE_BLOCK }, rect);
				if (so != null) {
					((FireBlock)so).onBreak ();
				}
			}
		}

		public override void onChangeStage()
		{
		}

	}
}
