/*
 * Base class for item spells. Each instance is tied to one item ID and a cooldown clock that
 * starts ended, so the spell is usable at once, and restart stores the slot and only succeeds
 * while the cooldown has ended. All instances share one static hero, taken from the current
 * stage's main object by the first constructor. Static helpers pick a level from the hero's magic
 * power against a three-entry threshold table, scale damage and element resistance, and decide
 * whether a target can be hit.
 */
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

namespace Night
{
	public abstract partial class ItemSpell
	{
		private const float HIT_BACK_DMG_RATE = 1.5f;

		public Clock cooldown = new Clock(1f);

		private int itemID;

		protected ItemSlot itemSlot;

		protected static Hero hero;

		public ItemSpell(int _itemID)
		{
			this.itemID = _itemID;
			if (ItemSpell.hero == null)
			{
				ItemSpell.hero = (Game.theOne.curStage.getMainObj() as Hero);
			}
			this.cooldown.setEnd();
		}

		public virtual void reset()
		{
		}

		public abstract int getCostMP();

		public abstract void updateMaxCooldown();

		public void showCastEffect(Hero hero, EffectInfo preloadCastEffectInfo)
		{
			Point centerPos = hero.centerPos;
			if (hero.bFaceRight)
			{
				centerPos.x += 3f;
			}
			else
			{
				centerPos.x -= 3f;
			}
			centerPos.y += 1f;
			preloadCastEffectInfo.setPosition(centerPos);
			Talribex.Effect.EffectMan.AddEffectInternal(preloadCastEffectInfo);
		}

		public static void SetDamageComInitDir(StageObj casterSO, EffectInfo effectInfo)
		{
			DamageCom[] components = effectInfo.goEffect.GetComponents<DamageCom>();
			ItemSpell.getLevelTableInt(FormulaTable.theOne.vSpell408_LevelPower, FormulaTable.theOne.vSpell408_Count);
			for (int i = 0; i < components.Length; i++)
			{
				components[i].setInitDir(casterSO, casterSO.bFaceRight);
			}
		}

		/// <summary>
		/// The target is rejected when it is null, disabled, charmed while the hero attacks, a Toad
		/// part in the wrong Toad mode, dead, or a boss before its battle. It is also rejected when
		/// hiding in ground (except MinerExplode, Shadow and Spider) or in AIDeath. An acting
		/// object must also not be dodging and must not have a disabled passive overlap.
		/// </summary>
		public static bool CheckCanHitTarget(Talribex.SideScroller.StageObj attackerSO, Talribex.SideScroller.StageObj _targetSO)
		{
			if (_targetSO == null)
			{
				return false;
			}
			StageObj stageObj = _targetSO as StageObj;
			if (!stageObj.bEnable)
			{
				return false;
			}
			if (stageObj.aiGraph != null && attackerSO is Hero && stageObj.aiGraph.isInCharm())
			{
				return false;
			}
			if (stageObj is Toad)
			{
				if (Toad.mode != Toad.MODE.DEF)
				{
					return false;
				}
			}
			else if ((stageObj is ToadCannon || stageObj is ToadBody) && Toad.mode != Toad.MODE.INSIDE)
			{
				return false;
			}
			if (stageObj.unitAttr != null && stageObj.unitAttr.bDead)
			{
				return false;
			}
			if (stageObj.bBoss && !stageObj.bBeginBattle)
			{
				return false;
			}
			if (stageObj.aiGraph != null)
			{
				AIWork curAIWork = stageObj.aiGraph.getCurAIWork();
				if (curAIWork is AIHideGround && !(stageObj is MinerExplode) && !(stageObj is Shadow) && !(stageObj is Spider))
				{
					return false;
				}
				if (curAIWork is AIDeath)
				{
					return false;
				}
			}
			if (!(stageObj is StageActObj))
			{
				return true;
			}
			StageActObj stageActObj = stageObj as StageActObj;
			return (stageActObj.actSys == null || !stageActObj.actSys.isDodge()) && (stageActObj.passiveOverlapObj == null || stageActObj.passiveOverlapObj.bEnable);
		}

		/// <summary>
		/// This check looks only at unit state. It also rejects AIHideAir and AIHideHigh, and lets
		/// Shadow and ShadowLightening through AIHideGround.
		/// </summary>
		public static bool CheckCanHitTarget(StageActObj so)
		{
			if (so == null)
			{
				return false;
			}
			if (so.unitAttr != null && so.unitAttr.bDead)
			{
				return false;
			}
			if (so.bBoss && !so.bBeginBattle)
			{
				return false;
			}
			if (so.aiGraph != null)
			{
				AIWork curAIWork = so.aiGraph.getCurAIWork();
				if (curAIWork is AIHideAir)
				{
					return false;
				}
				if (curAIWork is AIHideGround && !(so is Shadow) && !(so is ShadowLightening))
				{
					return false;
				}
				if (curAIWork is AIHideHigh)
				{
					return false;
				}
				if (curAIWork is AIDeath)
				{
					return false;
				}
			}
			return true;
		}

