/*
 * Turns the hero's animation notifies into in-game effects: thrown items, bow shots, spell-cast
 * effects, camera bounds, screen overlays, block damage and the uphill walk. doNotify runs once
 * per update. It advances the arrow-restore clock, then drains the action system's notify queue
 * and routes each notify by its text to the throw, shoot, item or spell handlers. The throw
 * handlers share the useItemSlot chosen before the notify fires. doNotifyThrowItem spends the
 * first stack unit of that slot, and the multi-projectile throws spend further units themselves.
 * Every spawn path finishes by setting itemBag.bUpdateUI so the item UI redraws.
 */
using System;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Item;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Effect;
using TMPro;

namespace Night {
    public partial class Hero : StageActObj {

        /// <summary>
        /// Spawns one hero dagger one unit ahead of the centre in the facing direction and aims it
        /// 60 units along the horizontal. The item stack was already spent by the caller.
        /// </summary>
        void _throwDaggerGround() { 

			Dagger dag = (Dagger) Game.theOne.curStage.createObj(SID.DAGGER);

			// src and dest are copied from centerPos, so shifting them leaves the hero's own
			// position untouched.
			Point src = centerPos;
			src.x += bFaceRight ? 1.0f : -1.0f;
			src.y += MAX_GROND_SLIDE_TIME;
			Point dest = src;

			if(bFaceRight)
				dest.shift(60, 0);
			else
				dest.shift(-60, 0);
			
			dag.bFaceRight = this.bFaceRight;

			int dmg = 0;
			float speed = 30.0f;

			// The preset 0 and 30 are overwritten here; damage and speed come from the dagger
			// formula and the power bonus.
			getDaggerDmgSpeedRate(out dmg, out speed);

			dag.init(this, dmg, speed, FormulaTable.theOne.daggerHurtGate, 1.0f, src, dest, 
				"Obj/Dagger/HeroDagger", 
				"DaggerBody", 
				"Obj/Dagger_explode",
				Hero.vMonsterID);
			itemBag.bUpdateUI = true;
		}

		/// <summary>
		/// Same spawn and aim as the single dagger, but it creates a MultiDagger whose speed comes
		/// from getMultiDaggerDmgSpeedRate, with base 15 instead of 30.
		/// </summary>
		void _throwMultiDagger() { 

			MultiDagger dag = (MultiDagger) Game.theOne.curStage.createObj(SID.MULTI_DAGGER);

			Point src = centerPos;
			src.x += bFaceRight ? 1.0f : -1.0f;
			src.y += MAX_GROND_SLIDE_TIME;
			Point dest = src;

			if(bFaceRight)
				dest.shift(60, 0);
			else
				dest.shift(-60, 0);

			dag.bFaceRight = this.bFaceRight;

			int dmg = 0;
			float speed = 30.0f;

			getMultiDaggerDmgSpeedRate(out dmg, out speed);

			dag.init(dmg, speed, FormulaTable.theOne.daggerHurtGate, 1.0f, src, dest, 
				"Obj/Dagger/MultiDagger", 
				"DaggerBody", 
				"Obj/MultiDagger_explode",
				Hero.vMonsterID);
			itemBag.bUpdateUI = true;
		}

		/// <summary>
		/// Damage is scaled by item damage; heal is the base heal, multiplied only when total item
		/// attack power is strictly above the level threshold. For example, a base heal of 20 with
		/// a rate of 1.5 gives 30.
		/// </summary>
		void getBloodBombDmgHeal(out int dmg, out int heal) { 
			
			dmg = calcItemDamage(FormulaTable.theOne.bloodBombBaseDmg);
			heal = FormulaTable.theOne.bloodBombBaseHeal;

			if((int)getTotalItemATKPower(true) > FormulaTable.theOne.bloodBomb_LevelPower)
				heal = (int)(heal * FormulaTable.theOne.bloodBomb_PowerHealRate);
		}

		/// <summary>
		/// Spawns a blood bomb at the dagger start point with the damage and heal from
		/// getBloodBombDmgHeal. The bomb gets only the start point and facing, with no target
		/// point.
		/// </summary>
		void _throwBloodBomb() { 

			BloodBomb dag = (BloodBomb) Game.theOne.curStage.createObj(SID.BLOOD_BOMB);

			Point src = centerPos;
			src.x += bFaceRight ? 1.0f : -1.0f;
			src.y += MAX_GROND_SLIDE_TIME;
			Point dest = src;

			if(bFaceRight)
				dest.shift(60, 0);
			else
				dest.shift(-60, 0);
			
			dag.bFaceRight = this.bFaceRight;

			int dmg, heal;
			heal = dmg = 0;

			getBloodBombDmgHeal(out dmg, out heal);

			dag.init(dmg, heal, src, bFaceRight);
			itemBag.bUpdateUI = true;
		}

		void _throwQuickSave() { 
		}

		/// <summary>
		/// The raw item damage is scaled by the poison rate, so this is the per-hit poison amount
		/// and not the impact damage.
		/// </summary>
		void getPoisonStingDmg(out int dmg) { 

			dmg = calcItemDamage(FormulaTable.theOne.poisonStingBaseDmg);
			dmg = (int)(dmg * FormulaTable.theOne.poisonSting_PoisonRate);
		}

		/// <summary>
		/// Installed as each poison sting's fnHitTarget, so every hit adds poison to the struck
		/// object on top of the dagger's impact damage.
		/// </summary>
		void onHitPoisonSting(StageObj so) { 

			int dmg = 1;
			getPoisonStingDmg(out dmg);
			so.addSpellPoison(dmg);
		}

