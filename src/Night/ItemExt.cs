/*
 * Holds the per-item state an equipped item carries: a level, a kill count, a link to a spell's
 * cooldown for spell items, and an element/enchant pair. UpdateFormula fills static effect tables
 * from FormulaTable.theOne, and reApplyEnchant points mapAttrEffect at the table slot chosen by
 * element, weapon or armor, and enchant index. The query methods then read effects through that
 * reference, scaled by the base item's getPosEnchantRate. UpdateFormula must run before enchants
 * are resolved, or the slots are still null and the item shows no enchant effects. write and read
 * store the state in a versioned binary layout.
 */
using UnityEngine;

using Talribex;
using Talribex.IO;

namespace Night
{
	public class ItemExt : Talribex.Item.ItemExt
	{
		/// <summary>
		/// A and B double as indices 0 and 1 into every two-slot table below; NULL means no enchant
		/// and is never used as an index.
		/// </summary>
		public enum ENCHANT
		{
			NULL = -1,
			A = 0,
			B,
			COUNT,
		}

		/// <summary>
		/// Each name array is indexed by ENCHANT, and its strings are text keys that getPreName
		/// looks up through TextTrans.Find.
		/// </summary>
		static public string[] vFireEnchantWeapon = { "炙熱", "縱火" };
		static public string[] vFireEnchantArmor = { "隔熱", "熔岩" };

		/// <summary>
		/// Effect tables are shared by every ItemExt and hold null until UpdateFormula runs.
		/// </summary>
		static private AttrEffectGroup[] vFireWeapon = new AttrEffectGroup[2];
		static private AttrEffectGroup[] vFireArmor = new AttrEffectGroup[2];

		static public string[] vBloodEnchantWeapon = { "嗜血", "巨人" };
		static public string[] vBloodEnchantArmor = { "止血", "長壽" };

		static private AttrEffectGroup[] vBloodWeapon = new AttrEffectGroup[2];
		static private AttrEffectGroup[] vBloodArmor = new AttrEffectGroup[2];

		static public string[] vThunderEnchantWeapon = { "麻痺", "突襲" };
		static public string[] vThunderEnchantArmor = { "絕緣", "昇華" };

		static private AttrEffectGroup[] vThunderWeapon = new AttrEffectGroup[2];
		static private AttrEffectGroup[] vThunderArmor = new AttrEffectGroup[2];

		static public string[] vPoisonEnchantWeapon = { "腐敗", "侵蝕" };
		static public string[] vPoisonEnchantArmor = { "不朽", "調節" };

		static private AttrEffectGroup[] vPoisonWeapon = new AttrEffectGroup[2];
		static private AttrEffectGroup[] vPoisonArmor = new AttrEffectGroup[2];

		static public string[] vIceEnchantWeapon = { "結霜", "凝聚" };
		static public string[] vIceEnchantArmor = { "禦寒", "刺骨" };

		static private AttrEffectGroup[] vIceWeapon = new AttrEffectGroup[2];
		static private AttrEffectGroup[] vIceArmor = new AttrEffectGroup[2];

		static public string[] vCurseEnchantWeapon = { "不幸", "災禍" };
		static public string[] vCurseEnchantArmor = { "狂信", "苦行" };

		static private AttrEffectGroup[] vCurseWeapon = new AttrEffectGroup[2];
		static private AttrEffectGroup[] vCurseArmor = new AttrEffectGroup[2];

