/*
 * Holds a unit's combat attributes: HP/MP/SP pairs and six point stats kept in the base class
 * arrays, defence rates, resist flags, and a hurt-gate meter that can push a unit into a break
 * state. checkHurtGate adds hurt-gate damage against a threshold of three times the current
 * maximum and raises the break flags. doHurtGateTime counts the break time down and clears the
 * meter after a recovery delay that checkHurtGate chooses. Static conversion rates are shared by
 * all units, edited in makeHeroRuleGUI and saved by writeRule/readRule. read accepts older data by
 * version byte, while write always emits version 11.
 */
using Talribex;
using Talribex.IO;
using Talribex.Editor;
using Talribex.Time;
using Night;
using UnityEngine;

namespace Talribex.UnitAttrib {
public class UnitAttrib : BaseUnitAttrib {
	/// <summary>
	/// Keys for getMaxAttr. COUNT and unlisted values make it return -1.
	/// </summary>
	public enum ATTR {
		HP,			MP,			SP,
		WEAPON_1,
		WEAPON_2,
		WEAPON_3,
		CRIT_RATE,
		CRIT_DMG,
		VS_STRIKE,
		VS_SLASH,       VS_THRUST,
		VS_FIRE,        VS_FROST,       VS_LIGHTNING,
		VS_POISON,      VS_BLEED,
		DROP_RATE,	//掉寶率
		COUNT
	}

	public enum PNT {
		STR,		DEX,		INT,
		FAITH, 		LUCK, 		CON,
		COUNT,
	}

	public enum BODY_TYPE {
		CLOTH,
		SKELETON,
		STEEL,
	}

	public enum HURT_GATE {
		NORMAL,
		SHIELD,
	}	
	
	public enum BASE_ATTR {
		HP,
		MP,
		SP,
		COUNT,
	}
	
	public enum ATTR_PLUS {
		MAX_HP,
		ATK,
		SP_COST,			//技能消SP
		BLOCK_DMG,		//格檔後扣血
		BACKSTAB,			//暗殺傷害
		DMG_MAX_HP,		//最大HP傷害
		ITEM_POWER,		//道具Power
		MAGIC_POWER,		//施法Power
		MAGIC_COOLDOWN,	//施法cooldown

		COUNT,
	}

	private static string[] vBodyName = { "衣服_無", "鋼鐵", "骨頭" };
	
	private static string[] vBreakDmgName = { "一般韌性", " 霸體韌性" };

	public BODY_TYPE	bodyType;

	
	private ItemNight.ELEMENT _natureResist;	//持有的種族抗性的名稱
	private int _natureResistValue;					//持有的種族抗性的值
	private const float lowSPRate = 0.5f;

	public bool bDead {
		get { return HP.cur <= 0; }
	}
	
	public bool bUnDead;
	


	public HURT_GATE	hurtGateType;		// 與攻擊比較吃傷害

	public int		accuHurtGate;	//累計受到的HurtGate, 一過門檻會Break

	public int			_defHurtRate;	//基礎硬直的抗性
	
	/// <summary>
	/// maxDefHurtGate scaled and truncated: 100 × 0.5 gives 50.
	/// </summary>
	public int	_curMAXDefHurtGate {
		get { return (int)(maxDefHurtGate * lowDefHurtGateRate); }
	}


	private const float BREAK_HURT_GATE_RATE = 3.0f;


	/// <summary>
	/// The fraction of the meter still unfilled: with a current max of 100, the limit is 300, and
	/// accuHurtGate 150 gives 1 - 0.5 = 0.5.
	/// </summary>
	public float hurtGateBarRate {
		get {
			float m = _curMAXDefHurtGate * BREAK_HURT_GATE_RATE;
			return 1.0f - (accuHurtGate/m);
		}
	}
	
	public bool bInBreakHurtGate;  	//是否在受創硬直狀態中

	public bool bBreakHurtGateNow;  //是否在受創硬直初期狀態中

	public bool bForceBreakHurtGateNow;  //強制進入Break重創