		/// <summary>
		/// Fires up to three poison-sting daggers from two units ahead: one straight, one aimed 20
		/// up and one aimed 20 down. Each extra dagger needs a stack unit left after the caller's
		/// spend, and the method returns early once the stack reaches zero.
		/// </summary>
		void _throwPoisonSting() { 

			Point src = centerPos;
			src.x += bFaceRight ? 2.0f : -2.0f;
			src.y += MAX_GROND_SLIDE_TIME;
			Point dest = src;

			if(bFaceRight)
				dest.shift(60, 0);
			else
				dest.shift(-60, 0);
				
			int dmg = 0;
			float speed = 30.0f;

			// Impact damage is the unscaled item damage; the poison-rate scaling applies only in
			// onHitPoisonSting.
			dmg = calcItemDamage(FormulaTable.theOne.poisonStingBaseDmg);

			Dagger dag = (Dagger) Game.theOne.curStage.createObj(SID.DAGGER);
			dag.bFaceRight = this.bFaceRight;
			dag.fnHitTarget = new Dagger.FN_HIT_TARGET(this.onHitPoisonSting);
			dag.init(this, dmg, speed, FormulaTable.theOne.poisonStingHurtGate, 1.0f, src, dest, 
				"Obj/Dagger/PoisonSting", 
				"DaggerBody", 
				"Obj/PoisonSting_explode",
				Hero.vMonsterID);

			// Stack checks and decrements here come after the caller's decrement, so a stack of 1
			// yields a single sting.
			if(useItemSlot.curStack <= 0) {
				itemBag.bUpdateUI = true;
				return;
			}
			// The second sting is free when total item attack power is above the poison-sting
			// level threshold. With a full item bag, nothing is spent at all.
			if(bFullItem == false && getTotalItemATKPower(true) <= FormulaTable.theOne.poisonSting_LevelPower)
				decItemCount(useItemSlot);


			Dagger dag1 = (Dagger) Game.theOne.curStage.createObj(SID.DAGGER);

			dag1.bFaceRight = this.bFaceRight;
			// dest is reused from the first sting, so only y changes: the second sting aims 20
			// above src, and the third sets y again to 20 below src.
			dest.y = src.y + 20;

				dag1.fnHitTarget = new Dagger.FN_HIT_TARGET(this.onHitPoisonSting);
			dag1.init(this, dmg, speed, FormulaTable.theOne.poisonStingHurtGate, 1.0f, src, dest, 
				"Obj/Dagger/PoisonSting", 
				"DaggerBody", 
				"Obj/PoisonSting_explode",
				Hero.vMonsterID);

			if(useItemSlot.curStack <= 0) {
				itemBag.bUpdateUI = true;
				return;
			}
			if(bFullItem == false)
				decItemCount(useItemSlot);
			
			Dagger dag2 = (Dagger) Game.theOne.curStage.createObj(SID.DAGGER);

			dag2.bFaceRight = this.bFaceRight;
			dest.y = src.y - 20;

			dag2.fnHitTarget = new Dagger.FN_HIT_TARGET(this.onHitPoisonSting);
			dag2.init(this, dmg, speed, FormulaTable.theOne.poisonStingHurtGate, 1.0f, src, dest, 
				"Obj/Dagger/PoisonSting", 
				"DaggerBody", 
				"Obj/PoisonSting_explode",
				Hero.vMonsterID);


			itemBag.bUpdateUI = true;
		}

		/// <summary>
		/// Plants up to three ground stings at the same point, each with a fresh random integer
		/// from a smaller range: 14 to 16, then 9 to 12, then 5 to 7. Extra stings stop early when
		/// the stack runs out.
		/// </summary>
		void _throwGroundSting() { 

			Point src = centerPos;
			src.x += bFaceRight ? 2.0f : -2.0f;
			src.y += MAX_GROND_SLIDE_TIME;

			int dmg = calcItemDamage(FormulaTable.theOne.groundStingBaseDmg);
			// The base lifetime is 3. Above the level power it is extended by the rate; for
			// example, a rate of 0.5 gives 3 + 1.5 = 4.5.
			float time = 3;
			if(getTotalItemATKPowerLimit(true) > FormulaTable.theOne.groundSting_LevelPower)
				time += time * FormulaTable.theOne.groundStingExtTimeRate;
			int gate = FormulaTable.theOne.groundStingHurtGate;

			GroundSting gs = (GroundSting) Game.theOne.curStage.createObj(SID.GROUND_STING);
			gs.bFaceRight = this.bFaceRight;
			// Unity's integer Random.Range excludes its upper bound, so this draws 14, 15 or 16.
			gs.init(dmg, gate, time, UnityEngine.Random.Range(14, 17), src);

			if(useItemSlot.curStack <= 0) {
				itemBag.bUpdateUI = true;
				return;
			}
			if(bFullItem == false)
				decItemCount(useItemSlot);


			GroundSting gs1 = (GroundSting) Game.theOne.curStage.createObj(SID.GROUND_STING);
			gs1.bFaceRight = this.bFaceRight;
			gs1.init(dmg, gate, time, UnityEngine.Random.Range(9, 13), src);

			if(useItemSlot.curStack <= 0) {
				itemBag.bUpdateUI = true;
				return;
			}
			if(bFullItem == false)
				decItemCount(useItemSlot);


			GroundSting gs2 = (GroundSting) Game.theOne.curStage.createObj(SID.GROUND_STING);
			gs2.bFaceRight = this.bFaceRight;
			gs2.init(dmg, gate, time, UnityEngine.Random.Range(5, 8), src);

			itemBag.bUpdateUI = true;
		}
			
