/*
 * Covers the hero's equipment and inventory: items, equipped slots, stamina (SP) spending,
 * ammunition choice and stats derived from equipment. Equipment positions are laid out as weapons
 * at EQUIP_POS 0 plus an offset, armor at 3 plus an offset and rings at 8 plus an offset, and
 * curWeaponOffset selects the active weapon. updateActSys picks the active action system from
 * vActSys according to equipment, and many methods compare actSys with a vActSys entry to learn
 * the current weapon style. Action SP costs flow through useSP(Action), then calcAttackActSP, then
 * useSP(int), which moves spState among NORMAL, LOW and EXTHAUSTED; recoverUseSP later refunds the
 * stored curActUseSP. Adding items and equipping run the achievement checks.
 */
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Item;
using Talribex.Light;
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.UnitAttrib;
using System.Collections.Generic;
using UnityEngine;
using XftWeapon;

namespace Night
{
    public partial class Hero : StageActObj
	{
		/// <summary>
		/// Always returns six entries, one per ID from 500 to 505, so list position equals ID minus
		/// 500. An ID missing from the bag gets a new placeholder slot with that ID and curStack 0;
		/// the placeholder is only put in the returned list, not in the bag.
		/// </summary>
		public List<ItemSlot> getGemSlot()
		{
			List<ItemSlot> slots = new List<ItemSlot>();
			for (int ID = 500; ID <= 505; ++ID)
			{
				ItemSlot slot = this.itemBag.getItemSlotID(ID);
				if (slot != null)
				{
					slots.Add(slot);
				}
				else
				{
					ItemSlot staff = new ItemSlot();
					staff.createID(ID);
					staff.curStack = 0;
					slots.Add(staff);
				}
			}
			return slots;
		}

		/// <summary>
		/// Adds one item per call to the single-item overload and stops at the first FAIL,
		/// returning the result of the last attempt. A count of zero or less adds nothing and
		/// returns FAIL. Example: with count 3 and a failure on the second try, one item was added
		/// and FAIL is returned.
		/// </summary>
		public ItemBag.ADD_RESULT addItem(int itemID, int count)
		{
			ItemBag.ADD_RESULT res = ItemBag.ADD_RESULT.FAIL;
            for(; count > 0; count--)
            {
                res = addItem(itemID);
                if(res == ItemBag.ADD_RESULT.FAIL)
                {
                    break;
                }
            }
            return res;
		}

		public ItemBag.ADD_RESULT addItem(int itemID)
		{
            // The warehouse is passed along to the bag. The three achievement checks below run
            // whether or not the add succeeded.
            ItemBag.ADD_RESULT res = itemBag.addItem(itemID, wareHouse);
            checkAchievement_AllSpell();
            checkAchievement_AttribPoint();
            checkAchievement_AllWeaponArmor_MagicBook();
            return res;
		}

        public void addMoney(int gold)
        {
            unitAttr.money += gold;
        }

		public void setNeedLantern(bool b)
		{
            // A hero without a light mask ignores the call entirely.
            if (this.lightMask == null)
            {
                return;
            }
			if (b)
			{
				this.lightMask.load("Light/ObjLight_HeroLantern");
			}
			else
			{
				this.lightMask.load("Light/ObjLight_Hero");
			}
		}

		/// <summary>
		/// Restores the weapon trail, the weapon effects and the light mask after a save has been
		/// read into the current stage.
		/// </summary>
		public void afterStageReadSave()
		{
			if (this.weaponTrail != null)
			{
				this.weaponTrail.onChangeStage();
			}
			//Re-enable the weapon effects.
			equipMesh.restartWeaponEffect(this.equipments, this.curWeaponOffset);
            syncLightMask();
		}
		/// <summary>
		/// Besides the reset done in onChangeStage, this reattaches the light mask to the named
		/// pelvis bone, restarts the weapon effects and calls queryTouch. The trail and item spells
		/// are handled differently here than in onChangeStage.
		/// </summary>
		public override void onEnterStage(Stage stage)
		{
			base.onEnterStage(stage);
            setLightMaskInBone("Bip001 Pelvis");
			this.lastOnGroundY = -9999f;
			this.fallDamageRate = 1f;
			if (this.weaponTrail != null)
			{
				this.weaponTrail.onChangeStage();
			}
			//Re-enable the weapon effects.
			equipMesh.restartWeaponEffect(this.equipments, this.curWeaponOffset);
            queryTouch();
		}

		public override void onLeaveStage(Stage stage)
		{
			base.onLeaveStage(stage);
		}

        /// <summary>
        /// Only the action system in vActSys[0] can hit arrows, and then only if the skill tree
        /// allows it. Every other system returns false.
        /// </summary>
        public bool canHitArrow()
        {
            if (this.actSys == this.vActSys[0])
            {
                return this.skillTree.canHitArrow();
            }
			return false;
        }

		public void onChangeStage(Stage stage)
		{
			this.lastOnGroundY = -9999f;
			this.fallDamageRate = 1f;
			this.weaponTrail.onChangeStage();
			this.itemSpellMan.onChangeStage(this);
		}

        /// <summary>
        /// After the base reload, vActSys entries 1 through 6 are reloaded. The loop does not touch
        /// entry 0.
        /// </summary>
        public override void reloadActSystem()
        {
            base.reloadActSystem();
            for (int i = 1; i < 7; ++i)
            {
                this.vActSys[i].reload();
            }
        }

        public bool canUpgradeSkill()
        {
            // Integer division, so skill points unlock every two levels. At level 7 the limit is 3
            // points, and a fourth point needs level 8.
            return this.skillTree.usedPoint < (this.levelExp.curLevel / 2);
        }

		public void setDeathInfo(string stageID)
		{
			this.deathInfo.set(this, stageID, this.pos);
		}

