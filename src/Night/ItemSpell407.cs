/*
 * Item spell costing 40 MP that, once its base restart accepts the slot, deducts the MP and spawns
 * a WindWall four units ahead of the hero. The WindWall's duration scales with the hero's magic
 * power rate, and it reuses the cast effect preloaded in the constructor.
 */
using UnityEngine;

namespace Night
{
	public class ItemSpell407 : ItemSpell
	{
		public Talribex.Effect.EffectInfo		castPreloadEffectInfo;
		public Talribex.Effect.EffectInfo		effectInfo;

		Talribex.Time.Clock					timeClock = new Talribex.Time.Clock (10);
		float								moveXSpeed;

		public ItemSpell407():base(ItemSpell.ID_407)
		{
			castPreloadEffectInfo = new Talribex.Effect.EffectInfo();
			castPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_407_A";
			castPreloadEffectInfo.maxEmitTime = 99999;
			castPreloadEffectInfo.maxLeftTime = 0.1f;
			castPreloadEffectInfo.preCreateFreeGameObject();
		}
	

		public override int getCostMP()
		{
			return 40;
		}

		public override void updateMaxCooldown()
		{
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			// MP is deducted only after the base restart succeeds, so a refused cast costs
			// nothing.
			if (!base.restart(slot))
				return false;
			ItemSpell.hero.unitAttr.MP.add(-getCostMP());

			Talribex.Geometry.Point	spos = ItemSpell.hero.pos;
			if(ItemSpell.hero.bFaceRight)
				spos.x += 4;
			else
				spos.x -= 4;


			// Signed by facing: a rate of 1.5 while facing left gives -3.
			moveXSpeed = ItemSpell.hero.bFaceRight?2:-2;
			moveXSpeed *= ItemSpell.hero.getTotalMagicPowerRate();

			// The cast truncates toward zero, so a rate of 1.6 gives 6.4, which becomes 6.
			int time = (int)(4 * ItemSpell.hero.getTotalMagicPowerRate());

			new WindWall(ItemSpell.hero, spos, time, castPreloadEffectInfo);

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