		/// <summary>
		/// Rebuilds every effect table from the current FormulaTable values. Slot 0 of each weapon
		/// table carries the on-hit ATK_* effect with DISP.NO, which the isATK* checks test for,
		/// and the curse slot-1 groups hold two effects each. Items that already hold a group keep
		/// the old one until reApplyEnchant runs again.
		/// </summary>
		static public void UpdateFormula()
		{
			vFireWeapon[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_BURN, FormulaTable.theOne.vFireEnchantWeapon[0], AttrEffect.DISP.NO));
			vFireWeapon[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ITEM_ATK_POWER, FormulaTable.theOne.vFireEnchantWeapon[1], AttrEffect.DISP.VALUE));
			vFireArmor[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.FIRE_RESIST, FormulaTable.theOne.vFireEnchantArmor[0], AttrEffect.DISP.VALUE));
			vFireArmor[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.REFLECT_ATK, FormulaTable.theOne.vFireEnchantArmor[1], AttrEffect.DISP.VALUE));

			vBloodWeapon[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_BLEED, FormulaTable.theOne.vBloodEnchantWeapon[0], AttrEffect.DISP.NO));
			vBloodWeapon[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_MAX_HP, FormulaTable.theOne.vBloodEnchantWeapon[1], AttrEffect.DISP.RATE));
			vBloodArmor[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.BLOOD_RESIST, FormulaTable.theOne.vBloodEnchantArmor[0], AttrEffect.DISP.RATE));

			vBloodArmor[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.HP_RATE, FormulaTable.theOne.vBloodEnchantArmor[1], AttrEffect.DISP.RATE));

			vThunderWeapon[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_THUNDER, FormulaTable.theOne.vThunderEnchantWeapon[0], AttrEffect.DISP.NO));
			vThunderWeapon[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.BACKSTAB_EXTRA_ATK, FormulaTable.theOne.vThunderEnchantWeapon[1], AttrEffect.DISP.RATE));
			vThunderArmor[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.THUNDER_RESIST, FormulaTable.theOne.vThunderEnchantArmor[0], AttrEffect.DISP.VALUE));
			vThunderArmor[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.NEGATIVE_EFFECT_REDUCE, FormulaTable.theOne.vThunderEnchantArmor[1], AttrEffect.DISP.RATE));

			vPoisonWeapon[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_POISON, FormulaTable.theOne.vPoisonEnchantWeapon[0], AttrEffect.DISP.NO));
			vPoisonWeapon[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_HURT_GATE, FormulaTable.theOne.vPoisonEnchantWeapon[1], AttrEffect.DISP.VALUE));
			vPoisonArmor[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.POISON_RESIST, FormulaTable.theOne.vPoisonEnchantArmor[0], AttrEffect.DISP.VALUE));
			vPoisonArmor[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.HURT_GATE, FormulaTable.theOne.vPoisonEnchantArmor[1], AttrEffect.DISP.VALUE));

			vIceWeapon[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_ICE, FormulaTable.theOne.vIceEnchantWeapon[0], AttrEffect.DISP.NO));
			vIceWeapon[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.MAGIC_POWER, FormulaTable.theOne.vIceEnchantWeapon[1], AttrEffect.DISP.VALUE));
			vIceArmor[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ICE_RESIST, FormulaTable.theOne.vIceEnchantArmor[0], AttrEffect.DISP.VALUE));
			vIceArmor[1] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.NO_WEAPON_ATK, FormulaTable.theOne.vIceEnchantArmor[1], AttrEffect.DISP.VALUE));

			vCurseWeapon[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.ATK_CURSE, FormulaTable.theOne.vCurseEnchantWeapon[0], AttrEffect.DISP.NO));
			// The second effect reads its value from a separate FormulaTable field rather than the
			// curse weapon array.
			vCurseWeapon[1] = new AttrEffectGroup(
				new AttrEffect(AttrEffect.SUB.LOW_HP_ATK, FormulaTable.theOne.vCurseEnchantWeapon[1], AttrEffect.DISP.VALUE),
				new AttrEffect(AttrEffect.SUB.POTION_HEAL_RATE, FormulaTable.theOne.curseEnchantWeapon1_C, AttrEffect.DISP.RATE));
			vCurseArmor[0] = new AttrEffectGroup(new AttrEffect(AttrEffect.SUB.CURSE_RESIST, FormulaTable.theOne.vCurseEnchantArmor[0], AttrEffect.DISP.VALUE)); ;
			vCurseArmor[1] = new AttrEffectGroup(
				new AttrEffect(AttrEffect.SUB.LOW_SP_ATK, FormulaTable.theOne.vCurseEnchantArmor[1], AttrEffect.DISP.VALUE),
				new AttrEffect(AttrEffect.SUB.ATK_RATE, FormulaTable.theOne.curseEnchantArmor_1_C, AttrEffect.DISP.RATE));
		}

		/// <summary>
		/// _count is written as a short. level is kept in 0..7 by addLevel, but read loads whatever
		/// was stored.
		/// </summary>
		public short _count;
		public int level = 0;
		private int killEnemyCount = 0;

		/// <summary>
		/// Set only by the constructor, for spell items; while it is null the cooldown methods
		/// report no cooldown.
		/// </summary>
		private ItemSpell itemSpell = null;

		public ENCHANT enchant = ENCHANT.NULL;
		public ItemNight.ELEMENT element = ItemNight.ELEMENT.NULL;

		/// <summary>
		/// Refers to a shared table group rather than a copy; null means no enchant effects apply.
		/// </summary>
		private AttrEffectGroup mapAttrEffect = null;

		public ItemExt(ItemNight baseItem)
		{
			if (baseItem.sub == ItemNight.SUB.SPELL)
				itemSpell = ItemSpellMan.theOne.getSpell(baseItem.ID);
		}

		/// <summary>
		/// Clamped at 7, so a level-7 item stays at 7 (7 becomes 8, then is reset to 7).
		/// </summary>
		public void addLevel()
		{
			this.level++;
			if (this.level > 7)
				this.level = 7;
		}

		/// <summary>
		/// Each isATK* check is false while no enchant group is assigned.
		/// </summary>
		public bool isATKBurn()
		{
			return mapAttrEffect != null && mapAttrEffect.check(AttrEffect.SUB.ATK_BURN);
		}
		public bool isATKBleed()
		{
			return mapAttrEffect != null && mapAttrEffect.check(AttrEffect.SUB.ATK_BLEED);
		}
		public bool isATKPoison()
		{
			return mapAttrEffect != null && mapAttrEffect.check(AttrEffect.SUB.ATK_POISON);
		}
		public bool isATKThunder()
		{
			return mapAttrEffect != null && mapAttrEffect.check(AttrEffect.SUB.ATK_THUNDER);
		}
		public bool isATKCurse()
		{
			return mapAttrEffect != null && mapAttrEffect.check(AttrEffect.SUB.ATK_CURSE);
		}
		public bool isATKIce()
		{
			return mapAttrEffect != null && mapAttrEffect.check(AttrEffect.SUB.ATK_ICE);
		}

		/// <summary>
		/// Returns 0 without an enchant; otherwise the group scales the resist by the base item's
		/// enchant rate.
		/// </summary>
		public float getElementResistValue(ItemNight baseItem, ItemNight.ELEMENT resistElement)
		{
			if (mapAttrEffect == null)
				return 0;
			return mapAttrEffect.getElementResistValue(resistElement, baseItem.getPosEnchantRate());
		}

		/// <summary>
		/// Only a bleed-element armor with enchant A yields a value, read from vBloodArmor[0] and
		/// divided by 100, so a table value of 25 gives 0.25. The caller supplies the rate here,
		/// and UpdateFormula must already have filled vBloodArmor.
		/// </summary>
		public float getItemPotionDropRate(float enchantRate)
		{
			if (element == ItemNight.ELEMENT.BLEED && enchant == ENCHANT.A)
			{
				return vBloodArmor[0].getValue(AttrEffect.SUB.POTION_DROP_RATE, enchantRate) / 100.0f;
			}
			return 0;
		}

		/// <summary>
		/// Items without a spell are always ready.
		/// </summary>
		public bool isCooldownEnd()
		{
			if (this.itemSpell != null && this.itemSpell.isCooldownEnd() == false)
				return false;
			return true;
		}

		/// <summary>
		/// Returns 0 when the item has no spell.
		/// </summary>
		public float getRemainCooldown()
		{
			if (this.itemSpell != null)
				return this.itemSpell.getRemainCooldown();
			return 0.0f;
		}

		/// <summary>
		/// Resolves mapAttrEffect from element, weapon or armor, and enchant; for example ICE on
		/// armor with enchant B selects vIceArmor[1]. A NULL enchant or an element with no table
		/// returns without touching mapAttrEffect, so an earlier group stays. enchant must be 0 or
		/// 1 to index the tables.
		/// </summary>
		public void reApplyEnchant(ItemNight baseItem)
		{
			if (enchant == ENCHANT.NULL)
				return;
			if (element == ItemNight.ELEMENT.FIRE)
			{
				if(baseItem.isWeapon())
					mapAttrEffect = vFireWeapon[(int)enchant];
				else
					mapAttrEffect = vFireArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.BLEED)
			{
				if (baseItem.isWeapon())
					mapAttrEffect = vBloodWeapon[(int)enchant];
				else
					mapAttrEffect = vBloodArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.THUNDER)
			{
				if (baseItem.isWeapon())
					mapAttrEffect = vThunderWeapon[(int)enchant];
				else
					mapAttrEffect = vThunderArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.POISON)
			{
				if (baseItem.isWeapon())
					mapAttrEffect = vPoisonWeapon[(int)enchant];
				else
					mapAttrEffect = vPoisonArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.ICE)
			{
				if (baseItem.isWeapon())
					mapAttrEffect = vIceWeapon[(int)enchant];
				else
					mapAttrEffect = vIceArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.CURSE)
			{
				if (baseItem.isWeapon())
					mapAttrEffect = vCurseWeapon[(int)enchant];
				else
					mapAttrEffect = vCurseArmor[(int)enchant];
			}
		}

		/// <summary>
		/// Sets element and enchant first, because reApplyEnchant reads both fields.
		/// </summary>
		public void applyEnchant(ItemNight baseItem, ItemNight.ELEMENT _element, ENCHANT _enchant)
		{
			this.element = _element;
			this.enchant = _enchant;
			reApplyEnchant(baseItem);
		}
		/// <summary>
		/// Returns an empty string when no enchant group is assigned.
		/// </summary>
		public string getEnchantInfo(ItemNight baseItem, bool bUseDispType)
		{
			if (mapAttrEffect != null)
				return mapAttrEffect.getEnchantInfo(bUseDispType, baseItem.getPosEnchantRate());
			return "";
		}

		/// <summary>
		/// Returns 0 without an enchant; otherwise the group's rate for that attribute at the base
		/// item's enchant rate.
		/// </summary>
		public float getEnchantAttribRate(ItemNight baseItem, AttrEffect.SUB attribSub)
		{
			if (mapAttrEffect != null)
				return mapAttrEffect.getRate(attribSub, baseItem.getPosEnchantRate());
			return 0.0f;
		}
		/// <summary>
		/// Returns 0 without an enchant; otherwise the group's value for that attribute at the base
		/// item's enchant rate.
		/// </summary>
		public float getEnchantAttribValue(ItemNight baseItem, AttrEffect.SUB attribSub)
		{
			float rate = baseItem.getPosEnchantRate();
			if (mapAttrEffect != null)
				return mapAttrEffect.getValue(attribSub, baseItem.getPosEnchantRate());
			return 0.0f;
		}

		/// <summary>
		/// Builds the localized prefix from the name tables, using the same element and
		/// weapon/armor choice as reApplyEnchant. If either field is NULL it returns an empty
		/// string. For an element with no table the empty key is still passed to TextTrans.Find.
		/// </summary>
		public string getPreName(ItemNight baseItem)
		{
			if (element == ItemNight.ELEMENT.NULL || enchant == ENCHANT.NULL)
				return "";
			string keyName = "";
			if (element == ItemNight.ELEMENT.FIRE)
			{
				if (baseItem.isWeapon() == true)
					keyName = vFireEnchantWeapon[(int)enchant];
				else
					keyName = vFireEnchantArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.BLEED)
			{
				if (baseItem.isWeapon() == true)
					keyName = vBloodEnchantWeapon[(int)enchant];
				else
					keyName = vBloodEnchantArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.ICE)
			{
				if (baseItem.isWeapon() == true)
					keyName = vIceEnchantWeapon[(int)enchant];
				else
					keyName = vIceEnchantArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.POISON)
			{
				if (baseItem.isWeapon() == true)
					keyName = vPoisonEnchantWeapon[(int)enchant];
				else
					keyName = vPoisonEnchantArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.THUNDER)
			{
				if (baseItem.isWeapon() == true)
					keyName = vThunderEnchantWeapon[(int)enchant];
				else
					keyName = vThunderEnchantArmor[(int)enchant];
			}
			else if (element == ItemNight.ELEMENT.CURSE)
			{
				if (baseItem.isWeapon() == true)
					keyName = vCurseEnchantWeapon[(int)enchant];
				else
					keyName = vCurseEnchantArmor[(int)enchant];
			}

			return Talribex.Text.TextTrans.Find(keyName);
		}

		/// <summary>
		/// Version 6 layout, in this order: byte version, short count, int level, byte element, int
		/// kill count, int enchant. read must consume fields in the same order.
		/// </summary>
		public override void write(BinWriter io)
		{
			const byte VERSION = 6;
			io.write(VERSION);

			io.write(this._count);
			io.write(this.level);
			io.write((byte)this.element);
			io.write(killEnemyCount);
			io.write((int)enchant);
		}

		/// <summary>
		/// Each newer version appends fields, so a field missing from older data keeps its current
		/// value.
		/// </summary>
		public override void read(BinReader io, Talribex.Item.BaseItem itemNight)
		{
			byte version = 0;
			io.read(out version);
			Debug.Log("ItemExt.read for version : " + version);

			io.read(out this._count);
			Debug.Log("ItemExt.read for version : " + this._count);
			//point to clock
			if (version < 6 && version >= 1)
			{
				if (io.readBool() == true)
				{
					Talribex.Time.Clock clock = new Talribex.Time.Clock(1.0f);
					clock.read(io);
				}
			}
			if (version >= 2)
			{
				io.read(out this.level);
			}
			// The element is stored as one byte, matching the byte cast in write.
			if (version >= 3)
			{
				this.element = (ItemNight.ELEMENT)io.readByte();
			}
			if (version >= 4)
			{
				io.read(out this.killEnemyCount);
			}
			// The enchant is resolved only when the data carries one, and itemNight must be an
			// ItemNight for the cast.
			if (version >= 5)
			{
				this.enchant = (ENCHANT)io.readInt();
				reApplyEnchant((ItemNight)itemNight);
			}

			Debug.Log("ItemExt.read end ");
		}

		/// <summary>
		/// Adds reduceTime to the spell cooldown's current time through addCur, and does nothing
		/// for items without a spell.
		/// </summary>
		public void reduceCooldown(float reduceTime)
		{
			if (itemSpell == null)
				return;

			this.itemSpell.cooldown.addCur(reduceTime);
		}

		public void addKillEnemyCount()
		{
			killEnemyCount++;
		}

		/// <summary>
		/// Gives one point per 100 kills, capped at 969; 250 kills gives 2.5.
		/// </summary>
		public float getKillEnemyATK()
		{
			float baseATK = (float)killEnemyCount / 100.0f;
			if (baseATK > 969)
				baseATK = 969;
			return baseATK;
		}

		/// <summary>
		/// Both overrides do nothing for this item type.
		/// </summary>
		public override void work(Talribex.Item.BaseItem itemNight, float timePass)
		{
		}
		public override void makeGUI()
		{
		}
	}
}
