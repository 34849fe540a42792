/*
 * Roots a monster in place and deals damage over time through an effect area ticked by ExtObjMan.
 * The first constructor starts in ROOT mode on a given object or position. The Hero constructor
 * starts in HIDE mode and waits for a monster to enter the hide effect's collider before switching
 * to ROOT. In ROOT mode, setDOT's clock deals periodic damage to the rooted object or to any live
 * monster in the hurt collider. Once the root clock runs out, the root effect fades and isEnd
 * reports true.
 */
using Talribex;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
	public class RootArea : ExtObj
	{
		private MODE mode;

		Talribex.Effect.EffectInfo preloadEffectInfoRoot = null;
		Talribex.Effect.EffectInfo effectInfoHide = null;
		Talribex.Effect.EffectInfo effectInfoRoot = null;

		private Talribex.Geometry.Rect rootRect;
		Talribex.Geometry.Rect hurtRect;

		/// <summary>
		/// Set only by the Hero constructor; passed to _beHitAI as the hitter.
		/// </summary>
		Hero hero;

		StageObj rootedObj;

		int dotDmg;

		/// <summary>
		/// Without this call dotClock stays null and no damage is dealt. setEnd makes the first
		/// tick land on the first ROOT-mode work call. The bNoRoot rule matches the constructor's.
		/// </summary>
		public void setDOT(float tickTime, int _dotDmg, StageObj _rootedObj)
		{
			rootedObj = _rootedObj;
			if (rootedObj.unitAttr.bNoRoot)
			{
				rootedObj = null;
			}

			dotDmg = _dotDmg;
			dotClock = new Talribex.Time.Clock(tickTime);
			dotClock.setEnd();
		}

		Clock rootClock = new Talribex.Time.Clock(10);
		Talribex.Time.Clock dotClock;

		/// <summary>
		/// _rootedObj must not be null, since its unitAttr is read before any check. maxEmitTime is
		/// set to maxTime so the root effect emits as long as the root lasts. An unrootable object
		/// leaves the effect at initPos.
		/// </summary>
		public RootArea(StageObj _rootedObj, Point initPos, float maxTime, Talribex.Effect.EffectInfo _preloadEffectInfoRoot)
		{
			rootedObj = _rootedObj;

			if (rootedObj.unitAttr.bNoRoot)
			{
				rootedObj = null;
			}

			if (rootedObj != null)
			{
				rootedObj.aiData.rootArea = this;
			}

			ExtObjMan.theOne.add(this);

			rootClock.setMax(maxTime);
			preloadEffectInfoRoot = _preloadEffectInfoRoot;
			preloadEffectInfoRoot.maxEmitTime = maxTime;

			effectInfoRoot = Talribex.Effect.EffectMan.AddEffectInternal(preloadEffectInfoRoot);
			if (rootedObj != null)
			{
				effectInfoRoot.setPosition(rootedObj.pos);
			}
			else
			{
				effectInfoRoot.setPosition(initPos);
			}

			var col2=effectInfoRoot.goEffect.GetComponent<BoxCollider2D>();
			hurtRect = new Talribex.Geometry.Rect(col2);

			mode = MODE.ROOT;
		}

		/// <summary>
		/// mode keeps its default, HIDE. rootRect is taken from the hide effect's collider and used
		/// later to detect a monster.
		/// </summary>
		public RootArea(Hero _hero, Point initPos, int maxTime, Talribex.Effect.EffectInfo _effectInfoHide, Talribex.Effect.EffectInfo _preloadEffectInfoRoot)
		{
			hero = _hero;
			preloadEffectInfoRoot = _preloadEffectInfoRoot;
			rootClock.setMax(maxTime);
			ExtObjMan.theOne.add(this);

			effectInfoHide = Talribex.Effect.EffectMan.AddEffectInternal(_effectInfoHide);
			effectInfoHide.setPosition(initPos);

			var col = effectInfoHide.goEffect.GetComponent<BoxCollider2D>();
			rootRect = new Talribex.Geometry.Rect(col);
		}

		private enum MODE
		{
			HIDE,
			ROOT,
		}

		/// <summary>
		/// A HIDE-mode area never ends on its own.
		/// </summary>
		public override bool isEnd()
		{
			return mode == MODE.ROOT && rootClock.bEnd;
		}

		public bool fnObjFilterCheckRoot(StageObj so)
		{
			if (!so.bEnable)
			{
				return false;
			}
			var stageActObj = so as StageActObj;
			if (stageActObj == null)
			{
				return false;
			}
			if (stageActObj.unitAttr.bDead)
			{
				return false;
			}
			if (stageActObj.unitAttr.bNoRoot)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same as fnObjFilterCheckRoot except that bNoRoot objects pass, so unrootable monsters
		/// inside hurtRect still take damage.
		/// </summary>
		public bool fnObjFilterNoCheckRoot(StageObj so)
		{
			if (!so.bEnable)
			{
				return false;
			}
			var stageActObj = so as StageActObj;
			if (stageActObj == null)
			{
				return false;
			}
			if (stageActObj.unitAttr.bDead)
			{
				return false;
			}
			return true;
		}

		public override void work(float timePass)
		{
			if (mode == MODE.HIDE)
			{
				// The first live, rootable monster inside rootRect switches the area to ROOT. The
				// hide effect fades, and the root effect and its hurt collider are created at the
				// monster.
				rootedObj = Game.theOne.curStage.getObjInRect(Hero.vMonsterID, rootRect, fnObjFilterCheckRoot) as StageObj;

				//偵測到怪物
				if (rootedObj != null)
				{
					//不會卡住的才進入
					if (!rootedObj.unitAttr.bNoRoot)
					{
						rootedObj.aiData.rootArea = this;
					}

					
					
					effectInfoHide.beginFade(1);

					effectInfoRoot = Talribex.Effect.EffectMan.AddEffectInternal(preloadEffectInfoRoot);
					effectInfoRoot.setPosition(rootedObj.pos);

					//怪
					var col=effectInfoRoot.goEffect.GetComponent<BoxCollider2D>();
					hurtRect = new Talribex.Geometry.Rect(col);

					mode = MODE.ROOT;
				}
			}
			else if (mode == MODE.ROOT)
			{
				if (rootedObj == null)
				{
					rootedObj = Game.theOne.curStage.getObjInRect(Hero.vMonsterID, rootRect, fnObjFilterCheckRoot) as StageObj;
				}


				if (dotClock != null)
				{
					dotClock.work(timePass);

					if (dotClock.bEnd)
					{
						// The damage target is the rooted object, or otherwise the first live
						// monster found in hurtRect.
						StageObj dotObj = rootedObj;
						if (dotObj == null)
						{
							dotObj = Game.theOne.curStage.getObjInRect(Hero.vMonsterID, hurtRect, fnObjFilterNoCheckRoot) as StageObj;
						}
						//被鎖定的怪物
						if (dotObj != null)
						{
							if (dotObj.unitAttr.bDead == false)
							{

								int final_dmg = dotDmg;
								//主角
								if (dotObj is Hero)
								{
									dotObj.dmgHP_Hero(dotDmg, StageObj.LOST_HP.HIT, final_dmg, true);
								}
								else
								{
									dotObj.dmgHP_Monster(dotDmg, StageObj.LOST_HP.HIT, final_dmg);
								}

								(dotObj as StageActObj)._beHitAI(hero, AE_Overlap.HURT.NORMAL_BACK, default, 0, final_dmg, true);                           
								Game.theOne.curStage.camera.zoomFrame = 0;
								dotObj.showDamageInfo(dotDmg);
							}
						}

						// Restarts whether or not anything was hit, keeping a fixed tick period.
						dotClock.restart();
					}
				}

				// When the root time runs out, the root effect fades and isEnd becomes true.
				rootClock.work(timePass);
				if (rootClock.bEnd)
				{
					if (effectInfoRoot != null)
					{
						effectInfoRoot.beginFade(1);
					}
				}
			}
		}

		/// <summary>
		/// Fades whichever effects were created; the HIDE constructor path may never create the
		/// root effect.
		/// </summary>
		public override void release()
		{
			if (effectInfoHide != null)
			{
				effectInfoHide.beginFade();
			}
			if (effectInfoRoot != null)
			{
				effectInfoRoot.beginFade();
			}
		}
	}
}