	private const int ANTI_PIERCE 	= 1;
	private const int ANTI_SLASH 	= 2;
	private const int ANTI_SMASH 	= 4;

	public int smashDefRate;

	public int slashDefRate;

	public int pierceDefRate;

	public int fireDefRate;

	public int iceDefRate;

	public int thunderDefRate;

	public int poisonDefRate;

	public int bleedDefRate;

	/// <summary>
	/// Seven entries. Version 7 data fills only the first six.
	/// </summary>
	public int[]	vElementResist = new int[7];

	/// <summary>
	/// One bonus per ATTR_PLUS value. read zeroes them before loading.
	/// </summary>
	public int[]	vAttribPlus = new int[(int)ATTR_PLUS.COUNT];
	
	public int	baseATKHurtGate = 40;
	
	public int	maxDefHurtGate = 100;
	
	public float lowDefHurtGateRate = 1.0f;

	public int EXP;

	public int money;

	/// <summary>
	/// Bits 0x01, 0x02 and 0x04 hold the no-root, no-charm and no-dizzy flags. The whole value is
	/// written and read with the unit.
	/// </summary>
	public BIT bit;

	private const int BIT_NO_ROOT = 0x01;

	private const int BIT_NO_CHARM = 0x02;
	
	private const int BIT_NO_DIZZY = 0x04;

	public bool bNoRoot
	{
		get { return bit.check(BIT_NO_ROOT); }
		set
		{
			bit.copy(BIT_NO_ROOT, value);
		}
	}

	public bool bNoCharm
	{
		get { return bit.check(BIT_NO_CHARM); }
		set
		{
			bit.copy(BIT_NO_CHARM, value);
		}
	}

	public bool bNoDizzy
	{
		get { return bit.check(BIT_NO_DIZZY); }
		set
		{
			bit.copy(BIT_NO_DIZZY, value);
		}
	}

	/// <summary>
	/// A 3-second clock that beHurt restarts.
	/// </summary>
	public Clock hurtClock = new Clock(3.0f);

	public bool bHero;

	public float 	frontDamageRate = 1.0f;			//前置damage的倍率

	public bool	bForceNoHurtByDefendActHurtGate;
	
	public bool	bNoCheckHurtGate;

	public float regenHurtGateTime;

	public float maxResetHurtGateTime;

	/// <summary>
	/// Negative means no break countdown. A break sets it to 1.4, and doHurtGateTime lowers it
	/// until it drops below zero.
	/// </summary>
	public float breakHurtGateTime = -1.0f;

	public bool bDoHurtBreakActHurtGate;

	public int totalAttribPlus
	{
		get
		{
			int res = 0;
			for (int i =0; i < vAttribPlus.Length; i++)
			{
				res += vAttribPlus[i];
			}
			return res;
		}
	}

	/// <summary>
	/// Sizes the base arrays with 3 pair attributes and 6 point stats. The HP..SP and STR..CON
	/// properties index into them.
	/// </summary>
	public UnitAttrib() : base((int)BASE_ATTR.COUNT, (int)PNT.COUNT)
	{
		
	}

	public void copyTo(UnitAttrib ua)
	{
		base.copyTo(ua);
	}