		/// <summary>
		/// Launches a fly bone from the throw point with an initial velocity of 8 horizontally in
		/// the facing direction and 30 upward.
		/// </summary>
		void _throwFlyBoneGround() { 

			FlyBone fb = (FlyBone) Game.theOne.curStage.createObj(SID.FLY_BONE);

			Point src = getThrowBombPos();
			Point speed = new Point(bFaceRight ? 8 : -8, 30);

			int dmg = calcItemDamage(FormulaTable.theOne.flyBoneBaseDmg);
			fb.init(this, dmg, FormulaTable.theOne.flyBoneHurtGate, src, speed);

			itemBag.bUpdateUI = true;
		}

		/// <summary>
		/// Counts down on every call and spawns a dagger only when the counter reaches zero. It
		/// then resets the counter to 8, so a dagger fires on every eighth call.
		/// </summary>
		public void doThrowDagger77Ground() { 
			daggerCounter--;
			   if(daggerCounter>0)
				   return;

			// An integer Range whose bounds are equal returns that bound, so the counter always
			// restarts at 8.
			daggerCounter = UnityEngine.Random.Range(8, 8);
			Dagger dag = (Dagger) Game.theOne.curStage.createObj(SID.DAGGER);

			Point src = centerPos;
			src.x += bFaceRight ? 1.0f : -1.0f;
			src.y += MAX_GROND_SLIDE_TIME;
			Point dest = src;

			if(bFaceRight)
				dest.shift(60, 0);
			else
				dest.shift(-60, 0);

			dag.bFaceRight = this.bFaceRight;

            int dmg = STD_ARROW_ID;
            // Damage is the item damage scaled from STD_ARROW_ID and then halved by integer
            // division; the hurt gate is also halved. For example, 25 becomes 12.
            dmg = calcItemDamage(dmg);
            dmg /= 2;
            int gate = FormulaTable.theOne.daggerHurtGate/2;

			dag.init(this, dmg, 30.0f, gate, 1.0f, src, dest,
				"Obj/Dagger/HeroDagger", 
				"DaggerBody", 
				"Obj/Dagger_explode", 
				Hero.vMonsterID);
			itemBag.bUpdateUI = true;
        }

		/// <summary>
		/// Spawns an oil bottle 2.5 units ahead of and 1.7 below the top point. Crossing the
		/// oil-bottle power threshold turns on its extended flag.
		/// </summary>
		void _throwOilBottle() { 

			int dmg0 = calcItemDamage( FormulaTable.theOne.oilBottleBaseDmg );

			bool bExt = false;
			if(getTotalItemATKPower(true) > FormulaTable.theOne.oilBottle_LevelPower)
				bExt = true;
			
			OilBottle botle = (OilBottle) Game.theOne.curStage.createObj(SID.OIL_BOTTLE);

			Point src = topPos;
			src.x += bFaceRight ? + 2.5f : -2.5f;
			src.y -= 1.7f;
			Point dest = src;

			botle.bFaceRight = this.bFaceRight;
			botle.init(this, dmg0, bExt, src, dest);
			itemBag.bUpdateUI = true;
		}
			
		/// <summary>
		/// Falls back to the oil-bottle slot when no slot is selected. It spends one unit unless
		/// the bag is full, and aborts without throwing on an empty slot or stack.
		/// </summary>
		void doNotifyThrowOilBottle() { 

			if(useItemSlot == null) {
				useItemSlot = itemBag.getItemSlotID(ITEM_ID_OIL_BOTTLE);
				if(useItemSlot == null)
					return;
			}
			if(useItemSlot.baseItem == null)
				return;
			if(useItemSlot.curStack <= 0)
				return;
			if(bFullItem == false)
				decItemCount(useItemSlot);

			this._throwOilBottle();
		}

		/// <summary>
		/// Gives the dagger damage and a speed of 30. When the integer-truncated attack power is
		/// strictly above the threshold, the speed is multiplied; for example, a rate of 1.5 gives
		/// 45.
		/// </summary>
		void getDaggerDmgSpeedRate(out int dmg, out float speed) {
			dmg = calcItemDamage(FormulaTable.theOne.daggerBaseDmg);
			speed = 30.0f;
			if((int)getTotalItemATKPower(true) > FormulaTable.theOne.dagger_LevelPower)
				speed *= FormulaTable.theOne.dagger_PowerSpeedRate;
		}

		/// <summary>
		/// Same rule as the dagger with a base speed of 15 and the multi-dagger threshold and rate.
		/// </summary>
		void getMultiDaggerDmgSpeedRate(out int dmg, out float speed) {
			dmg = calcItemDamage(FormulaTable.theOne.multiDaggerBaseDmg);
			speed = 15f;
			if((int)getTotalItemATKPower(true) > FormulaTable.theOne.multiDagger_LevelPower)
				speed *= FormulaTable.theOne.multiDagger_PowerSpeedRate;
		}