		/// <summary>
		/// Uses one of two rules. If the named action exists and has a non-empty requireWeapon,
		/// bCheck is true and the result is true only when the current weapon's base item name
		/// matches; that slot is then returned in weaponSlot. Otherwise the active action system is
		/// mapped to a skill-tree group (entries 0 to 3). Any other system sets bCheck false and
		/// returns true.
		/// </summary>
		public bool checkSkill_Weapon(string actName, out bool bCheck, out ItemSlot weaponSlot)
		{
			weaponSlot = null;
			Action act = this.actSys.getAction(actName) as Action;
			if (act != null && act.requireWeapon != "")
			{
				bCheck = true;
				ItemSlot curWeapon = this.getCurWeapon();
				if (curWeapon != null)
				{
					if (curWeapon.baseItem.name == act.requireWeapon)
					{
						weaponSlot = curWeapon;
						return true;
					}
					return false;
				}
				return false;
			}
			else
			{
				if (this.actSys == this.vActSys[0])
				{
					return this.skillTree.checkAct(SkillTree.GROUP.SWORD, actName, out bCheck);
				}
				if (this.actSys == this.vActSys[1])
				{
					return this.skillTree.checkAct(SkillTree.GROUP.AXE, actName, out bCheck);
				}
				if (this.actSys == this.vActSys[2])
				{
					return this.skillTree.checkAct(SkillTree.GROUP.DAGGER, actName, out bCheck);
				}
				if (this.actSys == this.vActSys[3])
				{
					return this.skillTree.checkAct(SkillTree.GROUP.BOW, actName, out bCheck);
				}
				// Entries 4 and 5 pass quietly. Any other system, including entry 6, is logged
				// before taking the same bCheck-false, true result.
				if (!(this.actSys == this.vActSys[4]) && !(this.actSys == this.vActSys[5]))
				{
					Debug.Log("hero checkSkill unknow actSys");
				}
				bCheck = false;
				return true;
			}
		}

		public bool checkSkill(SkillTree.GROUP group, int skillLevel)
		{
			return this.skillTree.checkSkillLevel(group, skillLevel);
		}

		public bool checkSign(string signName, out bool bCheck)
		{
			return this.signTable.check(signName, out bCheck);
		}

		public int getMiscSkill4HurtGate()
		{
			// HP.rate is the remaining fraction, so at 40% HP the skill tree receives 0.6 as the
			// lost portion.
			float lostHP = 1f - this.unitAttr.HP.rate;
			return this.skillTree.getLostHPHurtGate(lostHP);
		}

		/// <summary>
		/// Refunds part of the SP taken by the last useSP call, scaled by the dodge-recovery rate.
		/// In NORMAL the SP is added back. In LOW the meter counts up as debt (see useSP), so the
		/// refund is subtracted and clamped at 0. Example: curActUseSP 20 and rate 0.5 gives 10. In
		/// EXTHAUSTED nothing is refunded, but curActUseSP is still cleared, so a second call does
		/// nothing.
		/// </summary>
		public void recoverUseSP()
		{
			if (this.curActUseSP <= 0)
			{
				return;
			}
			float moreRecoverRate = this.skillTree.getMiscSkill3DodgeRecoverSPRate();
			if (this.spState == SP_STATE.NORMAL)
			{
				this.curActUseSP = (int)((float)this.curActUseSP * moreRecoverRate);
				this.unitAttr.SP.add(this.curActUseSP);
			}
			else if (this.spState == SP_STATE.LOW)
			{
				this.curActUseSP = (int)((float)this.curActUseSP * moreRecoverRate);
				this.unitAttr.SP.add(-this.curActUseSP);
				if (this.unitAttr.SP.cur < 0)
				{
					this.unitAttr.SP.cur = 0;
				}
			}
			this.curActUseSP = 0;
		}

		public bool canDeathRevine()
		{
			// Revival is possible only while deathRevineCounter is still 0, that is, once until
			// the counter is reset.
			return this.skillTree.getMiscSkill18Enable() && this.deathRevineCounter == 0;
		}

		/// <summary>
		/// Does nothing unless the hero is dead and revival is available. Revival sets SP to 1 in
		/// the NORMAL state, sets HP to 30%, counts the use so canDeathRevine turns false, clears
		/// buffs and plays the revival effect at centerPos.
		/// </summary>
		public void tryDeathRevine()
		{
			if (!this.unitAttr.bDead)
			{
				return;
			}
			if (this.deathRevineCounter == 0 && this.skillTree.getMiscSkill18Enable())
			{
				this.spState = SP_STATE.NORMAL;
				this.unitAttr.SP.cur = 1;

                this.unitAttr.HP.setRate(0.3f);

				this.deathRevineCounter++;

                this.buffEffectman.release();

                EffectMan.AddEffectInternal("Effect/Hero/Role_skill_YOLT", 3f, 2f, this.centerPos, -2f, EffectInfo.FLIP.NULL);
			}
		}

		/// <summary>
		/// bClearSP sets SP to 1 rather than 0. Both the low-state clock and the regen penalty
		/// clock restart on every call, even when the state was already LOW.
		/// </summary>
		public void toSPStateLow(bool bClearSP)
		{
			if (bClearSP)
			{
				this.unitAttr.SP.cur = 1;
			}
			this.spState = SP_STATE.LOW;
			this.spLowClock.restart();
			this.slowRenenPunishment.restart();
		}