	/// <summary>
	/// Crit rate is the base plus DEX points times the rate: 5 + 10 × 1 = 15. Drop rate is 5 plus
	/// LUCK points.
	/// </summary>
	public int getMaxAttr(ATTR attr) {
		if (attr == ATTR.HP)
			return HP.max;
		else if (attr == ATTR.MP) {
			return MP.max;
		} else if (attr == ATTR.SP) {
			return SP.max;
		} else if (attr == ATTR.WEAPON_1) {
			return 0;
		} else if (attr == ATTR.WEAPON_2) {
			return 0;
		} else if (attr == ATTR.WEAPON_3) {
			return 0;
		} else if (attr == ATTR.CRIT_RATE) {
			return BASIC_CRITICAL_HIT_RATE + DEX.point * DEX_2_CRITICAL_HIT_RATE;
		} else if (attr == ATTR.CRIT_DMG) {
			return BASIC_CRITICAL_DMG_RATE + LUCK.point * LUCK_2_CRITICAL_DMG_RATE;
		} else if (attr == ATTR.VS_STRIKE) {
			return 0;
		} else if (attr == ATTR.VS_SLASH) {
			return 0;
		} else if (attr == ATTR.VS_THRUST) {
			return 0;
		} else if (attr == ATTR.VS_FIRE) {
			return 0;
		} else if (attr == ATTR.VS_FROST) {
			return 0;
		} else if (attr == ATTR.VS_LIGHTNING) {
			return 0;
		} else if (attr == ATTR.VS_POISON) {
			return 0;
		} else if (attr == ATTR.VS_BLEED) {
			return 0;
		} else if (attr == ATTR.DROP_RATE) {
			return 5 + LUCK.point;
		}
		return -1;
	}

	public void clearAtribPlus()
	{
		for (int i = 0; i < vAttribPlus.Length; i++)
		{
			vAttribPlus[i] = 0;
		}
	}
	
	public void full()
	{
		HP.full();
		MP.full();
		SP.full();
	}

	/// <summary>
	/// Low SP means below half of max: with max 200, below 100.
	/// </summary>
	public bool bInLowSP
	{
		get { return SP.cur < getLowSPMax(); }
	}

	public int getHighSPMax()
	{
		return (int)(SP.max * lowSPRate);
	}

	public int getLowSPMax()
	{
		return (int)(SP.max * lowSPRate);
	}

	/// <summary>
	/// This goes negative while SP is in the lower half: SP 60 of 200 gives -40.
	/// </summary>
	public int getHighSPCur()
	{
		return SP.cur - getLowSPMax();
	}
	public int getLowSPCur()
	{
		return SP.cur;
	}

	public PointAttr STR {
		get { return vPointAttr[(int)PNT.STR]; }
	}
	public PointAttr DEX {
		get { return vPointAttr[(int)PNT.DEX]; }
	}
	public PointAttr INT {
		get { return vPointAttr[(int)PNT.INT]; }
	}
	public PointAttr FAITH {
		get { return vPointAttr[(int)PNT.FAITH]; }
	}
	public PointAttr LUCK {
		get { return vPointAttr[(int)PNT.LUCK]; }
	}
	public PointAttr CON {
		get { return vPointAttr[(int)PNT.CON]; }
	}
	
	public PairAttrib HP {
		get { return vPairAttr[(int)BASE_ATTR.HP]; }
	}
	public PairAttrib MP {
		get { return vPairAttr[(int)BASE_ATTR.MP]; }
	}
	public PairAttrib SP {
		get { return vPairAttr[(int)BASE_ATTR.SP]; }
	}

	public int getMonsterATK()
	{
		return STR.initial;
	}
	
	public int getTotalPoint()
	{
		return STR.point + DEX.point + CON.point + INT.point + FAITH.point + LUCK.point;
	}

	/// <summary>
	/// Clears the meter, the break flags and the recovery timer. breakHurtGateTime is not touched.
	/// </summary>
	public void resetHurtGate()
	{
		accuHurtGate = 0;
		bBreakHurtGateNow = false;
		bInBreakHurtGate = false;
		regenHurtGateTime = 0.0f;
		maxResetHurtGateTime = 0.0f;
	}

	/// <summary>
	/// The recovery timer runs only while regen is below the delay. When it reaches it, everything
	/// is reset and both times drop to 0, which idles the timer until the next checkHurtGate.
	/// </summary>
	public void doHurtGateTime(float timePass)
	{
		if (breakHurtGateTime >= 0.0f)
		{
			breakHurtGateTime -= timePass;
		}

		if (regenHurtGateTime < maxResetHurtGateTime)
		{
			regenHurtGateTime += timePass;
			if (regenHurtGateTime >= maxResetHurtGateTime)
			{
				resetHurtGate();
				regenHurtGateTime = 0.0f;
				maxResetHurtGateTime = 0.0f;						
			}
		}
	}
	
	
	/// <summary>
	/// Sets the meter one below the break limit: a current max of 100 gives 299.
	/// </summary>
	public void setAlmosBreakHurtGate()
	{
		int breakMax = (int)(_curMAXDefHurtGate * BREAK_HURT_GATE_RATE);
		accuHurtGate =  breakMax - 1;
	}


