/*
 * Casting spell 409 spends MP, creates or reuses a FakeHero, copies the hero's model into it and
 * records the hero's position as shadowPos. The copy lasts for a time looked up from the level
 * table. preWork ticks shadowClock each frame and marks the copy for deletion when the time runs
 * out. onChangeStage only drops the reference.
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
	public class ItemSpell409 : ItemSpell
	{
		public static Talribex.Effect.EffectInfo		endPreloadEffectInfo;
		FakeHero									fakeHero = null;
		public Point								shadowPos;

		Clock										shadowClock = new Clock(1);
		Talribex.Effect.EffectInfo						preloadCastEffectInfo;


		public ItemSpell409():base(ItemSpell.ID_409)
		{
			// The clock starts ended so it stays idle until a cast sets and restarts it.
			shadowClock.setEnd ();


			endPreloadEffectInfo = new Talribex.Effect.EffectInfo();
			endPreloadEffectInfo.effectPathName = "Character/Hero/role_vfx/409A_vfx_kill";
			endPreloadEffectInfo.maxEmitTime = 3;
			endPreloadEffectInfo.maxLeftTime = 3;
			endPreloadEffectInfo.preCreateFreeGameObject();


			preloadCastEffectInfo = new Talribex.Effect.EffectInfo();
			preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/409A_vfx_use";
			preloadCastEffectInfo.maxEmitTime = 3;
			preloadCastEffectInfo.maxLeftTime = 3;
			preloadCastEffectInfo.preCreateFreeGameObject();

		}


		public override int getCostMP()
		{
			return FormulaTable.theOne.spell409_CostMP;
		}

		public override void updateMaxCooldown()
		{
			cooldown.setMax(FormulaTable.theOne.spell409_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());


			// A FakeHero left from an earlier cast that has not yet expired is reused and only
			// given a fresh model copy and timer.
			if (fakeHero == null) {
				fakeHero = Game.theOne.curStage.createObj(SID.FAKE_HERO) as FakeHero;
			}
			fakeHero.copyModel (ItemSpell.hero);

			shadowPos = ItemSpell.hero.pos;



			float time = getLevelTableFloat (FormulaTable.theOne.vSpell409_LevelPower, FormulaTable.theOne.vSpell409_Time);


			shadowClock.set (time);
			shadowClock.restart ();

			return true;
		}

		public override void preWork ()
		{
			shadowClock.work (Time.deltaTime);
			if (shadowClock.bEnd && fakeHero != null) {

				// Clearing the field makes the next cast create a new FakeHero instead of reusing
				// one already marked for deletion.
				fakeHero.bNeedDelete = true;
				fakeHero = null;

			}
		}

		public override void afterWork ()
		{
		}

		public override void onChangeStage ()
		{
			fakeHero = null;
		}

	}

}