		/// <summary>
		/// The airborne dagger throw spends a unit and launches from the world position of the
		/// "Bip001 Prop2" bone rather than from the body centre. A unit is spent even when the slot
		/// holds another item, but a dagger spawns only for the dagger ID.
		/// </summary>
		void doNotifyThrowDaggerAir(Stage stage) {

			if(useItemSlot == null) {
				useItemSlot = itemBag.getItemSlotID(ITEM_ID_DAGGER);
				if(useItemSlot == null)
					return;
			}
			if(useItemSlot.baseItem == null)
				return;
			if(useItemSlot.curStack <= 0)
				return;
			if(bFullItem == false)
				decItemCount(useItemSlot);

			if(useItemSlot.baseItem.ID == ITEM_ID_DAGGER) { 
				
				Dagger dag = (Dagger) stage.createObj(SID.DAGGER);

				GameObject kknife = aniObj.getGO("Bip001 Prop2");
				Point src = new Point(kknife.transform.position.x, kknife.transform.position.y);
				Point dest = src;

				if(bFaceRight)
					dest.shift(60, 0);
				else
					dest.shift(-60, 0);


				dag.bFaceRight = this.bFaceRight;

				int dmg = 0;
				float speed = 30.0f;

				getDaggerDmgSpeedRate(out dmg, out speed);

				dag.init(this, dmg, speed, FormulaTable.theOne.daggerHurtGate, 1.0f, src, dest,
					"Obj/Dagger/HeroDagger", 
					"DaggerBody", 
					"Obj/Dagger_explode",
					vMonsterID);
			}
			itemBag.bUpdateUI = true;
		}

		/// <summary>
		/// The hand point sits 3 units ahead in the facing direction and 4 above pos.
		/// </summary>
		public Point getSpellHandPos() { 

			Point p = pos;

			if(bFaceRight)
				p.x += 3;
			else 
				p.x -= 3;

			p.y += 4;
			return p;
		}

		/// <summary>
		/// The throw point sits 2 units ahead in the facing direction and 4 above pos; the bomb and
		/// fly bone throws start here.
		/// </summary>
		public Point getThrowBombPos() { 

			Point p = pos;
			
			if (bFaceRight)
				p.x += 2;
			else
				p.x -= 2;

			p.y += 4;
			return p;
		}

		/// <summary>
		/// Spawns a bomb at the throw point with an upward launch speed of 14. Its extended flag is
		/// set when the limited item attack power exceeds the bomb threshold.
		/// </summary>
		void _throwBombGround() { 

			Bomb b = (Bomb) Game.theOne.curStage.createObj(SID.BOMB);

			Point src = getThrowBombPos();
			Point speed = new Point(bFaceRight ? STD_ARROW_ID : -20, 14);

			int dmg = calcItemDamage (FormulaTable.theOne.bombBaseDmg);

			bool bExt = false;
			if(getTotalItemATKPowerLimit(true) > FormulaTable.theOne.bomb_LevelPower)
				bExt = true;

			b.init(this, dmg, bExt, FormulaTable.theOne.bombHurtGate, src, speed);
			itemBag.bUpdateUI = true;
		}

		/// <summary>
		/// Central throw dispatcher: it resolves the slot (falling back to daggers) and spends one
		/// unit. It then calls the matching _throw method for the item ID, and unlisted IDs throw
		/// nothing.
		/// </summary>
		void doNotifyThrowItem() { 

			if(useItemSlot == null) { 
				useItemSlot = itemBag.getItemSlotID(ITEM_ID_DAGGER);
				if(useItemSlot == null)
					return;
			}
			
			if(useItemSlot.baseItem == null)
				return;
			
			// Fly bones skip both the stack check and the decrement, so they can be thrown with an
			// empty stack.
			if(useItemSlot.baseItem.ID != ITEM_ID_OIL_FLY_BONE) { 			
				if(useItemSlot.curStack <= 0)
					return;
				if(bFullItem == false)
					decItemCount(useItemSlot);
			} 

			if(useItemSlot.baseItem.ID == ITEM_ID_DAGGER) {
				_throwDaggerGround ( );
			} 
			else if(useItemSlot.baseItem.ID == ITEM_ID_POISON_STING) {
				_throwPoisonSting();
			}
			else if(useItemSlot.baseItem.ID == ITEM_ID_MULTI_DAGGER) {
				_throwMultiDagger();
			}
			else if(useItemSlot.baseItem.ID == ITEM_ID_OIL_BOTTLE) { 
				_throwOilBottle();
			} 
			else if(useItemSlot.baseItem.ID == ITEM_ID_BOMB) {
				_throwBombGround ( );
			}
			else if(useItemSlot.baseItem.ID == ITEM_ID_OIL_FLY_BONE) { 
				_throwFlyBoneGround();
			}
			else if(useItemSlot.baseItem.ID == ITEM_ID_GROUND_STING) { 
				_throwGroundSting();
			}
			else if(useItemSlot.baseItem.ID == ITEM_ID_BLOOD_BOMB) { 
				_throwBloodBomb();
			}
			else if(useItemSlot.baseItem.ID == ITEM_ID_QUICK_SAVE) { 
				_throwQuickSave();
			}
		}

		void doNotifyItem400(Stage stage) { 

			if(useItemSlot == null) { 
				useItemSlot = itemBag.getItemSlotID(400);
				if(useItemSlot == null)
					return;
			}
		}

		void doNotifyItem401(Stage stage) { 

			if(useItemSlot == null) { 
				useItemSlot = itemBag.getItemSlotID(401);
				if(useItemSlot == null)
					return;
			}
		}