	// actExtraHurtGate: 動作能承受的HurtGate值
	public void checkHurtGate(int hurtGateDmg, int actExtraHurtGate, float hurtGateDmgRate, bool bForceNoBreak)
	{
		bDoHurtBreakActHurtGate = false;
		
		if (bNoCheckHurtGate)
			return;
		
		bForceNoHurtByDefendActHurtGate = false;

		// The rate is applied before any threshold test.
		hurtGateDmg = (int) (hurtGateDmg * hurtGateDmgRate);
		
		// The recovery delay grows with damage and falls with the gate: a current max of 100 and
		// damage 75 give 2 + 1 = 3. Values at or below 0 become 1, and values above 3 become 3.
		float newMaxResetHurtGateTime = (300 - _curMAXDefHurtGate)/100f + (hurtGateDmg / 75.0f);

		if (newMaxResetHurtGateTime <= 0.0f)
			newMaxResetHurtGateTime = 1.0f;
		if (newMaxResetHurtGateTime > 3.0f)
			newMaxResetHurtGateTime = 3.0f;
		
		// A running delay is only replaced by one at least as long. When no delay is running, the
		// new one always applies.
		bool bSetNewMax = false;
		if (regenHurtGateTime < maxResetHurtGateTime)
		{
			if (newMaxResetHurtGateTime >= maxResetHurtGateTime)
				bSetNewMax = true;
		}
		else
			bSetNewMax = true;
		
		if (bSetNewMax)
		{
			regenHurtGateTime = 0.0f;
			maxResetHurtGateTime = newMaxResetHurtGateTime;
		}
		
		// The break limit, floored at 1.
		int m = (int)(_curMAXDefHurtGate * BREAK_HURT_GATE_RATE);
		if (m <= 0)
			m = 1;
		
		// A forced break sets the meter to maxDefHurtGate, not to the limit, raises the break
		// flags and returns without adding this hit.
		if (bForceBreakHurtGateNow)
		{
			bForceBreakHurtGateNow = false;
			accuHurtGate = maxDefHurtGate;
			bInBreakHurtGate = true;
			bBreakHurtGateNow = true;
			breakHurtGateTime = 1.4f;
			return;
		}

		// During a break, damage keeps adding but does not raise the flags again. The clamp below
		// caps it.
		if (bInBreakHurtGate)
		{
			accuHurtGate += hurtGateDmg;
		}
		else
		{
			// Any hit outside a break restarts the recovery countdown from zero.
			regenHurtGateTime = 0.0f;
			// The action's own resistance applies here. Damage always adds, but a break is only
			// considered when this single hit reaches actExtraHurtGate. With a resistance of 50, a
			// hit of 40 adds to the meter and sets bForceNoHurtByDefendActHurtGate instead.
			if (actExtraHurtGate > 0)
			{
				accuHurtGate += hurtGateDmg;

				if (hurtGateDmg >= actExtraHurtGate)
				{
					bDoHurtBreakActHurtGate = true;
					
					// bForceNoBreak caps the meter one below the limit. A dead unit never enters a
					// break.
					if (bForceNoBreak && accuHurtGate >= m)
						accuHurtGate = m - 1;
					if (accuHurtGate >= m && !bDead)
					{
						bInBreakHurtGate = true;
						bBreakHurtGateNow = true;
						breakHurtGateTime = 1.4f;
					}
				}
				else
				{
					bForceNoHurtByDefendActHurtGate = true;
				}
			}
			else
			{
				// Without action resistance, damage adds only while the meter is below the limit.
				if (accuHurtGate < m)
				{
					accuHurtGate += hurtGateDmg;
					if (bForceNoBreak && accuHurtGate >= m)
						accuHurtGate = m - 1;
					if (accuHurtGate >= m && !bDead)
					{
						bInBreakHurtGate = true;
						bBreakHurtGateNow = true;
						breakHurtGateTime = 1.4f;
					}
				}
			}
		}

		if (accuHurtGate > m)
			accuHurtGate = m;
	}