		public bool checkItem(int _itemID)
		{
			return this.itemID == _itemID;
		}

		/// <summary>
		/// The result is truncated: 7 gives 10.5, returned as 10.
		/// </summary>
		public int getHitBackDmg(int oriDmg)
		{
			return (int)((float)oriDmg * HIT_BACK_DMG_RATE);
		}

		public virtual bool isReady(int _itemID)
		{
			return this.itemID == _itemID;
		}

		public bool isCooldownEnd()
		{
			return this.cooldown.bEnd;
		}

		public float getRemainCooldown()
		{
			return this.cooldown.curR;
		}

		public virtual bool restart(ItemSlot slot)
		{
			this.itemSlot = slot;
			ItemExt itemExt = (ItemExt)this.itemSlot.itemExt;
			if (this.cooldown.bEnd)
			{
				this.cooldown.restart();
				return true;
			}
			return false;
		}

		public virtual void preWork()
		{
		}

		public virtual void afterWork()
		{
		}

		public virtual void onChangeStage()
		{
		}

		/// <summary>
		/// Scans thresholds from index 2 down and returns the first index whose threshold the power
		/// strictly exceeds, else 0; the table needs at least three entries. With thresholds {0,
		/// 10, 20}, power 15 gives 1, 25 gives 2 and 0 gives 0.
		/// </summary>
		public static int GetLevel(int[] vLevelPower)
		{
			int totalMagicPowerLimit = (int)ItemSpell.hero.getTotalMagicPowerLimit();
			int result = 0;
			for (int i = 2; i >= 0; i--)
			{
				if (totalMagicPowerLimit > vLevelPower[i])
				{
					result = i;
					break;
				}
			}
			return result;
		}

		public int getLevel(int[] vLevelPower)
		{
			return ItemSpell.GetLevel(vLevelPower);
		}

		public int getLevelMP(int[] vLevelPower, int[] vCostMP)
		{
			int level = this.getLevel(vLevelPower);
			return vCostMP[level];
		}

		public float getLevelCooldown(int[] vLevelPower, float[] vCoolDown)
		{
			// The static Hero.bSpellMinCoolDown flag overrides the table with a fixed 0.2.
			if (Hero.bSpellMinCoolDown)
			{
				return 0.2f;
			}
			int level = this.getLevel(vLevelPower);
			return vCoolDown[level];
		}

		public float getLevelTableFloat(int[] vLevelPower, float[] vTable)
		{
			int level = this.getLevel(vLevelPower);
			return vTable[level];
		}

		public static int getLevelTableInt(int[] vLevelPower, int[] vTable)
		{
			int level = ItemSpell.GetLevel(vLevelPower);
			return vTable[level];
		}

		/// <summary>
		/// The hero's magic power is used directly as the index into vMagicDmgExtRate, so the table
		/// must cover its whole range.
		/// </summary>
		public int calcDmgPower(int baseDmg)
		{
			int totalMagicPowerLimit = (int)ItemSpell.hero.getTotalMagicPowerLimit();
			return (int)((float)baseDmg * (1f + FormulaTable.theOne.vMagicDmgExtRate[totalMagicPowerLimit]));
		}

		/// <summary>
		/// Resistance 50 leaves the value unchanged, 0 doubles it and 100 brings it to 0; above 100
		/// the result turns negative.
		/// </summary>
		public static float calcElementResistFloat(StageActObj targetSO, float baseValue, ItemNight.ELEMENT element)
		{
			float totalResistValue = targetSO.getTotalResistValue(element);
			return (1f - (totalResistValue - 50f) / 50f) * baseValue;
		}

		/// <summary>
		/// A Hero target uses its resist rate, clamped so the result never drops below 0; other
		/// targets use the formula centred on 50, truncated to int.
		/// </summary>
		public static int calcElementResistInt(StageActObj targetSO, int baseValue, ItemNight.ELEMENT element)
		{
			if (targetSO is Hero)
			{
				float num = 1f - ((Hero)targetSO).getTotalResistRate(element);
				if (num < 0f)
				{
					num = 0f;
				}
				return (int)(num * (float)baseValue);
			}
			float totalResistValue = targetSO.getTotalResistValue(element);
			return (int)((1f - (totalResistValue - 50f) / 50f) * (float)baseValue);
		}
	}
}