		/// <summary>
		/// The cost is first adjusted by getTotalCostSP, and a result of zero or less succeeds
		/// without touching state. Otherwise the cost is stored in curActUseSP for recoverUseSP. In
		/// NORMAL, SP is spent directly, and reaching exactly 0 enters LOW. In LOW, the meter fills
		/// by twice the cost, and a full meter switches to EXTHAUSTED. EXTHAUSTED always returns
		/// false.
		/// </summary>
		public bool useSP(int cost)
		{
			cost = this.getTotalCostSP(cost);
			if (cost <= 0)
			{
				return true;
			}
			this.curActUseSP = cost;
			if (this.spState == SP_STATE.NORMAL)
			{
				if (cost > 0)
				{
					if (this.unitAttr.SP.cur >= cost)
					{
						this.unitAttr.SP.cur -= cost;
						if (this.unitAttr.SP.cur == 0)
						{
							this.toSPStateLow(false);
						}
						return true;
					}
					// Overspending with some SP left is still allowed: the state becomes LOW and
					// the shortfall, doubled, becomes the debt. Example: SP 10 and cost 25 gives a
					// shortfall of 15, so SP becomes 30. With SP at 0 the action is refused.
					if (this.unitAttr.SP.cur > 0)
					{
						this.toSPStateLow(false);
						this.unitAttr.SP.cur = (cost - this.unitAttr.SP.cur) * 2;
						
                        Game.theOne.gameUI.statusWnd.spNormalToSlow();

                        // If the doubled shortfall already fills the meter, the hero goes straight
                        // on to EXTHAUSTED.
                        if (this.unitAttr.SP.rate >= 1f)
						{
							this.spLowClock.restart();
							
							// The exhausted duration comes from the skill tree and is clamped to
							// 0.01 so the clock is never set to zero or a negative time.
							float spExhaustedSpeed = this.skillTree.getMiscSkill5Time();
							if (spExhaustedSpeed <= 0f)
							{
								spExhaustedSpeed = 0.01f;
							}
							this.exthaustedClock.set(spExhaustedSpeed);
							this.exthaustedClock.restart();
							this.spState = SP_STATE.EXTHAUSTED;
						}
						return true;
					}
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				if (this.spState == SP_STATE.LOW)
				{
					if (cost > 0)
					{
						// In LOW, spending raises the meter by twice the cost and restarts the low
						// clock.
						cost *= 2;
						this.unitAttr.SP.add(cost);
						this.spLowClock.restart();
						if (this.unitAttr.SP.rate >= 1f)
						{
							float spExhaustedSpeed = this.skillTree.getMiscSkill5Time();
							if (spExhaustedSpeed <= 0f)
							{
								spExhaustedSpeed = 0.01f;
							}
							this.exthaustedClock.set(spExhaustedSpeed);
							this.exthaustedClock.restart();
							this.spState = SP_STATE.EXTHAUSTED;
						}
						return true;
					}
					else
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// COST_SP_RATE is a signed percentage from equipment. With -20 points the rate is 0.8, so
		/// a 50 SP action costs 40. The result is truncated toward zero.
		/// </summary>
		private int calcAttackActSP(int oriActSP)
		{
			int spAttribPoint = this.getTotalEqupmentAttr(true, AttrEffect.SUB.COST_SP_RATE);
			float reduceRate = 1f + (float)spAttribPoint / 100f;
			return (int)((float)oriActSP * reduceRate);
		}

		/// <summary>
		/// Works out the final cost of an action before delegating to useSP(int). On the dagger
		/// system, actions with an overlap AE are scaled by a dagger skill rate. On the bow system,
		/// actions listed in vActNameBow are scaled by a bow skill rate and shorten the release
		/// keys of three actions. Equipment cost rates are then applied only to actions that count
		/// as attacks.
		/// </summary>
		public bool useSP(Action useAct)
		{
			int costSP = useAct.costSP;
			if (this.actSys == this.vActSys[2])
			{
				if (useAct.hasAE_Overlap())
				{
					float extraRate = this.skillTree.getDaggerSkill3SPRate();
					costSP = (int)((float)costSP * extraRate);
				}
			}
			else if (this.actSys == this.vActSys[3])
			{
				if (useAct.checkName(this.vActNameBow))
				{
					costSP = (int)((float)costSP * this.skillTree.getBowSKill7CostSPRate());

					// Each key's endFrame is rebuilt from a fixed base of 61 or 81 minus the
					// reduction, so repeated calls do not stack. Example: a 6-frame reduction
					// gives 55 and 75. frameToTime then recomputes the key's times from the new
					// frames.
					int reduceActFrame = ActEvent.timeToFrame(this.skillTree.getBowSKill7TimeReduce());
					
					// The three named actions, and both named keys in each, must exist in the bow
					// action system, because the results are used without checks.
					Action act = this.actSys.getAction("集中射擊/64") as Action;
					AE_Key ae = act.getAE_Key("集中射擊/射出/一階");
					ae.endFrame = 61 - reduceActFrame;
					ae.frameToTime();
					ae = act.getAE_Key("集中射擊/射出/二階");
					ae.endFrame = 61 - reduceActFrame;
					ae.frameToTime();

					act = this.actSys.getAction("集中射擊/34前") as Action;
					ae = act.getAE_Key("集中射擊/射出/一階");
					ae.endFrame = 81 - reduceActFrame;
					ae.frameToTime();
					ae = act.getAE_Key("集中射擊/射出/二階");
					ae.endFrame = 81 - reduceActFrame;
					ae.frameToTime();

					act = this.actSys.getAction("集中射擊/34後") as Action;
					ae = act.getAE_Key("集中射擊/射出/一階");
					ae.endFrame = 81 - reduceActFrame;
					ae.frameToTime();
					ae = act.getAE_Key("集中射擊/射出/二階");
					ae.endFrame = 81 - reduceActFrame;
					ae.frameToTime();
				}
			}
			
			//去除翻滾攻擊可降低消耗SP
			bool bIsAttackAct = false;
			// Only positive costs can count as attacks. On the bow system the action's bCostSPRate
			// flag decides, while other systems require an overlap AE and exclude roll attacks.
			if(costSP > 0)
			{
				if (this.actSys == this.vActSys[3])
				{
					if(useAct.bCostSPRate)
					{
						bIsAttackAct = true;
					}
				}
				else
				{
					if (useAct.hasAE_Overlap() && !this.isRollAttackAct(useAct))
					{
						bIsAttackAct = true;
					}
				}
			}
			if (bIsAttackAct)
			{
				costSP = this.calcAttackActSP(costSP);
			}
			return this.useSP(costSP);
		}

		public void getWeaponLine(out GameObject _goWeaponHead, out GameObject _goWeaponTail)
		{
			equipMesh.getWeaponLine(out _goWeaponHead, out _goWeaponTail, this.curWeaponOffset);
		}

        /// <summary>
        /// Chooses the action system from equipment in priority order. The two costume items take
        /// vActSys entries 5 and 6 and return without switching the overlap group. Otherwise the
        /// current weapon type picks entries 0 to 3, and an empty weapon slot picks entry 4, each
        /// with its overlap group. A weapon of any other type leaves actSys unchanged.
        /// </summary>
        private void updateActSys()
		{
			//裝備神父服
			if (this.equipments.hasItemID(ITEM_ID_CLOTH_NUN))
			{
				this.actSys = this.vActSys[5];
				return;
			}
			if (this.equipments.hasItemID(ITEM_ID_HELM_WITCH))
			{
				this.actSys = this.vActSys[6];
				return;
			}
			
			//一般判斷
			ItemSlot slot = this.equipments.get((EQUIP_POS)(0 + this.curWeaponOffset));
			if (slot != null)
			{
				// The equipped base item is assumed to be an ItemNight; the cast result is used
				// without a null check.
				ItemNight baseItem = slot.baseItem as ItemNight;
				if (baseItem.weapon == ItemNight.WEAPON.SWORD)
				{
					this.actSys = this.vActSys[0];
                    this.useGoGroupAE_Overlap("劍攻擊範圍");
					return;
				}
				if (baseItem.weapon == ItemNight.WEAPON.AXE)
				{
					this.actSys = this.vActSys[1];
                    this.useGoGroupAE_Overlap("斧攻擊範圍");
					return;
				}
				if (baseItem.weapon == ItemNight.WEAPON.DAGGER)
				{
					this.actSys = this.vActSys[2];
                    this.useGoGroupAE_Overlap("小刀攻擊範圍");
					return;
				}
				if (baseItem.weapon == ItemNight.WEAPON.BOW)
				{
					this.actSys = this.vActSys[3];
                    this.useGoGroupAE_Overlap("弓攻擊範圍");
					return;
				}
			}
			else
			{
				this.actSys = this.vActSys[4];
                this.useGoGroupAE_Overlap("拳頭攻擊範圍");
			}
		}

        public void updateRingEffect()
        {
            equipMesh.reloadRingEffect(this.equipments);
        }

        /// <summary>
        /// The action system is updated first so the body and weapon reloads below use the new
        /// actSys. The TDebug calls are timing markers measured from ResetTime. The icon refresh
        /// and the trail's onChangeWeapon always run, whatever the flags.
        /// </summary>
        public void updateEquipMeshActSys(bool bUpdateBody, bool bUpdteWeapon, bool bUpdateActSys)
        {
            TDebug.ResetTime();

            TDebug.Log("updateEquipMeshActSys A", true);
            updateActSys();
            TDebug.Log("updateEquipMeshActSys B", true);
            TDebug.Log("updateEquipMeshActSys C", true);

            if (bUpdateBody)
            {
                equipMesh.reloadBody(this.actSys, this.aniObj, this.equipments, this.curWeaponOffset, this);
            }
            TDebug.Log("updateEquipMeshActSys D", true);
            if (bUpdteWeapon)
            {
                // Clears the pooled trail meshes before the weapon mesh is rebuilt.
                XftWeapon.VertexPool.CleanXWeaponTrailMesh();
                this.equipMesh.reloadWeapon(this.actSys, this.aniObj, this.equipments);
            }
            TDebug.Log("updateEquipMeshActSys E", true);
            if(bUpdateActSys)
            {
                // When bUpdateActSys is set, the new system starts at the named action.
                this.actSys.startAct("站立");
            }
            TDebug.Log("updateEquipMeshActSys F", true);
            Game.theOne.gameUI.mainWeaponWnd.updateIcon();
            TDebug.Log("updateEquipMeshActSys G", true);
            this.weaponTrail.onChangeWeapon(this);
		}



		/// <summary>
		/// Equips into the given Equipments, which need not be this hero's own, then rechecks the
		/// attribute achievements.
		/// </summary>
		public void equip(EQUIP_POS equipPos, Equipments equipments, ItemSlot slot)
		{
			equipments.equip(equipPos, slot, true);
            checkAchievement_AttribPoint();
		}

		public void equip(EQUIP_POS equipPos, ItemSlot slot)
		{
			this.equipments.equip(equipPos, slot, true);
            checkAchievement_AttribPoint();
		}

		public void equip(EQUIP_POS equipPos, int id)
		{
            // Equips only when the bag holds a non-empty slot with this ID; a missing ID is
            // ignored silently. The achievement check runs either way.
            ItemSlot slot = this.itemBag.getItemSlotID(id);
			if (slot != null && !slot.bEmpty)
			{
				this.equipments.equip(equipPos, slot, true);
			}
            checkAchievement_AttribPoint();
		}

		/// <summary>
		/// Returns at the first spell ID with a count of 0, so the achievement is set only when
		/// every ID in vSpellItemID is present.
		/// </summary>
		public void checkAchievement_AllSpell()
		{
			for (int i = 0; i < this.vSpellItemID.Length; ++i)
			{
				if (itemBag.getItemCount(this.vSpellItemID[i], true)==0)
				{
					return;
				}
			}
			Achievement.Set("NEW_ACHIEVEMENT_1_38_NAME");
		}

		/// <summary>
		/// Each achievement is tied to its own total reaching 99: attack power for the first and
		/// magic power for the second.
		/// </summary>
		public void checkAchievement_AttribPoint()
		{
			if(this.getTotalItemATKPower(true)>=99)
			{
				Achievement.Set("NEW_ACHIEVEMENT_1_36_NAME");
			}
			if (this.getTotalMagicPower() >= 99)
			{
				Achievement.Set("NEW_ACHIEVEMENT_1_37_NAME");
			}
		}

		/// <summary>
		/// Counts bag equipment at level 7 or higher that carries an enchant. Achievement.Set is
		/// called on the fifth match and again on every later one. Each occupied slot's itemExt is
		/// assumed to be an ItemExt.
		/// </summary>
		public void checkAchievement_ForgeEnchant()
		{
			int count = 0;
			for (int i = 0; i < itemBag.size; ++i)
			{
				ItemSlot slot = itemBag.getItemSlotByOffset(i);
				if (slot.baseItem != null)
				{
					ItemNight baseItem = slot.baseItem as ItemNight;
					ItemExt itemExt = slot.itemExt as ItemExt;
					if (baseItem.sub == ItemNight.SUB.EQUIPMENT)
					{
						if (itemExt.level >= 7 && itemExt.enchant != ItemExt.ENCHANT.NULL)
						{
							count++;
							if (count >= 5)
							{
								Achievement.Set("NEW_ACHIEVEMENT_1_41_NAME");
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Breaks at the first weapon ID with no copies, so the achievement needs every ID in
		/// vAllWeaponID. _checkAchievement_AllArmor follows the same pattern with vAllArmorID.
		/// </summary>
		public void _checkAchievement_AllWeapon()
		{
			bool bGet = true;
			for (int i = 0; i < this.vAllWeaponID.Length; ++i)
			{
				if (itemBag.getItemCount(this.vAllWeaponID[i], true) <= 0)
				{
					bGet = false;
					break;
				}
			}
			if(bGet)
			{
				Achievement.Set("NEW_ACHIEVEMENT_1_39_NAME");
			}
		}

		public void _checkAchievement_AllArmor()
		{
			bool bGet = true;
			for (int i = 0; i < this.vAllArmorID.Length; ++i)
			{
				if (itemBag.getItemCount(this.vAllArmorID[i], true) <= 0)
				{
					bGet = false;
					break;
				}
			}
			if (bGet)
			{
				Achievement.Set("NEW_ACHIEVEMENT_1_40_NAME");
			}
		}

		private void _checkAchievement_MagicBook()
		{
			
		}

		public void checkAchievement_AllWeaponArmor_MagicBook()
		{
			_checkAchievement_AllWeapon();
			_checkAchievement_AllArmor();
			_checkAchievement_MagicBook();
		}

		public void unEquip(EQUIP_POS equipPos)
		{
			this.equipments.unEquip(equipPos);
		}

		public ItemSlot getWeapon(int offset)
		{
			// Weapons sit at EQUIP_POS 0 plus the offset, armor at 3 plus the offset and rings at
			// 8 plus the offset.
			return this.getWeapon(offset, this.equipments);
		}

		public ItemSlot getWeapon(int offset, Equipments equipments)
		{
			return equipments.get((EQUIP_POS)(0 + offset));
		}

		public ItemSlot getArmor(int offset)
		{
			return this.equipments.get((EQUIP_POS)(3 + offset));
		}

		/// <summary>
		/// Returns the index of the equipped ring in vSlot by reference equality, or -1. If no ring
		/// is equipped, a null entry in vSlot would match. The weapon and armor versions below work
		/// the same way.
		/// </summary>
		public int getRingOffet(int offset, List<ItemSlot> vSlot)
		{
			ItemSlot ringSlot = this.getRing(offset);
			for (int index = 0; index < vSlot.Count; ++index)
			{
				if (vSlot[index] == ringSlot)
				{
					return index;
				}
			}
			return -1;
		}

		public int getWeaponOffet(int offset, List<ItemSlot> vSlot)
		{
			ItemSlot weaponSlot = this.getWeapon(offset);
			for (int index = 0; index < vSlot.Count; ++index)
			{
				if (vSlot[index] == weaponSlot)
				{
					return index;
				}
			}
			return -1;
		}

		public int getArmorOffet(int offset, List<ItemSlot> vSlot)
		{
			ItemSlot armorSlot = this.getArmor(offset);
			for (int index = 0; index < vSlot.Count; ++index)
			{
				if (vSlot[index] == armorSlot)
				{
					return index;
				}
			}
			return -1;
		}

		public ItemSlot getRing(int offset)
		{
			return this.equipments.get((EQUIP_POS)(8 + offset));
		}

		/// <summary>
		/// Sets curArrowID to the lowest ammo ID found in the bag. Slingshots search 25 to 27, and
		/// other weapons search five IDs starting at STD_ARROW_ID. If nothing is found, or no
		/// weapon is equipped, curArrowID keeps its value.
		/// </summary>
		private void checkCurArrowBulletID()
		{
			ItemSlot curWeaponSlot = getCurWeapon();
			if (curWeaponSlot == null)
			{
				return;
			}
			ItemNight itemnight = curWeaponSlot.baseItem as ItemNight;
			if(itemnight == null)
			{
				return;
			}
			if(itemnight.ID == ITEM_ID_SLING_SHOT_A || itemnight.ID == ITEM_ID_SLING_SHOT_B)
			{
				for (int i = 0; i < 3; ++i)
				{
					int arrowBulletID = i + 25;
					ItemSlot arrowSL = this.itemBag.getItemSlotID(arrowBulletID);
					if (arrowSL != null)
					{
						this.curArrowID = arrowBulletID;
						return;
					}
				}
			}
			else
			{
				for (int i = 0; i < 5; ++i)
				{
					int arrowBulletID = i + STD_ARROW_ID;
					ItemSlot arrowSL = this.itemBag.getItemSlotID(arrowBulletID);
					if (arrowSL != null)
					{
						this.curArrowID = arrowBulletID;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Fills vItemSlot with the owned ammo for this weapon in ID order, after clearing it
		/// first. arrowOffset becomes the list index of curArrowID, or -1 if it is not owned.
		/// Returns false only for a null weapon, with an empty list.
		/// </summary>
		public bool getBackpackArrowBullet(ItemNight weaponBaseItem, out int arrowOffset, List<ItemSlot> vItemSlot)
		{
			arrowOffset = -1;
			vItemSlot.Clear();
			if (weaponBaseItem == null)
			{
				return false;
			}
			if (weaponBaseItem.ID == ITEM_ID_SLING_SHOT_A || weaponBaseItem.ID == ITEM_ID_SLING_SHOT_B)
			{
				for (int i = 0; i < 3; ++i)
				{
					int arrowBulletID = i + 25;
					ItemSlot arrowSL = this.itemBag.getItemSlotID(arrowBulletID);
					if (arrowSL != null)
					{
						if (this.curArrowID == arrowBulletID)
						{
							arrowOffset = vItemSlot.Count;
						}
						vItemSlot.Add(arrowSL);
					}
				}
			}
			else
			{
				for (int i = 0; i < 5; ++i)
				{
					int arrowBulletID = i + STD_ARROW_ID;
					ItemSlot arrowSL = this.itemBag.getItemSlotID(arrowBulletID);
					if (arrowSL != null)
					{
						if (this.curArrowID == arrowBulletID)
						{
							arrowOffset = vItemSlot.Count;
						}
						vItemSlot.Add(arrowSL);
					}
				}
			}
			if (arrowOffset >= vItemSlot.Count)
			{
				arrowOffset = -1;
			}
			return true;
		}

		/// <summary>
		/// Spends one round after a shot and returns curArrowID as it stands afterwards. An empty
		/// current slot is deleted and replaced by the weapon's default ID (25 for slingshots,
		/// STD_ARROW_ID otherwise). The default ammo is never decremented; it is only realigned to
		/// the weapon type. Other ammo loses one unless bFullItem is set. When its stack reaches 0
		/// the slot is deleted and the default ID is returned, not the one just used.
		/// </summary>
		private int decCurArrowBulletID(ItemNight bowOrSling)
		{
			ItemSlot curArrow = this.itemBag.getItemSlotID(this.curArrowID);

			if (curArrow != null && curArrow.curStack <= 0)
			{
                this.forceDelItemSlot(curArrow);
				curArrow = null;
			}
			if (curArrow == null)
			{
				if (bowOrSling.ID == ITEM_ID_SLING_SHOT_A || bowOrSling.ID == ITEM_ID_SLING_SHOT_B)
				{
					this.curArrowID = 25;
				}
				else
				{
					this.curArrowID = STD_ARROW_ID;
				}
				curArrow = this.itemBag.getItemSlotID(this.curArrowID);
			}
            if (this.curArrowID == STD_ARROW_ID || this.curArrowID == 25)
			{
				if (bowOrSling.ID == ITEM_ID_SLING_SHOT_A || bowOrSling.ID == ITEM_ID_SLING_SHOT_B)
				{
					this.curArrowID = 25;
				}
				else
				{
					this.curArrowID = STD_ARROW_ID;
				}
			}
			else
			{
				if (curArrow.curStack > 0)
				{
					if (!bFullItem)
					{
						this.decItemCount(curArrow);
					}
					if (curArrow.curStack == 0)
					{
						if (bowOrSling.ID == ITEM_ID_SLING_SHOT_A || bowOrSling.ID == ITEM_ID_SLING_SHOT_B)
						{
							this.curArrowID = 25;
						}
						else
						{
							this.curArrowID = STD_ARROW_ID;
						}
                        this.forceDelItemSlot(curArrow);
					}
				}
				else
				{
					if (bowOrSling.ID == ITEM_ID_SLING_SHOT_A || bowOrSling.ID == ITEM_ID_SLING_SHOT_B)
					{
						this.curArrowID = 25;
					}
					else
					{
						this.curArrowID = STD_ARROW_ID;
					}
                    this.forceDelItemSlot(curArrow);
				}
			}
			int rLastArrowID = this.curArrowID;
            GameUI.theOne.mainWeaponWnd.updateArrow();
			return rLastArrowID;
			
		}

        /// <summary>
        /// Returns the base item for the ammo ID that decCurArrowBulletID returns, not necessarily
        /// the round that was just spent.
        /// </summary>
        private ItemNight decCurArrowBullet(ItemNight baseItem)
        {
            int bulletID = this.decCurArrowBulletID(baseItem);
            return ItemTable.theOne.getBaseItem(bulletID) as ItemNight;
        }

		/// <summary>
		/// Only bow-type weapons reset, to their default ammo ID. An empty slot or another weapon
		/// type leaves curArrowID alone.
		/// </summary>
		public void resetArrowBullet()
		{
			ItemSlot curWeaponSlot = getCurWeapon();
			if (curWeaponSlot == null)
			{
				return;
			}
			ItemNight itemnight = curWeaponSlot.baseItem as ItemNight;
			if (itemnight == null)
			{
				return;
			}
			if (itemnight.weapon != ItemNight.WEAPON.BOW)
			{
				return;
			}
			if (itemnight.ID == ITEM_ID_SLING_SHOT_A || itemnight.ID == ITEM_ID_SLING_SHOT_B)
			{
				this.curArrowID = 25;
			}
			else
			{
				this.curArrowID = STD_ARROW_ID;
			}
		}

		/// <summary>
		/// Moves curArrowID to the next owned ammo ID, wrapping once. The range is 25 to 27 for
		/// either slingshot, and STD_ARROW_ID up to 24 otherwise. After the wrap the start ID
		/// itself is tested. Example: owning 25 and 27 with current 27 gives 28, which wraps to 25,
		/// which is found. If nothing is owned, the second overflow breaks and leaves the upper
		/// bound in curArrowID.
		/// </summary>
		public void toggleArrowBullet(ItemNight baseItem)
		{
			bool b = true;
			if (baseItem.ID == ITEM_ID_SLING_SHOT_A)
			{
				do
				{
					if (this.curArrowID < 25)
						this.curArrowID = 25;
					this.curArrowID++;
					if (this.curArrowID >= 28)
					{
						if (!b)
							break;
						this.curArrowID = 25;
						b = false;
					}
				} while (this.itemBag.getItemSlotID(this.curArrowID) == null);
				return;
			}
			if (baseItem.ID == ITEM_ID_SLING_SHOT_B)
			{
				do
				{
					if (this.curArrowID < 25)
						this.curArrowID = 25;
					this.curArrowID++;
					if (this.curArrowID >= 28)
					{
						if (!b)
							break;
						this.curArrowID = 25;
						b = false;
					}
				} while (this.itemBag.getItemSlotID(this.curArrowID) == null);
				return;
			}
			do
			{
				if (this.curArrowID < STD_ARROW_ID)
				    this.curArrowID = STD_ARROW_ID;
				this.curArrowID++;
				if (this.curArrowID >= 25)
				{
					if (!b)
						break;
					this.curArrowID = STD_ARROW_ID;
					b = false;
				}
			} while (this.itemBag.getItemSlotID(this.curArrowID) == null);
		}

		/// <summary>
		/// Axe 0.7, sword 0.5, and 0.3 for every other case, including no weapon.
		/// </summary>
		public float getCurWeaponHurtTime()
		{
			ItemSlot curWeapon = this.getCurWeapon();
			if (curWeapon == null)
			{
				return 0.3f;
			}
			if (curWeapon.baseItem == null)
			{
				return 0.3f;
			}
			ItemNight weaponBaseItem = curWeapon.baseItem as ItemNight;
			if (weaponBaseItem.weapon == ItemNight.WEAPON.AXE)
			{
				return 0.7f;
			}
			if (weaponBaseItem.weapon == ItemNight.WEAPON.SWORD)
			{
				return 0.5f;
			}
			if (weaponBaseItem.weapon == ItemNight.WEAPON.DAGGER)
			{
				return 0.3f;
			}
			if (weaponBaseItem.weapon == ItemNight.WEAPON.BOW)
			{
				return 0.3f;
			}
			return 0.3f;
		}

		public ItemNight.ELEMENT getCurWeaponElement()
		{
			ItemSlot curWeapon = this.getCurWeapon();
			if (curWeapon == null)
			{
				return ItemNight.ELEMENT.NULL;
			}
			if (curWeapon.baseItem == null)
			{
				return ItemNight.ELEMENT.NULL;
			}
			ItemExt itemExt = curWeapon.itemExt as ItemExt;
			// An element stored on the slot's ItemExt takes precedence; otherwise the weapon's
			// base attack element is used.
			return itemExt.element != ItemNight.ELEMENT.NULL ? itemExt.element : getWeaponAtkElement((ItemNight)curWeapon.baseItem);
		}

		public ItemNight.WEAPON getCurWeaponType()
		{
			ItemSlot curWeapon = this.getCurWeapon();
			if (curWeapon == null)
			{
				return ItemNight.WEAPON.NULL;
			}
			ItemNight weaponBaseItem = curWeapon.baseItem as ItemNight;
			if (weaponBaseItem == null)
			{
				return ItemNight.WEAPON.NULL;
			}
			return weaponBaseItem.weapon;
		}

		/// <summary>
		/// Starts at 1 and adds item-specific bonuses. Item 51 always adds the FormulaTable rate,
		/// item 1005 adds 0.2 only with poison, and item 134 adds 1 only with thunder. Example:
		/// item 134 with thunder returns 2.0.
		/// </summary>
		public float getWeaponEnchantRate()
		{
			float rate = 1f;
			if (this.getCurWeaponItemID() == 51)
			{
				rate += FormulaTable.theOne.sword51EnchantRate;
			}
			if (this.getCurWeaponItemID() == 1005 && this.getCurWeaponElement() == ItemNight.ELEMENT.POISON)
			{
				rate += 0.2f;
			}
			if (this.getCurWeaponItemID() == 134 && this.getCurWeaponElement() == ItemNight.ELEMENT.THUNDER)
			{
				rate += 1f;
			}
			return rate;
		}

		/// <summary>
		/// Applies only the item 51 bonus, truncating the result. Example: damage 100 with a rate
		/// of 0.5 gives 150.
		/// </summary>
		public int getWeaponEnchantDmg(int oriDmg)
		{
			float extraRate = 1f;
			if (this.getCurWeaponItemID() == 51)
			{
				extraRate += FormulaTable.theOne.sword51EnchantRate;
			}
			return (int)((float)oriDmg * extraRate);
		}

		public int getCurWeaponItemID()
		{
			ItemSlot curWeapon = this.getCurWeapon();
			if (curWeapon == null)
			{
				return -1;
			}
			if (curWeapon.baseItem == null)
			{
				return -1;
			}
			return curWeapon.baseItem.ID;
		}

		public ItemSlot getCurWeapon()
		{
			return this.equipments.get((EQUIP_POS)(0 + this.curWeaponOffset));
		}

		/// <summary>
		/// Requires a weapon in the current slot, since the result of getCurWeapon is used without
		/// a check.
		/// </summary>
		public int getCurWeaponLevel()
		{
			return (this.getCurWeapon().itemExt as ItemExt).level;
		}

		public float getTotalSpellEffectTimePoint(int weaponOffset, Equipments equipments)
		{
			return this.getTotalEqupmentAttrRate(weaponOffset, equipments, AttrEffect.SUB.SPELL_EFFECT_TIME);
		}

		/// <summary>
		/// Equipment points are read as a percentage. Example: 25 points gives 1.25.
		/// </summary>
		public float getTotalSpellEffectTimeRate()
		{
			float rate = 1f;
			float point = this.getTotalEqupmentAttr(true, AttrEffect.SUB.SPELL_EFFECT_TIME);
            return (rate + (point / 100f));
			
		}


		public float getTotalDropMoneyPoint(int weaponOffset, Equipments equipment)
		{
			return this.getTotalEqupmentAttr(true, AttrEffect.SUB.MONEY_RATE);
		}

		/// <summary>
		/// Adds 1 to the equipment money rate, so no bonus yields 1.
		/// </summary>
		public float getTotalDropMoneyRate()
		{
			return 1f + this._getTotalEqupmentAttrRate(true, AttrEffect.SUB.MONEY_RATE);
		}

		/// <summary>
		/// Returns percentage points: the equipment rate plus attribute 8's plus-points multiplied
		/// by its per-point rate from FormulaTable. _getTotalSpellCooldownRegenRate turns this into
		/// a multiplier, so 30 points becomes 1.3.
		/// </summary>
		public float getTotalSpellCooldownRegenPoint(int weaponOffset, Equipments equipments)
		{
			float rate = this.getTotalEqupmentAttrRate(weaponOffset, equipments, AttrEffect.SUB.SPELL_COOL_DOWN);
            int attribOffset = 8;
			rate += (FormulaTable.theOne.vAttribPlusRate[attribOffset] * this.unitAttr.vAttribPlus[attribOffset]);
			return rate;
		}

		public float _getTotalSpellCooldownRegenRate()
		{
			return 1f + this.getTotalSpellCooldownRegenPoint(this.curWeaponOffset, this.equipments) / 100f;
		}

		public float getExhaustedATKRate()
		{
			// The skill's attack bonus applies only while SP is LOW or EXTHAUSTED; in NORMAL this
			// returns 0.
			if (this.spState == SP_STATE.LOW || this.spState == SP_STATE.EXTHAUSTED)
			{
				return this.skillTree.getMiscSkill6ATKRate();
			}
			return 0f;
		}

		public override float getNegativeBuffTimeRate()
		{
			// Equipment percent points are truncated to an integer, converted to a fraction (15
			// becomes 0.15), and passed to the skill tree to combine.
			int percentPoint = (int)this.getTotalEqupmentAttrValue(this.curWeaponOffset, this.equipments, AttrEffect.SUB.NEGATIVE_EFFECT_REDUCE);
			float rate = (float)percentPoint / 100f;
			return this.skillTree.getMiscSkill15Rate(rate);
		}

		public float getNegativeBuffTimePoint(int weaponOffset, Equipments equip)
		{
			int percentPoint = (int)this.getTotalEqupmentAttrValue(weaponOffset, equip, AttrEffect.SUB.NEGATIVE_EFFECT_REDUCE);
			return (float)percentPoint + this.skillTree.getMiscSkill15Point();
		}

		/// <summary>
		/// Extra hurt time comes only from the axe system, and only while one of the actions in
		/// vActNameHurtTime is active.
		/// </summary>
		public float getSkillExtHurtTime()
		{
			if (this.actSys == this.vActSys[1])
			{
				if (this.actSys.checkAct(this.vActNameHurtTime))
				{
					return this.skillTree.getAxeSkill7HurtTime();
				}
				return 0f;
			}
			return 0f;
		}

		public float getTotalSPRegenRate()
		{
			return this.getTotalSPRegenRate(this.curWeaponOffset, this.equipments);
		}

		/// <summary>
		/// Sums REGEN_SP_RATE percent points from the weapon at the given offset and from positions
		/// 3 through 11. Weapons at other offsets are never counted. The total is divided by 100,
		/// then the apple juice rate is added when that buff is active, or 1 otherwise. Example: 20
		/// points without the buff gives 1.2.
		/// </summary>
		public float getTotalSPRegenRate(int weaponOffset, Equipments equipments)
		{
			float rate = 0f;
			ItemSlot slot = this.getWeapon(weaponOffset, equipments);
			if (slot != null && (slot.baseItem as ItemNight != null))
			{
				rate += slot.getLevelAttribRate(AttrEffect.SUB.REGEN_SP_RATE);
			}
			for (int pos = 3; pos < 12; pos++)
			{
				slot = equipments.get((EQUIP_POS)pos, true);
				if (slot != null)
				{
					rate += slot.getLevelAttribRate(AttrEffect.SUB.REGEN_SP_RATE);
				}
			}
			return rate / 100f + (this.buffEffectman.hasBuff(BuffEffectMan.BUFF.APPLE_JUICE) ? FormulaTable.theOne.appleJuiceExtRegenRate : 1f);
		}

		public float getTotalBackstabRate()
		{
			return this.getTotalBackstabRate(this.curWeaponOffset, this.equipments);
		}
 
		/// <summary>
		/// Unlike the spell cooldown value, this works in fractions. It adds the equipment rate
		/// (already divided by 100), a dagger skill bonus when the weapon is a dagger, the constant
		/// HURT_BACK_EXT_DAMAGE_RATE, and attribute 4's plus-points divided by 100 times its
		/// per-point rate.
		/// </summary>
		public float getTotalBackstabRate(int weaponOffset, Equipments equipments)
		{
			float rate = this.getEquipmentBackstabRate(weaponOffset, equipments);
			ItemSlot slot = this.getWeapon(weaponOffset, equipments);
			if (slot != null && slot.baseItem != null && (slot.baseItem as ItemNight).weapon == ItemNight.WEAPON.DAGGER)
			{
				rate += this.skillTree.getDaggerSkill2HitBackExtRate();
			}
			rate += HURT_BACK_EXT_DAMAGE_RATE;

			int attribOffset = 4;
			rate += FormulaTable.theOne.vAttribPlusRate[attribOffset] * ((float)this.unitAttr.vAttribPlus[attribOffset] / 100f);
			return rate;
		}

		/// <summary>
		/// Uses the same slot walk as getTotalSPRegenRate but with BACKSTAB_EXTRA_ATK, returning
		/// the sum divided by 100.
		/// </summary>
		public float getEquipmentBackstabRate(int weaponOffset, Equipments equipments)
		{
			float rate = 0f;
			ItemSlot slot = this.getWeapon(weaponOffset, equipments);
			if (slot != null && slot.baseItem as ItemNight != null)
			{
				rate += slot.getLevelAttribRate(AttrEffect.SUB.BACKSTAB_EXTRA_ATK);
			}
			for (int pos = 3; pos < 12; pos++)
			{
				slot = equipments.get((EQUIP_POS)pos, true);
				if (slot != null)
				{
					rate += slot.getLevelAttribRate(AttrEffect.SUB.BACKSTAB_EXTRA_ATK);
				}
			}
			return rate / 100f;
		}

		public float getEquipmentBackstabRate()
		{
			return this.getEquipmentBackstabRate(this.curWeaponOffset, this.equipments);
		}

		/// <summary>
		/// The wrappers below use the current weapon offset and this hero's own equipment.
		/// </summary>
		public float getTotalHurtGate(bool bUseSkill)
		{
			return this.getTotalHurtGate(this.curWeaponOffset, this.equipments, bUseSkill);
		}

		public float getTotalResist(ItemNight.ELEMENT element)
		{
			return this.getTotalResist(this.curWeaponOffset, this.equipments, element);
		}

		public float getTotalResistRate(ItemNight.ELEMENT element)
		{
			// Converts resist percentage points to a fraction, so 40 becomes 0.4.
			return (float)this.getTotalResist(this.curWeaponOffset, this.equipments, element)/100;
		}
    }
}