	public void beHurt(int dmg)
	{
		
		// Each hit restarts hurtClock. dmg is passed to HP.add unchanged.
		hurtClock.restart();
		
		HP.add(dmg);
	}

	/// <summary>
	/// Edits the static rules shared by every unit. writeRule saves them.
	/// </summary>
	public void makeHeroRuleGUI()
	{
		ED_GUI.Space();
		ED_GUI.LabelField("CON轉HP        INT轉MP         STR轉SP        DEX轉SP", 400);
		ED_GUI.BeginHorizontal();
		CON_2_HP  = ED_GUI.IntField(CON_2_HP, 80);
		INT_2_MP  = ED_GUI.IntField(INT_2_MP, 80);
		STR_2_SP = ED_GUI.IntField(STR_2_SP, 80);
		DEX_2_SP  = ED_GUI.IntField(DEX_2_SP, 80);
		ED_GUI.EndHorizontal();
		
		ED_GUI.LabelField("基礎爆擊機率    DEX轉爆擊機率   基礎爆擊傷害%  LUCK轉爆擊傷害", 400);
		ED_GUI.BeginHorizontal();
		BASIC_CRITICAL_HIT_RATE  		= ED_GUI.IntField(BASIC_CRITICAL_HIT_RATE, 80);
		DEX_2_CRITICAL_HIT_RATE 	= ED_GUI.IntField(DEX_2_CRITICAL_HIT_RATE, 80);
		BASIC_CRITICAL_DMG_RATE	= ED_GUI.IntField(BASIC_CRITICAL_DMG_RATE, 80);
		LUCK_2_CRITICAL_DMG_RATE	= ED_GUI.IntField(LUCK_2_CRITICAL_DMG_RATE, 80);
		ED_GUI.EndHorizontal();
		
		ED_GUI.LabelField("FAITH轉抗性", 400);
		ED_GUI.BeginHorizontal();
		FAITH_2_RESIST  		= ED_GUI.IntField(FAITH_2_RESIST, 80);
		ED_GUI.EndHorizontal();
	}

	/// <summary>
	/// The base data comes first, then version 11, then the fields in the order read expects. The
	/// bonus count is stored as a byte ahead of the values.
	/// </summary>
	public void write(BinWriter io) {
		base.write(io);
		byte version = 11;
		io.write(version);

		io.write(smashDefRate);
		io.write(slashDefRate);
		io.write(pierceDefRate);
		io.write(fireDefRate);
		io.write(iceDefRate);
		io.write(thunderDefRate);
		io.write(poisonDefRate);
		io.write(bleedDefRate);
		io.write(EXP);

		bit.write(io);
		
		
		io.write(money);

		io.write((byte)bodyType);
		io.write(_defHurtRate);
		io.write((byte)hurtGateType);
		
		io.write(maxDefHurtGate);
		
		io.write((byte)_natureResist);
		io.write(_natureResistValue);

		for (int i = 0; i < vElementResist.Length; i++)
		{
			io.write(vElementResist[i]);
		}
		io.write(baseATKHurtGate);
		
		io.write(bUnDead);
		
		byte count = (byte)vAttribPlus.Length;
		io.write(count);
		for (int i = 0; i < vAttribPlus.Length; i++)
		{
			io.write(vAttribPlus[i]);
		}
	}