		/// <summary>
		/// Resolves slot 402 when none is selected and, if the slot has an item, starts that item's
		/// spell through itemSpellMan.
		/// </summary>
		void doNotifyItem402(Stage stage) { 

			if(useItemSlot == null) { 
				useItemSlot = itemBag.getItemSlotID(402);
				if(useItemSlot == null)
					return;
			}

			if(useItemSlot.baseItem == null)
				return;

			itemSpellMan.beginItemSpell(useItemSlot, this);
		}
		/// <summary>
		/// vBoneName is indexed by the enum value, so BONE values must stay aligned with that
		/// array.
		/// </summary>
		public GameObject getBone(BONE bone) { 
			return aniObj.getGO(this.vBoneName [(int)bone]);
		}
		/// <summary>
		/// Only x and y of the bone's world position are kept; z is dropped.
		/// </summary>
		public Point getBonePos(BONE bone) { 
			GameObject go = getBone(bone);
			return new Point(go.transform.position.x, go.transform.position.y);
		}
		void doNotifySpell(AE_Notify notify, StageInfo info) { 


		}
		/// <summary>
		/// Fires one or more arrows for a shoot notify. It spends arrows with decCurArrowBullet,
		/// works out the angle, count and penetration from the notify text, and builds damage from
		/// the total attack times a summed rate. It then spawns one FallArrow per arrow, fanning
		/// the extra ones around the main angle.
		/// </summary>
		void doNotifyShoot(StageInfo info, string notifyText) {

			Talribex.Item.ItemSlot slot = getCurWeapon();
			if(slot == null)
				return;
			if(slot.baseItem == null)
				return;

			ItemNight arrow = decCurArrowBullet((ItemNight) slot.baseItem);
			// Restarting the clock on each shot means arrow restoration, advanced in doNotify,
			// waits until the shooter pauses.
			restoreArrowClock.restart();

			Point src = new Point(bFaceRight ? 38 : -38, 6);
			float radian = 0.0f;
			// The starting angle follows the body's previous Z rotation, scaled by
			// MAX_GROND_SLIDE_TIME when positive and by 0.85 otherwise.
			if(preBodyRotateDegreeZ > 0)
				radian = Talribex.Math.degreeToRad(preBodyRotateDegreeZ*MAX_GROND_SLIDE_TIME);
			else
				radian = Talribex.Math.degreeToRad(preBodyRotateDegreeZ*0.85f);

            int num             = 1;
            float curWaveRadian = 0f;
            bool bPenetrate     = false;
           
            // Notify text is comma separated. One field adds 2 degrees to the body angle. Two
            // fields replace the angle. Three add a penetrate flag. Five add the arrow count and
            // the fan step angle. Four or more than five fields keep the body angle.
            string[] parts = notifyText.Split(',');
            if(parts.Length < 2)
                radian += Talribex.Math.degreeToRad(2);
            else if(parts.Length == 2)
                radian = Talribex.Math.degreeToRad(Parse.Float(parts[1]));
            else if(parts.Length == 3)
            {
                radian      = Talribex.Math.degreeToRad(Parse.Float(parts[1]));
                bPenetrate  = parts[2] == "貫穿";
            }
            else if(parts.Length == 5)
            {
                radian      = Talribex.Math.degreeToRad(Parse.Float(parts[1]));
                num         = Parse.Int(parts[3]);
                curWaveRadian = Talribex.Math.degreeToRad(Parse.Float(parts[4]));
                bPenetrate  = parts[2] == "貫穿";
            }


            if(actSys.curAct.name == "集中射擊/射出/二階")
            {
                num = accuDodgeShotCount;
            }

            bool bTrack = false;
            // Tracking comes from the bow skill 9 unlock, but penetrating shots never track.
            if (skillTree.getBowSKill9Enable())
                bTrack = true;
            if(bPenetrate)
                bTrack = false;
            FallArrow fallArrow = (FallArrow) info.stage.createObj(SID.FALL_ARROW);
			fallArrow.bPlayHitSound = true;
			fallArrow.bShootByHero = true;
			fallArrow.setDefZ(this.defZ);
			fallArrow.setHitTarget(Hero.vMonsterID);
            
            // Base damage is the current total attack plus the arrow's attack at the weapon level.
            // Weapon 139 with the standard arrow adds 10 percent; for example, 50 becomes 55.
            int damage = (int) (getCurTotalATK() + arrow.getAttrValue(AttrEffect.SUB.ATK, this.getCurWeaponLevel()));
			if(getCurWeaponItemID() == 139 && curArrowID == STD_ARROW_ID)
				damage += (int)(damage * 0.10f);

            float damRate  = 1f;
			// In the second stage of the focus shot, the count comes from accuDodgeShotCount and
			// the rate from bow skill 8. At bow skill 0 level 2 or higher, 2 shots multiply the
			// rate by 1.1 and 3 or more by 1.21. The count is then reset to 1 for the next use.
			if(actSys.curAct.name == "集中射擊/射出/二階") { 
				num = this.accuDodgeShotCount;
				damRate = skillTree.getBowSKill8DmgRate();
                if(skillTree.getSkillLevel(SkillTree.GROUP.BOW, 0) >= 2) {
                    if(num == 2)
                        damRate *= 1.1f;
                    else if(num >= 3)
                        damRate *= 1.21f;
                }
				this.accuDodgeShotCount = 1;
			}

            // The rate bonuses are additive: an exhaustion bonus, the airborne dodge-shot bonus,
            // the overlap act's atkRate minus 1 (so 1.3 adds 0.3) and a buff-based bonus.
            damRate += getExhaustedATKRate();
            
            
            if(actSys.curAct.name.IndexOf("空中迴避射擊") >=0)
            {
                damRate += skillTree.getBowSkill2DamageRate();
            }
			if(actSys.curAct.checkName(this.vActName001)) { 
				AE_Overlap ao = actSys.curAct.getAE_Overlap() as AE_Overlap;
				if(ao != null) { 
					damRate += (ao.atkRate-1);
				}
			}

            damRate += buffEffectman.getDiffDmgRateOnMonster(this);

            // Bleed overrides burn when the weapon has both, and a fire arrow forces the buff
            // damage to 4. Armor penetration sums the weapon's level hurt gate and the arrow's
            // hurt gate.
            int burnDamage = 0;
            int preventArmor = 0;
            Talribex.Item.ItemSlot curSlot = getCurWeapon();
            if(curSlot != null) { 
                if(curSlot.baseItem != null)
                    preventArmor += (int)curSlot.getLevelAttribValue(AttrEffect.SUB.ATK_HURT_GATE);
		        ItemExt itemExt = curSlot.itemExt as ItemExt;
		        if(itemExt.isATKBurn()) { 
			        burnDamage = getBurnDamage(this);
		        }
		        if(itemExt.isATKBleed()) {
			        burnDamage = getBleedDamage(this);
		        }
                if(arrow.ID == FIRE_ARROW_ID)
                    burnDamage = 4;

                if(burnDamage > 0)
                    fallArrow.setBuffDamage(burnDamage);
            }

			if(arrow != null)
            {
				preventArmor += (int)arrow.getAttrValue(AttrEffect.SUB.ATK_HURT_GATE, 0);
            }

            // The rate multiplies the damage before the stored be-hurt bonus is added. That bonus
            // is added once and cleared, so only the first arrow of a volley gets it.
            damage = (int) (damage * damRate);

			if(attackBeHurtDamage > 0) { 
				damage += this.attackBeHurtDamage;
				this.attackBeHurtDamage = 0;
			}

			if(bPenetrate) { 
				fallArrow.enablePenetrate();
			}
			
			// The aim vector has length 70 along the angle, and its x is mirrored for a
			// left-facing hero. Arrows leave from the bowstring bone, 0.28 lower and shifted one
			// unit forward during vActName004.
			src = new Point(70 * Mathf.Cos(radian), 70 *Mathf.Sin(radian));
			if(bFaceRight == false)
				src.x = -src.x;
			Point src2 = equipMesh.getStringBonePos();
			src2.y -= 0.28f;

            bool noFriction = bPenetrate;
			float dir = this.bFaceRight ? 1 : -1;
			if(actSys.checkAct(vActName004))
				src2.x += dir; 

			// The explosion effect depends on the arrow ID: the fire bullet uses a shock wave, IDs
			// 25 and BULLET_26_ID_ use a rock burst, and all others use the default arrow burst.
			string explodeID = "";
			if(arrow.ID == FIRE_BULLET_ID)
				explodeID = "Obj/Explosive/BombShockWave_forArrow27";
			else if(arrow.ID == 25 || arrow.ID == BULLET_26_ID_) { 
				explodeID = "Obj/Arrow/SkeletonRock_explode";
			} else { 
				explodeID = "Obj/Arrow/SkeletonArrow_explode";
			}

			string arrowImgID = "Equipments/Weapons/Arrow" + arrow.ID;

            if(bPenetrate)
            {
                fallArrow.initShift(this, src2, src, arrowImgID, explodeID, noFriction);
            }
            else
            {
                if(bTrack == true) {
				    fallArrow.initTrack(this, src2, src, arrowImgID, explodeID, noFriction);
                }
                else { 
				    fallArrow.init(this, src2, src, arrowImgID, explodeID, noFriction);
                }
            }

			fallArrow.setDamage(damage, preventArmor, arrow, getCurWeapon());

            // Extra arrows alternate around the main angle with a widening offset. With step w,
            // arrow 1 gets +w, arrow 2 gets −w, arrow 3 gets +2w and arrow 4 gets −2w, which gives
            // a symmetric fan.
            float incWaveRadian = curWaveRadian;
			for(int i = 1; i < num; i++) { 

				// Each extra arrow spends another arrow and may change its image and explosion if
				// the spent arrow differs. Damage and armor penetration stay as computed for the
				// first arrow.
				arrow = decCurArrowBullet((ItemNight) slot.baseItem);

				arrowImgID = "Equipments/Weapons/Arrow" + arrow.ID;

				float rad1 = 0.0f;
				if(i%2==1 ) { 
					rad1 = radian + incWaveRadian;
				} else { 
					rad1 = radian - incWaveRadian;
					incWaveRadian += curWaveRadian;
				}

				src = new Point(70 * Mathf.Cos(rad1), 70 *Mathf.Sin(rad1));
				if(bFaceRight == false)
					src.x = -src.x;

				
				fallArrow = (FallArrow) info.stage.createObj(SID.FALL_ARROW);
				fallArrow.bPlayHitSound = true;
				fallArrow.bShootByHero = true;
				fallArrow.setDefZ(this.defZ);

				if(bPenetrate) { 
					fallArrow.enablePenetrate();
				}

				fallArrow.setHitTarget(Hero.vMonsterID);

					if(arrow.ID == FIRE_BULLET_ID)
						explodeID = "Obj/Explosive/BombShockWave_forArrow27";
					else if(arrow.ID == 25 || arrow.ID == BULLET_26_ID_) { 
						explodeID = "Obj/Arrow/SkeletonRock_explode";
					} else { 
						explodeID = "Obj/Arrow/SkeletonArrow_explode";
					}

                if(bPenetrate)
                {
                    fallArrow.initShift(this, src2, src, arrowImgID, explodeID, noFriction);
                }
                else { 

				    if(bTrack == true) {
					    fallArrow.initTrack(this, src2, src, arrowImgID, explodeID, noFriction);
				    }
				    else { 
					    fallArrow.init(this, src2, src, arrowImgID, explodeID, noFriction);
				    }
                }

				fallArrow.setDamage(damage, preventArmor, arrow, getCurWeapon());

				if(burnDamage > 0) { 
					fallArrow.setBuffDamage(burnDamage);
				}
			}
		}

