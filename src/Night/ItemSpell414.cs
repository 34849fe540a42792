/*
 * Casting spell 414 spends MP, places an effect on a 3-unit strip in front of the hero at foot
 * height and stores the effect's collider as effectRect. Half a second later, afterWork strikes
 * the first monster in that rect. If the monster's HP rate is at or below the level's kill rate,
 * it loses all its HP. Otherwise it takes damage reduced by its bleed resistance. Either way it is
 * knocked back and shown a damage number.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Item;
using Talribex.Time;
using Talribex.Effect;

using UnityEngine;

namespace Night
{
	public class ItemSpell414 : ItemSpell
	{
		Talribex.Effect.EffectInfo		castPreloadEffectInfoA;
		Talribex.Geometry.Rect							effectRect;
		Clock							hurtTime = new Clock(0.5f);

		public ItemSpell414():base(ItemSpell.ID_414)
		{
			castPreloadEffectInfoA = new Talribex.Effect.EffectInfo();
			castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_414_A";
			castPreloadEffectInfoA.preCreateFreeGameObject();

			// The clock starts ended so afterWork stays idle until a cast restarts it.
			hurtTime.setEnd ();
		}

		public override int getCostMP()
		{
			return FormulaTable.theOne.spell414_CostMP;
		}

		public override void updateMaxCooldown()
		{
			cooldown.setMax(FormulaTable.theOne.spell414_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}


		private Point getEyePos(Hero hero)
		{
			Point pos = hero.pos;
			pos.y += 6.0f;
			return pos;
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());

			Talribex.Geometry.Rect rect = ItemSpell.hero.rect;
			if (ItemSpell.hero.bFaceRight) {
				rect.left = rect.right;
				rect.right += 3;
			} else {
				rect.right = rect.left;
				rect.left -= 3;
			}

			Point pos = rect.center;
			pos.y = ItemSpell.hero.pos.y;

			castPreloadEffectInfoA.setPosition (pos);


			 BoxCollider2D box2d = Talribex.Effect.EffectMan.AddEffectInternal (castPreloadEffectInfoA).goEffect.GetComponent<BoxCollider2D> ();

			effectRect = new Talribex.Geometry.Rect (box2d);
			hurtTime.restart ();


			return true;
		}
			

		public override void preWork()
		{
			

		}

		public override void afterWork ()
		{
			hurtTime.work (Time.deltaTime);
			if (hurtTime.bEndNow) {
				StageActObj monster = (StageActObj)Game.theOne.curStage.getObjInRect (Hero.vMonsterID, effectRect);
				if (CheckCanHitTarget (monster)) {
					float time = getLevelTableFloat (FormulaTable.theOne.vSpell414_LevelPower, FormulaTable.theOne.vSpell414_KillRate);
					int dmg = 0;
					int dmgType = dmg;
					// With a kill rate of 0.2, a monster at 15% HP is finished outright, while one
					// at 30% takes normal damage.
					if (monster.unitAttr.HP.rate <= time) {
						monster.unitAttr.HP.addRate (-1);
						// In the kill branch, dmg is only the number displayed, and dmgType stays
						// 0 for the hit reaction.
						dmg = 9999;
					} else {
						dmg = calcDmgPower (FormulaTable.theOne.spell414_BaseDmg);
						dmg = calcElementResistInt (monster, dmg, ItemNight.ELEMENT.BLEED);
						dmgType = dmg;
						if (monster as Hero != null) {
							monster.dmgHP_Hero (dmg, StageObj.LOST_HP.HIT, dmgType, true);
						} else {
							monster.dmgHP_Monster (dmg, StageObj.LOST_HP.HIT, dmgType);
						}
					}

					// isBackHit is true when the monster and the hero face opposite ways.
					bool isBackHit = !(monster.bFaceRight == ItemSpell.hero.bFaceRight);

					monster._beHitAI (null, AE_Overlap.HURT.NORMAL_BACK, new Point(
						5, 0), 0, dmgType, isBackHit);
					monster.showDamageInfo (dmg);
				}
			}
		}

		public override void onChangeStage()
		{
		}

	}
}