	/// <summary>
	/// Each field is gated by the version that added it. Fields missing from older data keep their
	/// current values. Version 7 holds six resists, and version 8 onward holds all seven.
	/// </summary>
	public void read(BinReader io)
	{
		base.read(io);
		byte version = io.readByte();
		
		io.read(out smashDefRate);
		io.read(out slashDefRate);
		io.read(out pierceDefRate);
		io.read(out fireDefRate);
		io.read(out iceDefRate);
		io.read(out thunderDefRate);
		io.read(out poisonDefRate);
		io.read(out bleedDefRate);
		io.read(out EXP);

		bit.read(io);
		
		if (version >= 1)
			io.read(out money);
		
		if (version >= 2)
		{
			bodyType = (BODY_TYPE) io.readByte();
		}

		if (version >= 3)
		{
			io.read(out _defHurtRate);
		}

		if (version >= 4)
		{
			hurtGateType = (HURT_GATE) io.readByte();
		}

		if (version >= 5)
		{
			io.read(out maxDefHurtGate);
		}
		
		if (version >= 6)
		{
			_natureResist = (ItemNight.ELEMENT) io.readByte();
			io.read(out _natureResistValue);
		}

		if (version >= 7)
		{
			if (version == 7)
			{
				for (int i = 0; i < vElementResist.Length - 1; i++)
				{
					vElementResist[i] = io.readInt();
				}
			}
			else
			{
				for (int i = 0; i < vElementResist.Length; i++)
				{
					vElementResist[i] = io.readInt();
				}
			}
		}

		if (version >= 9)
		{
			io.read(out baseATKHurtGate);
		}
		
		if (version >= 10)
		{
			io.read(out bUnDead);
		}
		// Cleared first, so data below version 11 ends with all bonuses at zero. Entries beyond
		// the stored count also stay zero.
		clearAtribPlus();
		
		if (version >= 11)
		{
			byte count = io.readByte();
			for (int i = 0; i < count; i++)
			{
				io.read(out vAttribPlus[i]);
			}
		}
	}


	/// <summary>
	/// Shared by all instances. UnitAttrTable.Init loads them through readRule.
	/// </summary>
	public static int CON_2_HP = 0;
	public static int INT_2_MP = 0;
	public static int STR_2_SP = 0;
	public static int DEX_2_SP = 0;
	
	////////////////////////////////////////
	public static int BASIC_CRITICAL_HIT_RATE = 0;
	public static int DEX_2_CRITICAL_HIT_RATE = 0;
	
	public static int BASIC_CRITICAL_DMG_RATE = 0;
	public static int LUCK_2_CRITICAL_DMG_RATE = 0;
	
	public static int FAITH_2_RESIST = 0;

	

	public void makeMonsterGUI()
	{
	}

	public void makeHeroGUI(int level)
	{
	}	
	

	/// <summary>
	/// Version 2 appends FAITH_2_RESIST after the eight earlier rates.
	/// </summary>
	public static void writeRule(BinWriter io)
	{
		byte version = 2;
		io.write(version);
		io.write(CON_2_HP);
		io.write(INT_2_MP);
		io.write(STR_2_SP);
		io.write(DEX_2_SP);
		
		io.write(BASIC_CRITICAL_HIT_RATE);
		io.write(DEX_2_CRITICAL_HIT_RATE);
		io.write(BASIC_CRITICAL_DMG_RATE);
		io.write(LUCK_2_CRITICAL_DMG_RATE);
		
		io.write(FAITH_2_RESIST);
	}
	
	/// <summary>
	/// Version 1 data has no FAITH_2_RESIST, so it keeps its current value.
	/// </summary>
	public static void readRule(BinReader io)
	{
		byte version = io.readByte();
		io.read(out CON_2_HP);
		io.read(out INT_2_MP);
		io.read(out STR_2_SP);
		io.read(out DEX_2_SP);
		
		io.read(out BASIC_CRITICAL_HIT_RATE);
		io.read(out DEX_2_CRITICAL_HIT_RATE);
		io.read(out BASIC_CRITICAL_DMG_RATE);
		io.read(out LUCK_2_CRITICAL_DMG_RATE);

		if (version >= 2)
		{
			io.read(out FAITH_2_RESIST);
		}
	}
}
}