		/// <summary>
		/// Runs per update. It advances the arrow-restore clock until it ends, then pops and
		/// handles every queued notify in order until the queue returns null.
		/// </summary>
		void doNotify(StageInfo info) { 


			if(restoreArrowClock.bEnd == false) { 
				restoreArrowClock.work(info.timeInfo.timePass);
			}

            AE_Notify notify    = actSys.popNotify();
			while(notify != null) { 

				if(notify.info.IndexOf("弓箭射出") >=0) {
					doNotifyShoot(info, notify.info);
				}
				else if(notify.info == "喘氣切換") { 

					// The panting switch starts the panting act only while stamina is exhausted,
					// and restarts the exhaustion clock only if it had already run out.
					if(spState == SP_STATE.EXTHAUSTED) { 
						this.actSys.startAct("喘氣");
						if(exthaustedClock.bEnd)
							exthaustedClock.restart();
					}
				}
                else if(notify.info == "附魔") {
                } else if(notify.info == "施法瞬間") { 

					// At the cast moment, the spell starts only when the selected item is of the
					// SPELL subtype.
					if(useItemSlot != null) {
						ItemNight useItem = (ItemNight) useItemSlot.baseItem;
						if(useItem != null && useItem.sub == ItemNight.SUB.SPELL) { 
							this.itemSpellMan.beginItemSpell(useItemSlot, this);
						}
					}
				}
				else if(notify.info == "物品/使用") {
					doNotifyUseItem(notify, info);
				} 
				else if(notify.info == "投擲/飛刀") { 

					if(useItemSlot != null) {
						ItemNight slotItem = (ItemNight) useItemSlot.baseItem;
						if(slotItem != null) { 
							doNotifyThrowItem();
						}
					}
				}
				else if(notify.info == "投擲/炸藥") { 

					if(useItemSlot != null)
					{
						ItemNight slotItem = (ItemNight) useItemSlot.baseItem;
						if(slotItem != null) { 
							doNotifyThrowItem();
						}
					}
				}
				notify = actSys.popNotify();
			}
		}

