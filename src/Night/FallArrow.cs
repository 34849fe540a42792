/*
 * Arrows shot by heroes or monsters. An init variant picks the flight (free fall, shift or track),
 * sets facing from the horizontal force and turns on head direction. Damage, armor break and burn
 * amount are set beforehand. onHitTarget applies them: heroes take defense-reduced HP loss and a
 * knockback, and other actors go through the AI arrow damage path, which decides whether a hurt
 * reaction plays. onTimeUp only flags the arrow for deletion.
 */
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Item;
using Talribex.SideScroller;

namespace Night
{
	// 箭 (英雄與怪物射的): 拋物線 (init), 直線 (initShift) 或追蹤 (initTrack) 飛行, 打中目標扣血
	public class FallArrow : FlyObj
	{
		const string DEF_PREFAB_NAME = "Obj/Arrow/SkeletonArrow";
		const string DEF_EXPLODE_NAME = "Obj/Arrow/SkeletonArrow_explode";
		const int DEF_DAMAGE = 30;

		public bool bPlayHitSound;
		public bool bShootByHero;
		public float hurtTime = 0.5f;
		public bool bNoHurt;

		/// <summary>
		/// Starts at the 30 default, so monster arrows that never call setDamage still hurt.
		/// </summary>
		int damage = DEF_DAMAGE;
		int preventArmor;
		int buffDamage;

		public FallArrow()
		{
			vTargetTypeID = new int[] { SID.HERO };
			defZ = -4.0f;
			mRecordMode = RecordMode.BLUE;

			targetCollideBit = 0x04 + 0x01;
			bNoWriteEditor = true;
			bFaceRight = true;
		}

		public void setDefZ(float z)
		{
			defZ = z;
		}

		public void setHitTarget(int[] vTargetSID)
		{
			vTargetTypeID = vTargetSID;
		}

		// 打中時再加上的燒傷 (或流血) 傷害
		public void setBuffDamage(int _buffDamage)
		{
			buffDamage = _buffDamage;
		}

		// 英雄的箭: 傷害, 破韌, 射出的箭與所用的弓
		public void setDamage(int _damage, int _preventArmor, ItemNight arrow, ItemSlot weapon)
		{
			// Only the damage and armor break values are kept from these arguments.
			damage = _damage;
			preventArmor = _preventArmor;
		}

		public void init(Talribex.SideScroller.StageObj attacker, Point initPos, Point initForce)
		{
			init(attacker, initPos, initForce, DEF_PREFAB_NAME);
		}

		public void init(Talribex.SideScroller.StageObj attacker, Point initPos, Point initForce, string prefabName)
		{
			init(attacker, initPos, initForce, prefabName, DEF_EXPLODE_NAME, false);
		}

		// noFriction: 不受重力, 直直飛
		public void init(Talribex.SideScroller.StageObj attacker, Point initPos, Point initForce, string prefabName, string explodeName, bool noFriction)
		{
			// The arrow faces right only for a positive horizontal force; a force with x == 0
			// leaves it facing left.
			bFaceRight = initForce.x > 0;
			// The last argument is 0 when noFriction is set and 1 otherwise.
			initFreeFall(attacker, prefabName, explodeName, initPos, initForce, noFriction ? 0 : 1);
			enableHeadDir("obj");
		}

		public void initShift(Talribex.SideScroller.StageObj attacker, Point initPos, Point initForce, string prefabName, string explodeName, bool noFriction)
		{
			bFaceRight = initForce.x > 0;
			initShift(attacker, prefabName, explodeName, initPos, initForce, noFriction ? 0 : 1);
			enableHeadDir("obj");
		}

		public void initTrack(Talribex.SideScroller.StageObj attacker, Point initPos, Point initForce, string prefabName, string explodeName, bool noFriction)
		{
			bFaceRight = initForce.x > 0;
			initTrack(attacker, prefabName, explodeName, initPos, initForce, noFriction ? 0 : 1);
			enableHeadDir("obj");
		}

		public override bool onHitTarget(StageObj so)
		{
			StageActObj sao = so as StageActObj;
			// Non-actors and actors without unit attributes take no damage, but the method still
			// returns true.
			if (sao == null || sao.unitAttr == null)
			{
				return true;
			}
			// True when target and arrow face opposite ways: an arrow flying right (bFaceRight
			// true) that meets a target facing left hits its front.
			bool bHurtFront = sao.bFaceRight != bFaceRight;
			if (sao is Hero)
			{
				Hero hero = (Hero)sao;
				// Damage is cut by the hero's total defense rate and truncated: 30 damage at rate
				// 0.25 gives (int)22.5 = 22.
				hero.dmgHP_Hero((int)(damage * (1.0f - hero.getTotalDEFRate(true))), LOST_HP.HIT, preventArmor, true);
				if (!bNoHurt)
				{
					hero._beHitHero(this, 0, AE_Overlap.HURT.NORMAL_BACK, new Point(1, 0), hurtTime, preventArmor, bHurtFront);
				}
			}
			else
			{
				bool bHurtGateBreak = false;
				// The callee sets bHurtGateBreak; the hurt reaction below plays only when it comes
				// back true and bNoHurt is off.
				sao.onOverlapDamageAI_Arrow(damage, preventArmor, bHurtFront, null, sao, AE_Overlap.HURT.NORMAL_BACK, ref bHurtGateBreak);
				if (!bNoHurt && bHurtGateBreak)
				{
					sao._beHitAI(this, AE_Overlap.HURT.NORMAL_BACK, new Point(1, 0), hurtTime, preventArmor, bHurtFront);
				}
			}
			// Burn is added to heroes and other actors alike, after the hit damage.
			if (buffDamage > 0)
			{
				sao.addBurnEffect(buffDamage);
			}
			if (bPlayHitSound)
			{
				DamageSound.theOne.play(8, 1);
			}
			return true;
		}

		public override void onTimeUp(StageInfo info)
		{
			bNeedDelete = true;
		}
	}
}