		/// <summary>
		/// Steps to the next spell and wraps to WORM when it reaches MAX.
		/// </summary>
		public void switchSpell() { 

			curSpell = (SPELL)((int)curSpell+1);
			if((int)curSpell >= (int) SPELL.MAX)
				curSpell = SPELL.WORM;
		}
		public string getCurSepllName() { 
			return vSpellName[(int)curSpell];
		}
				
		/// <summary>
		/// While the cast-loop act runs, cast time accumulates. The moment it first crosses 2
		/// seconds (previous below 2, current at or above 2), the current effect fades and the
		/// "_Big" variant is attached to the left hand. Leaving every act whose name contains the
		/// cast text fades the effect and resets the timer.
		/// </summary>
		public void doCastSpell(StageInfo info) { 

			this.preCastSpellTime = castSpellTime;

			if(actSys.curAct.name == "施法/循環") { 

				castSpellTime += info.timeInfo.timePass;
				if(preCastSpellTime < 2.0f && castSpellTime >= 2.0f) { 

					castSpellEffectInfo.beginFade(0.1f);

					string effectID = vSpellEffectA[(int)curSpell];
                    if (castSpellTime >= 2.0f)
                        effectID += "_Big";

					castSpellEffectInfo = EffectMan.AddEffectInternal(
						effectID,
						99999.0f, 3.0f, centerPos, -2.0f, EffectInfo.FLIP.NULL);
					castSpellEffectInfo.linkToGO( this.getBone(BONE.L_HAND));
				}
			} 

			if(castSpellEffectInfo != null && actSys.curAct.name.IndexOf("施法")<0) { 
				castSpellEffectInfo.beginFade(0.5f);
				castSpellEffectInfo = null;
				castSpellTime = 0.0f;
			}

		}
        /// <summary>
        /// Removes the wall lines tied to the camera range, if any, before releasing the camera
        /// bound, so no invisible walls are left behind.
        /// </summary>
        public void disableCameraRange(bool bSmooth) {
            if(cameraRangeLG != null) { 
                Game.theOne.curStage.physicMan.delExtLine(cameraRangeLG);
                cameraRangeLG = null;
            }
            Game.theOne.curStage.camera.disablePosRange(bSmooth);
        }

        /// <summary>
        /// Reapplies the camera's current range, which rebuilds its wall lines.
        /// </summary>
        public void enableCameraRange() {

            enableCameraRange(Game.theOne.curStage.camera.posRange);
		}

		public void enableCameraRange(Talribex.Geometry.Rect rect) { 
			enableCameraRange(rect.left, rect.top, rect.right, rect.bottom);
		}

        /// <summary>
        /// The old wall is deleted before a new one is added, so cameraRangeLG always tracks at
        /// most one set of wall lines. The walls use the camera's computed range rectangle, not the
        /// raw arguments.
        /// </summary>
        public void enableCameraRange(float left, float top, float right, float bottom) {

			if(cameraRangeLG != null) { 
				Game.theOne.curStage.physicMan.delExtLine(cameraRangeLG);
				cameraRangeLG = null;
			}
			
            Game.theOne.curStage.camera.enablePosRange(
                new Point(left, top),
                new Point(right, bottom)
            );

            Talribex.Geometry.Rect posRange = Game.theOne.curStage.camera.getPosRangeRect();
            cameraRangeLG = Game.theOne.curStage.physicMan.addExtWall(posRange );
        }
        /// <summary>
        /// Builds walls from the calculated range without binding the camera itself.
        /// </summary>
        public void enableCameraWall(float left, float top, float right, float bottom) {

			if(cameraRangeLG != null) { 
				Game.theOne.curStage.physicMan.delExtLine(cameraRangeLG);
				cameraRangeLG = null;
			}
            Talribex.Geometry.Rect posRange = Game.theOne.curStage.camera.calcPosRange(left, top, right, bottom) ;
            cameraRangeLG = Game.theOne.curStage.physicMan.addExtWall(posRange);
        }

		/// <summary>
		/// Each overlay is created only if its field is null, so repeated calls do not stack
		/// effects. The blind water and blind flash effects share blindEffect, so whichever starts
		/// first blocks the other.
		/// </summary>
		public void addWaterEffect() { 

			if(waterEffect == null) {
				waterEffect = EffectMan.AddEffectInternal(
					"Effect/Enemies/Trapman_WaterSplash",
					3.0f, 3.0f, this.centerPos, -2.0f, EffectInfo.FLIP.NULL);
			}
		}
		public void addBlackEffect() { 

			if(blackEffect == null) {
				blackEffect = EffectMan.AddEffectInternal(
					"Effect/Enemies/Siren/Siren_Ink_Screen",
					2.0f, 2.0f, this.centerPos, -2.0f, EffectInfo.FLIP.NULL);
            }
		}
		public void addBlindWaterEffect() { 

			if(blindEffect == null) {
				blindEffect = EffectMan.AddEffectInternal(
					"Effect/Enemies/SaltWaterMan_BlindEffect",
					3.0f, 3.0f, this.centerPos, -2.0f, EffectInfo.FLIP.NULL);
			}
		}
		public void addBlindFlashEffect() { 

			if(blindEffect == null) {
				blindEffect = EffectMan.AddEffectInternal(
					"Character/SaltWaterFishMan/SaltwaterFishman_skill_D_2",
					5.0f, 5.0f, Game.theOne.curStage.camera.curPos, -2.0f, EffectInfo.FLIP.NULL);
			}
		}

		/// <summary>
		/// Attacks from behind (both facing the same way) always fail to block and deal full
		/// damage. When blocking, stamina pays attackDamage × blockSPRate. If stamina stays
		/// positive, the block succeeds at the full block rate. Otherwise it fails, and the block
		/// rate is scaled by preSP / sp; for example, 30 stamina against a cost of 50 gives 0.6.
		/// </summary>
		public void calcBlockDamage(int attackDamage, out int finalDamage, float blockSPRate, bool bAttackerFaceRight) { 

			if(bFaceRight == bAttackerFaceRight) { 
				blockResult = BLOCK_RESULT.FAIL;
				finalDamage = attackDamage;
				return;
			}
			if(actSys.isBlock()) { 
				int sp = (int)(attackDamage * blockSPRate);
				int preSP = unitAttr.SP.cur;
				unitAttr.SP.add(-sp);

				if(unitAttr.SP.cur > 0) {
					finalDamage = calcBlockDamage(attackDamage, 1.0f);
					blockResult = BLOCK_RESULT.SUCCESS;
					return;
				}
				// 硬直 傷害率
				float rate = (float)preSP / (float) sp;
				finalDamage = calcBlockDamage(attackDamage, rate);
				blockResult = BLOCK_RESULT.FAIL;
				return;
			}
			finalDamage = attackDamage;
			blockResult = BLOCK_RESULT.NOT_BLOCK_ACT;
		}
		/// <summary>
		/// Reduces damage by the total item block rate scaled by spRate. For example, 100 damage
		/// with a rate of 0.5 × 0.6 = 0.3 becomes 70. The result is never below 1.
		/// </summary>
		int calcBlockDamage(int attackDamage, float spRate) { 

			Talribex.Item.ItemSlot curSlot = getCurWeapon();
			if(curSlot != null && curSlot.bEmpty == false) { 

				float blockRate = getTotalItemBlockDamageRate(true) * spRate;
				ItemNight curWeapon = (ItemNight) curSlot.baseItem;
				attackDamage = (int)(attackDamage * (1.0f - blockRate));
			}
			
			if(attackDamage <= 0)
				attackDamage = 1;
			return attackDamage;
		}

		/// <summary>
		/// While holding up and standing or idle near a high floor, it probes a point 2 ahead and 2
		/// above. If the floor found there slopes upward in the facing direction, it keeps the
		/// uphill-run act.
		/// </summary>
		void doWalkUp(StageInfo info) { 
			
			if(hitGroundInfo.highFloor == null)
				return;
			KeyMan keyMan = (KeyMan) info.keyMan;
			if(keyMan == null)
				return;
			if(keyMan.isDown(KeyMan.CMD.UP) == false)
				return;
			if(actSys.curAct.name == "站立" || 
				actSys.curAct.name == "站立接發呆" ||
				actSys.curAct.name == "發呆" ) { 
				
				Point p = pos;
				p.y += 2;
				if(bFaceRight)
					p.x += 2;
				else
					p.x -= 2;
				
				Point hitPos = new Point(0,0);
				Floor floor = info.physicMan.getGroundPlatform(p, -2.0f, ref hitPos);
				if(floor != null && floor.line.bHorz == false) { 
					
					// 往右邊走

					if(bFaceRight) {
						if(floor.line.p1.x > pos.x &&
						  floor.line.p2.y > floor.line.p1.y) {
							actSys.keepAct("上坡跑步");
						}
					} else { 
						if(floor.line.p2.x < pos.x &&
							floor.line.p2.y < floor.line.p1.y) { 
							actSys.keepAct("上坡跑步");
						}
					}
				} 
			} 
		}
    } // Hero
}
