/*
 * Holds the game's tunable combat, skill, spell, item, upgrade, enchant and status-effect numbers
 * in one shared instance, theOne, and refills them from tab-separated sheets. readTSV runs each
 * reader in turn. Every reader gets its input through copyDownLoadFileToConfigAndRead, parses it
 * into an ExcelTable and copies cells by address into fields, often rescaling them on the way. A
 * reader that gets no input changes nothing, so its fields keep their initializers or earlier
 * values. Spell and item sheets are parsed into fields before their copy overloads run, and
 * ItemExt and the main Hero are refreshed after every sheet has loaded.
 */
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.UnitAttrib;
using Night;

/// <summary>
/// Marked Serializable so Unity can serialize its public fields wherever an instance is a field of
/// a serialized object. Every reader below writes into the instance it is called on. A field is
/// left untouched when its sheet yields no reader.
/// </summary>
[System.Serializable]
public class FormulaTable
{
    /// <summary>
    /// Created during type initialization, so it already holds the initializer values before any
    /// sheet is loaded. DumpDagger7 always reads through this instance, whichever instance ran the
    /// readers.
    /// </summary>
    public static FormulaTable theOne = new FormulaTable();


    /// <summary>
    /// readEnchantTSV replaces this with cell E3 of the enchant sheet. The value 0.3 remains only
    /// when that sheet yields no reader.
    /// </summary>
    public float sword51EnchantRate = 0.3f;

    // 場景物件 與 石筍 傷害倍率
    public float hurtObjDmgRate_Hard = 1.3f;
    public float hurtObjDmgRate_Easy = 0.5f;

    // 陷阱與其他怪物 造成的傷害倍率
    public float dmgComMonsterDmgRate_Hard = 1.3f;
    public float dmgComMonsterDmgRate_Easy = 0.5f;

    // 竊境者的受傷時間倍率
    public float stageActObjMonsterDmgRate_Hard = 1.3f;
    public float stageActObjMonsterDmgRate_Easy = 0.5f;

    /// <summary>
    /// No reader in this class assigns the Hard and Easy pairs in this block, including the
    /// hurt-gate pairs just below. They keep these initializer values unless other code changes
    /// them.
    /// </summary>
    public float monsterHPRate_Hard = 1.6f;
    public float monsterHPRate_Easy = 0.8f;

    public float monsterDEFHurtGateRate_Hard = 1.3f;
    public float monsterDEFHurtGateRate_Easy = 0.8f;

    public float monsterATKHurtGateRate_Hard = 1.3f;
    public float monsterATKHurtGateRate_Easy = 0.8f;



    // 怪物受傷時 gethurt的最低時間
    public float minHurtActTime = 0.1f;


    // 韌性功能加成計算式
    public float hurtGateRateA = 0.01f;
    /// <summary>
    /// readHurtTimeTSV overwrites minHurtActTime, hurtGateRateA and this field with cells B4, B6
    /// and B8, exactly as written and without percentage scaling.
    /// </summary>
    public float hurtGateRateB = 0.01f;


    // ======================= 強化的公式 ======================
    public float[] vWeaponUpgradeRate = new float[8];
    /// <summary>
    /// Pairs index for index with vWeaponUpgradeRate over upgrade steps 0 to 7. readForgeTSV pins
    /// step 0 to a cost of 0 and fills steps 1 to 7 from the forge sheet.
    /// </summary>
    public int[] vWeaponUpgradeCost = new int[8];

    /// <summary>
    /// The vMisc arrays are filled by readSkillTSV, each from its own row between 3 and 20 of the
    /// skill sheet, vMisc0 at row 3 up to vMisc17 at row 20. Index 0 is a constant baseline, and
    /// the higher indices come from columns B, C and, for most arrays, D. vMisc15 has only three
    /// slots and takes B and C.
    /// </summary>
    public float[] vMisc0 = new float[4];
    public float[] vMisc1 = new float[4];
    public int[] vMisc2 = new int[4];
    public float[] vMisc3 = new float[4];
    public float[] vMisc5 = new float[4];
    public float[] vMisc6 = new float[4];
    public int[] vMisc8 = new int[4];
    public float[] vMisc9 = new float[4];
    public float[] vMisc10 = new float[4];
    public float[] vMisc11 = new float[4];
    public int[] vMisc12 = new int[4];
    public float[] vMisc13 = new float[4];
    public float[] vMisc14 = new float[4];
    public float[] vMisc15 = new float[3];
    public float[] vMisc16 = new float[4];
    public float[] vMisc17 = new float[4];

    /// <summary>
    /// Dagger arrays come from skill rows 60 to 75. Index 0 is the constant 1 or 0, except in
    /// vDagger0 and vDagger7, which read it from column E; the other levels use columns B to D.
    /// </summary>
    public float[] vDagger11 = new float[4];
    public float[] vDagger10 = new float[4];   // 火斬 的火斬傷害
    public float[] vDagger9 = new float[4]; // 火斬 的切耗比
    // 匕首戰技 列#7
    // vDagger7[0] 會被程式塞入
    public float[] vDagger7 = new float[4];
    public float[] vDagger6A = new float[4];
    public float[] vDagger6B = new float[4];
    public float[] vDagger5A = new float[4]; // 重新激活所耗費的時間
    public float[] vDagger5B = new float[4]; // 把負面TNT數量轉成 時間的 係數

    public float[] vDagger3 = new float[4];

    public float[] vDagger2 = new float[4];
    public int[] vDagger1 = new int[4];
    public float[] vDagger0 = new float[4]; // 匕首激發 的損失閥值


    /// <summary>
    /// Axe arrays map in declaration order onto skill rows 44 to 57, vAxe0 at row 44 through vAxe11
    /// at row 57, with levels 1 to 3 in columns B to D.
    /// </summary>
    public int[] vAxe0 = new int[4];
    public float[] vAxe1 = new float[4];
    public float[] vAxe2 = new float[4];
    public float[] vAxe3 = new float[4];
    public float[] vAxe4 = new float[4];
    public float[] vAxe5 = new float[4];
    public float[] vAxe6A = new float[4];
    public float[] vAxe6B = new float[4];
    public float[] vAxe7 = new float[4];
    public float[] vAxe8 = new float[4];
    public float[] vAxe9 = new float[4];
    public float[] vAxe10A = new float[4];
    public float[] vAxe10B = new float[4];
    public float[] vAxe11 = new float[4];

    // 弓
    // 技能效果
    public float[] vBow3 = new float[4];   //  =====  "聚焦狀態下受到的傷害閥值"
    /// <summary>
    /// Only two slots: index 0 is fixed at 1 and index 1 holds cell B80 minus one.
    /// </summary>
    public float[] vBow2 = new float[2];
    public float[] vBow5 = new float[4];
    /// <summary>
    /// Index 0 is 1, and levels 1 to 3 are one minus cells B85 to D85, so a cell of 0.25 stores
    /// 0.75.
    /// </summary>
    public float[] vBow7A = new float[4];
    public float[] _vBow7B = new float[4];
    /// <summary>
    /// Three slots: the constant 1, then B87 and C87 unchanged.
    /// </summary>
    public float[] vBow8 = new float[3];

    /// <summary>
    /// Sword arrays come from skill rows 24 to 39. Each array's length equals the number of slots
    /// readSkillTSV fills, and index 0 is always a zero constant.
    /// </summary>
    public int[] vSword0 = new int[4];
    public float[] vSword2A = new float[4];
    public float[] vSword2B = new float[4];
    public int[] vSword3 = new int[3];
    /// <summary>
    /// Held in frames. The level 1 and 2 values come from B29 and B30, which are different rows
    /// rather than different columns. They pass through ActEvent.timeToFrame and are truncated by
    /// the int cast. vSword4B reads C29 and C30 of the same rows.
    /// </summary>
    public int[] vSword4A = new int[3];
    public float[] vSword4B = new float[3];
    public float[] vSword5A = new float[2];
    // 讓輕刺 重複傷害 的加成
    public int[] vSword5B = new int[2];
    public float[] vSword6 = new float[2]; // 運用斬技的斬時機道具
    public float[] vSword8A = new float[3];
    public float[] vSword8B = new float[3];
    public float[] vSword9 = new float[4];
    public float[] vSword10 = new float[4];
    public float[] vSword11 = new float[2];


    /// <summary>
    /// These are single values rather than per-level arrays. readSkillTSV sets them from B64, B65
    /// and B66, the rows between vDagger3 (row 63) and vDagger5A (row 67).
    /// </summary>
    public int dagger4A = 250;
    public float dagger4B = 0.33f;
    public int dagger4C = 250;









    /// <summary>
    /// For each element, readEnchantTSV fills only index 1 of the weapon array and indices 0 and 1
    /// of the armor array. The elements sit in blocks of eight rows: fire rows 2 to 6, blood 10 to
    /// 14, thunder 18 to 22, poison 26 to 30, ice 34 to 38 and curse 42 to 46. The weapon value is
    /// in the first row of each block and the armor values in the last two. No code in this class
    /// writes index 2.
    /// </summary>
    public float[] vFireEnchantWeapon = new float[3];
    public float[] vFireEnchantArmor = new float[3];

    public float[] vBloodEnchantWeapon = new float[3];
    public float[] vBloodEnchantArmor = new float[3];

    public float[] vThunderEnchantWeapon = new float[3];
    public float[] vThunderEnchantArmor = new float[3];

    public float[] vPoisonEnchantWeapon = new float[3];
    public float[] vPoisonEnchantArmor = new float[3];

    public float[] vIceEnchantWeapon = new float[3];
    public float[] vIceEnchantArmor = new float[3];

    public float[] vCurseEnchantWeapon = new float[3];
    public float[] vCurseEnchantArmor = new float[3];

    /// <summary>
    /// Set from C42, the cell beside the curse weapon value that lands in vCurseEnchantWeapon[1].
    /// </summary>
    public float curseEnchantWeapon1_C;
    public float curseEnchantWeapon1_D;

    /// <summary>
    /// Set from C46, beside the B46 value stored in vCurseEnchantArmor[1].
    /// </summary>
    public float curseEnchantArmor_1_C;
    public float curseEnchantArmor_1_D;
    // --------------------------------------------------------

    public float fireDmgRate = 0.05f;
    /// <summary>
    /// readBuffEffectTSV fills the fire values from rows 2 to 9 of the buff sheet. fireDmgRate,
    /// fireDmgRate_B and fireResistRate_B are divided by 100 on load. The tick time, the total time
    /// and fireResistRate are taken as written.
    /// </summary>
    public float fireTickTime = 0.3f;
    public float fireTotalTime = 3.6f;
    public float fireResistRate = 0.05f;

    public float fireDmgRate_B = 1f;
    public float fireResistRate_B = 1f;


    /// <summary>
    /// Bleed values come from rows 19 to 25. bleedDmgRate and bleedHurtGateRate are percentages
    /// divided by 100, while the tick time, total time and resist rate are copied unchanged.
    /// </summary>
    public float bleedDmgRate = 0.1f;
    public float bleedTickTime = 0.5f;
    public float bleedTotaltime = 2.5f;
    public float bleedResistRate = 0.05f;
    public float bleedHurtGateRate = 2f;


    /// <summary>
    /// Thunder values come from rows 36 to 43. The damage rate is divided by 100, so 30 gives 0.30.
    /// thunderDmgTimeRateA and B share row 42 and are read from columns B and D. thuderMaxDmg is
    /// read as an int from B43.
    /// </summary>
    public float thunderDmgRate = 0.30f;
    public float thunderBaseTickTime = 5f;
    public float thunderTotalTime = 10f;
    public float thunderResistTimeRate = 0.5f;
    public float thunderDmgTimeRateA = 0.1f;
    public float thunderDmgTimeRateB = 0.1f;
    public int thuderMaxDmg = 175;

    /// <summary>
    /// Poison values come from rows 54 to 58 without any scaling. poisonIncDmg and poisonMaxDmg are
    /// read through getInt.
    /// </summary>
    public int poisonIncDmg = 1;
    public float poisonTickTime = 0.25f;
    public int poisonMaxDmg = 10;
    public float poisonDecayTime = 0.5f;
    public float poisonResistRate = 1f;



    /// <summary>
    /// Ice values come from rows 70 to 82. iceBaseSlowRate, iceSlowRateResistRate and
    /// iceFreezeDmgResistRate are percentages divided by 100. iceFreezeDmgRate and the time values
    /// are stored as written.
    /// </summary>
    public float iceBaseSlowRate = 0.5f;
    public float iceSlowTotalTime = 1f;
    public float iceSlowTimeResistRate = 0.05f;
    public float iceFreezeBaseTime = 0.5f;
    public float iceFreezeDmgRate = 0.5f;
    public float iceSlowRateResistRate = 0.05f;
    public float iceFreezeDmgResistRate = 0.5f;


    /// <summary>
    /// curseBaseATKRate is a percentage, so a B85 of 50 gives 0.5. curseTotalTime from B86 and
    /// resistRate from B88 are not scaled.
    /// </summary>
    public float curseBaseATKRate = 0.5f;
    public float curseTotalTime = 2f;
    public float resistRate = 2.5f;




    // ==============================================

    public float[] vItemDmgExtRate = new float[999];
    /// <summary>
    /// vItemDmgExtRate, this array and the five magic arrays below are indexed by power.
    /// readMagicItemTSV stores row i + 3 of each array's column at index i, so each length must
    /// stay at least MAX_POWER, the number of rows it reads.
    /// </summary>
    public float[] vItemThrowExtRate = new float[999];
    public float[] vItemRecoveryExtRate = new float[999];


    public float[] vMagicDmgExtRate = new float[999];
    public float[] vMagicMPExtMaxValue = new float[999];
    public float[] vMagicCastExtRate = new float[999];
    public float[] vMagicMPExtRegenRate = new float[999];
    public int initMaxMP = 200;
    public float initMPRegen = 12f;









    /// <summary>
    /// Each name is passed unchanged to copyDownLoadFileToConfigAndRead. It is used both as the
    /// file name looked for in Downloads and, with .bytes appended, as the Config resource name.
    /// Changing a value therefore requires both files to be named to match.
    /// </summary>
    public string skillTSVFileName = "技能表數值.tsv";
    public string magicItemTSVFileName = "奧術與投擲點數效果.tsv";
    public string spellTSVFileName = "奧術參照.tsv";
    public string itemTSVFileName = "投擲參照.tsv";
    public string weaponSkillTSVFileName = "戰技.tsv";
    public string monsterTSVFileName = "怪物配置.tsv";
    public string roundMonsterTSV = "怪物提升表格.tsv";
    public string attribPlusTSV = "玩家提升表格.tsv";
    public string buffEffectTSV = "負面BUFF公式.tsv";
    public string hurtGateTSV = "韌性與受傷時間公式.tsv";
    public string foregeTSV = "強化表.tsv";
    public string enchantTSVFileName = "鑲嵌表數值.tsv";

    /// <summary>
    /// Length of every vRound array and the number of rows readRoundMonsterTSV reads, rows 2
    /// through 101.
    /// </summary>
    public const int MAX_ROUND = 100;
    /// <summary>
    /// Spell per-level arrays hold levels 0 to 2. readSpellTSV writes exactly these three indices,
    /// with level 0 power always 0.
    /// </summary>
    public const int MAX_SPELL_LEVEL = 3;

    /// <summary>
    /// Indexed by casting ActItem.ATTRIB_PLUS members to int. Nine members are written, from B2 to
    /// B10, so every member used here needs an int value below 9.
    /// </summary>
    public float[] vAttribPlusRate = new float[9];

    /// <summary>
    /// Index i holds round sheet row i + 2. A zero cell repeats the previous round's value, as
    /// getArraySequal does.
    /// </summary>
    public float[] vRound_A = new float[MAX_ROUND];
    public float[] vRound_B = new float[MAX_ROUND];
    public float[] vRound_C = new float[MAX_ROUND];
    public float[] vRound_D = new float[MAX_ROUND];
    public float[] vRound_E = new float[MAX_ROUND];
    public float[] vRound_F = new float[MAX_ROUND];
    public float[] vRoundATKRate = new float[MAX_ROUND];
    public float[] vRoundSpellRate = new float[MAX_ROUND];


    /// <summary>
    /// Row count for each power-indexed column read in readMagicItemTSV. It must not exceed the
    /// 999-element arrays it fills.
    /// </summary>
    public const int MAX_POWER = 999;

    private const string PATH_FILE_NAME = "Config/formula";

    /// <summary>
    /// Parsed sheets kept after loading. Monster, skill and weapon-action sheets sit in public
    /// fields for other code. Spell and item sheets stay private and are read by the readSpellTSV
    /// and readItemTSV overloads. Each successful reader replaces its field with a new ExcelTable.
    /// </summary>
    public ExcelTable excelTableMonster = null;
    public ExcelTable excelTableSkill = null;
    ExcelTable excelTableSpell;
    ExcelTable excelTableItem;
    public ExcelTable excelTableWeaponAct;




    // ===== spell table ========

    // 冥風1式 400
    public int[] vSpell400_LevelPower = new int[MAX_SPELL_LEVEL];
    /// <summary>
    /// Each spell block is loaded from one row of the spell sheet. Spell 400 uses row 2, and rows
    /// rise by one per spell through 406 at row 8; 408 then takes row 9, so 431 ends at row 32. In
    /// most rows, H and K give the level 1 and 2 power, D a base value, E a duration or level 0
    /// amount, F the MP cost, G the cooldown, J and M the level 1 and 2 variants, and N the
    /// element.
    /// </summary>
    public int[] vSpell400_CostMP = new int[MAX_SPELL_LEVEL];
    public float[] vSpell400_CoolDown = new float[MAX_SPELL_LEVEL];
    public float spell400_BaseDmg;
    public float spell400_StunTime;
    public ItemNight.ELEMENT spellElement400;

    // 401
    public int[] vSpell401_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell401_CostMP = new int[MAX_SPELL_LEVEL];
    public float vSpell401_RecallTime = 7f;
    public float spell401_CoolDown = 15f;
    public ItemNight.ELEMENT spellElement401;

    // 402
    public int[] vSpell402_LevelPower = new int[MAX_SPELL_LEVEL];
    public int spell402_CostMP = 100;
    public float[] vSpell402_CoolDown = new float[MAX_SPELL_LEVEL];
    public float spell402_CharmTime = 5f;
    public ItemNight.ELEMENT spellElement402;

    // 403
    public int[] vSpell403_LevelPower = new int[MAX_SPELL_LEVEL];
    public float spell403_SlowRate = 0.5f;
    public int spell403_CostMP = 80;
    public float spell403_CoolDown = 20f;
    public float[] vSpell403_SlowTime = new float[MAX_SPELL_LEVEL];
    public ItemNight.ELEMENT spellElement403;

    // 偵測魔法 404
    public int[] vSpell404_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell404_CostMP = new int[MAX_SPELL_LEVEL];
    public float spell404_WatchTime = 10f;
    public float spell404_CoolDown = 60f;
    public ItemNight.ELEMENT spellElement404;

    // ==========  405
    // 闇視魔法
    public int[] vSpell405_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell405_CostMP = new int[MAX_SPELL_LEVEL];
    /// <summary>
    /// Spell 405 has no element field, so readSpellTSV reads no N7 cell for it.
    /// </summary>
    public float spell405_WatchTime = 6f;
    public float spell405_CoolDown = 30f;

    // 魔法盾防禦 單體 406
    public int[] vSpell406_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell406_CostMP = new int[MAX_SPELL_LEVEL];
    public int spell406_BaseDmg = 10;
    public float spell406_KeepTime = 10f;
    public float spell406_CoolDown = 60f;
    public ItemNight.ELEMENT spellElement406;

    // 408
    public int[] vSpell408_LevelPower = new int[MAX_SPELL_LEVEL];
    // 火球數量
    public int[] vSpell408_Count = new int[MAX_SPELL_LEVEL];
    public int spell408_CostMP = 140;
    public int spell408_BaseDmg = 150;
    public float spell408_CoolDown = 7f;
    public ItemNight.ELEMENT spellElement408;

    // 隱身 (魔法盾) 409
    // 時間 秒
    public int[] vSpell409_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell409_Time = new float[MAX_SPELL_LEVEL];
    public int spell409_CostMP = 10;
    public float spell409_CoolDown = 10f;
    public ItemNight.ELEMENT spellElement409;

    // 凍結魔法 410
    public int[] vSpell410_LevelPower = new int[MAX_SPELL_LEVEL];
    public float spell410_Time = 20f;
    public int spell410_CostMP = 100;
    public float spell410_CoolDown = 30f;
    public ItemNight.ELEMENT spellElement410;

    // 提升抗性 (迅捷技能) 411
    public int[] vSpell411_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell411_Time = new float[MAX_SPELL_LEVEL];
    public int spell411_BaseResist = 30;
    public int spell411_CostMP = 10;
    public float spell411_CoolDown = 60f;
    public ItemNight.ELEMENT spellElement411;

    // 狂戰士 412
    // 狂戰士 攻防倍率 
    public int[] vSpell412_LevelPower = new int[MAX_SPELL_LEVEL];

    // 狂戰士 持續時間
    public float[] vSpell412_Time = new float[MAX_SPELL_LEVEL];

    // 狂戰士 的冷卻
    public float[] vSpell412_CoolDown = new float[MAX_SPELL_LEVEL];
    public int spell412_BaseValue = 50;
    public int spell412_CostMP = 10;
    public ItemNight.ELEMENT spellElement412;

    // 束縛類 413
    // 束縛數量
    public int[] vSpell413_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell413_RootCount = new int[MAX_SPELL_LEVEL];

    // 束縛時間
    public float spell413_RootTime = 2f;
    public int spell413_BaseDmg = 20;
    public int spell413_CostMP = 10;
    public float spell413_CoolDown = 20f;
    public ItemNight.ELEMENT spellElement413;

    // 414
    public int[] vSpell414_LevelPower = new int[MAX_SPELL_LEVEL];

    public float[] vSpell414_KillRate = new float[MAX_SPELL_LEVEL];
    public int spell414_BaseDmg = 20;
    public int spell414_CostMP = 10;
    public float spell414_CoolDown = 20f;
    public ItemNight.ELEMENT spellElement414;

    // 盾 415
    public int[] vSpell415_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell415_Time = new float[MAX_SPELL_LEVEL];
    public int spell415_BaseShield = 50;
    public int spell415_CostMP = 10;
    public float[] vSpell415_CoolDown = new float[MAX_SPELL_LEVEL];
    public ItemNight.ELEMENT spellElement415;

    // 416
    public int[] vSpell416_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell416_Time = new float[MAX_SPELL_LEVEL];
    public int spell416_BaseDmg = 50;
    public int spell416_CostMP = 100;
    public float spell416_CoolDown = 10f;
    public ItemNight.ELEMENT spellElement416;

    // 417
    public int[] vSpell417_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell417_StealRate = new float[MAX_SPELL_LEVEL];
    public int spell417_CostMP = 20;
    public float spell417_CoolDown = 10f;
    public ItemNight.ELEMENT spellElement417;

    // 418
    public int[] vSpell418_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell418_ReduceTime = new float[MAX_SPELL_LEVEL];
    /// <summary>
    /// Taken from F19, the column that holds the MP cost for most other spells.
    /// </summary>
    public int spell418_CostHP = 50;
    public float spell418_CoolDown = 10f;
    public ItemNight.ELEMENT spellElement418;

    // 419
    public int[] vSpell419_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell419_Dmg = new int[MAX_SPELL_LEVEL];
    public float spell419_Time = 10f;
    public float spell419_CoolDown = 60f;
    public ItemNight.ELEMENT spellElement419;

    // 420
    public int[] vSpell420_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell420_PoisonTime = new float[MAX_SPELL_LEVEL];
    public int spell420_BaseDmg = 5;
    public int spell420_CostMP = 50;
    public float spell420_CoolDown = 60f;
    public ItemNight.ELEMENT spellElement420;

    // 421
    public int[] vSpell421_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell421_CostMP = new int[MAX_SPELL_LEVEL];
    public int spell421_Dmg = 5;
    public float spell421_CoolDown = 10f;
    public ItemNight.ELEMENT spellElement421;

    // 422
    public int[] vSpell422_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell422_CostMP = new int[MAX_SPELL_LEVEL];
    public int spell422_BaseDmg = 5;
    public float spell422_CoolDown = 60f;
    public ItemNight.ELEMENT spellElement422;

    // 石 423
    public int[] vSpell423_LevelPower = new int[MAX_SPELL_LEVEL];
    public int spell423_CostMP = 75;
    public float[] vSpell423_CoolDown = new float[MAX_SPELL_LEVEL];
    public float[] vSpell423_RockTime = new float[MAX_SPELL_LEVEL];
    public int spell423_BaseDmg = 5;
    public ItemNight.ELEMENT spellElement423;

    // 山 424
    public int[] vSpell424_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell424_CostMP = new int[MAX_SPELL_LEVEL];
    public float[] vSpell424_DmgRate = new float[MAX_SPELL_LEVEL];
    public int spell424_BaseDmg = 80;
    public float spell424_CoolDown = 2f;
    public ItemNight.ELEMENT spellElement424;

    // 425
    public int[] vSpell425_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell425_WindTime = new float[MAX_SPELL_LEVEL];
    public float[] vSpell425_SpeedRate = new float[MAX_SPELL_LEVEL];
    public int spell425_BaseDmg = 10;
    public int spell425_CostMP = 40;
    public float spell425_CoolDown = 6f;
    public ItemNight.ELEMENT spellElement425;

    // 426
    public int[] vSpell426_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell426_SnakeCount = new int[MAX_SPELL_LEVEL];
    public int spell426_BaseDmg = 30;
    public int spell426_CostMP = 4;
    public float spell426_CoolDown = 4f;
    public ItemNight.ELEMENT spellElement426;

    // 427
    public int[] vSpell427_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell427_CrowCount = new int[MAX_SPELL_LEVEL];
    public int spell427_BaseDmg = 10;
    public int spell427_CostMP = 100;
    public float spell427_CoolDown = 1f;
    public ItemNight.ELEMENT spellElement427;

    // 雳 428
    public int[] vSpell428_LevelPower = new int[MAX_SPELL_LEVEL];
    public float[] vSpell428_DmgRate = new float[MAX_SPELL_LEVEL];
    public int spell428_BaseDmg = 10;
    public int spell428_CostMP = 100;
    public float spell428_CoolDown = 1f;
    public ItemNight.ELEMENT spellElement428;

    // 429
    public int[] vSpell429_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell429_BallCount = new int[MAX_SPELL_LEVEL];
    public int spell429_BaseDmg = 30;
    public int spell429_CostMP = 60;
    public float spell429_CoolDown = 2f;
    public ItemNight.ELEMENT spellElement429;
    
    // 430
    public int[] vSpell430_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell430_CoolDown = new int[MAX_SPELL_LEVEL];
    public int[] vSpell430_CostMP = new int[MAX_SPELL_LEVEL];
    public float spell430_WalkTime = 2f;
    public ItemNight.ELEMENT spellElement430;

    // 腐 431
    public int[] vSpell431_LevelPower = new int[MAX_SPELL_LEVEL];
    public int[] vSpell431_CostMP = new int[MAX_SPELL_LEVEL];
    public float spell431_CoolDown = 10f;
    public ItemNight.ELEMENT spellElement431;

    /// <summary>
    /// readItemTSV fills the throwable values one row per item: dagger row 2, oilBottle 3, bomb 4,
    /// flyBone 5, poisonSting 6, groundSting 7, multiDagger 8 and bloodBomb 9. Column B holds the
    /// base damage, C the level power and G the hurt gate.
    /// </summary>
    public int daggerBaseDmg = 45;
    public int dagger_LevelPower = 20;
    public float dagger_PowerSpeedRate = 2f;
    public int daggerHurtGate = 65;

    public int oilBottleBaseDmg = 5;
    public int oilBottle_LevelPower = 10;
    public float oilBottleHitDmgRate = 2f;

    public int bombBaseDmg = 190;
    public int bomb_LevelPower = 30;
    public int bombHurtGate = 65;

    public int flyBoneBaseDmg = 30;
    public int flyBoneHurtGate = 65;

    public int poisonStingBaseDmg = 30;
    public int poisonStingHurtGate = 30;
    public int poisonSting_LevelPower = 40;
    public float poisonSting_PoisonRate = 0.20f;

    public int groundStingBaseDmg = 3;
    public int groundSting_LevelPower = 50;
    public int groundStingHurtGate = 12;
    public float groundStingExtTimeRate = 0.5f;

    public int multiDaggerBaseDmg = 3;
    public int multiDagger_LevelPower = 50;
    public float multiDagger_PowerSpeedRate = 2f;
    public int multiDaggerHurtGate = 12;

    public int bloodBombBaseDmg = 3;
    public int bloodBombBaseHeal = 5;
    public int bloodBomb_LevelPower = 50;
    public float bloodBomb_PowerHealRate = 1.8f;

    /// <summary>
    /// Consumable values come from rows 19 to 21 of the item sheet: vinegarBuffTime from C19, the
    /// appleJuice values from row 20, and unstunPotionMaxTime from C21.
    /// </summary>
    public float vinegarBuffTime = 3f;
    public float energyStack = 3f;
    public float maxEnergyTime = 10f;
    public int maxEnergyStack = 4;

    public float appleJuiceExtRegenRate = 0.2f;
    public float appleJuiceBuffTime = 10f;
    public int appleJuiceMaxStack = 4;

    public float unstunPotionMaxTime = 10f;
    




    


    /// <summary>
    /// Every reader gets its input here. If a file with this exact name, including its .tsv ending,
    /// exists in the folder KnownFolders.GetPath reports for Downloads, it is copied over
    /// Resources/Config/&lt;name&gt;.bytes under Application.dataPath. The resource
    /// Config/&lt;name&gt; is then opened through File.OpenReadResource. Without a download, the
    /// existing resource is opened unchanged. Callers treat a null result as a missing sheet and
    /// skip all of their assignments.
    /// </summary>
    public static BinReader copyDownLoadFileToConfigAndRead(string fileName)
    {
        string downloadPathName = KnownFolders.GetPath(KnownFolder.Downloads) + "/" + fileName;
        // The true argument lets the copy replace an existing .bytes file. The next line leaves
        // the suffix off because Resources paths are given without their extension.
        if (System.IO.File.Exists(downloadPathName)) System.IO.File.Copy(downloadPathName, Application.dataPath + "/Resources/Config/" + fileName + ".bytes", true);
        return File.OpenReadResource("Config/" + fileName);
    }




    /// <summary>
    /// Keeps the parsed weapon-action sheet in excelTableWeaponAct and copies no cells itself. With
    /// no reader, neither the field nor ItemKeyUI is touched.
    /// </summary>
    void readWeaponSkillTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.weaponSkillTSVFileName);
        if (io != null)
        {
            excelTableWeaponAct = new ExcelTable(io);

            
            // Runs after excelTableWeaponAct has been replaced and before the reader is released.
            ItemKeyUI.INIT_TABLE();

            io.release();
        }
    
    }


    /// <summary>
    /// Fills the eight per-round arrays from rows 2 to 101 of the round sheet. The column order
    /// does not follow the field order: A comes from C, B from D, the ATK rate from E, the spell
    /// rate from F, C from H, D from I, E from K and F from L. The method is public, so it can be
    /// rerun alone without affecting other fields.
    /// </summary>
    public void readRoundMonsterTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.roundMonsterTSV);
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);

            // Each call reads MAX_ROUND cells, so C2 to C101 fill vRound_A[0] to vRound_A[99].
            getArraySequal(excelTable, vRound_A, "C", 2, MAX_ROUND);
            getArraySequal(excelTable, vRound_B, "D", 2, MAX_ROUND);
            getArraySequal(excelTable, vRound_C, "H", 2, MAX_ROUND);
            getArraySequal(excelTable, vRound_D, "I", 2, MAX_ROUND);
            getArraySequal(excelTable, vRound_E, "K", 2, MAX_ROUND);
            getArraySequal(excelTable, vRound_F, "L", 2, MAX_ROUND);
            getArraySequal(excelTable, vRoundATKRate, "E", 2, MAX_ROUND);
            getArraySequal(excelTable, vRoundSpellRate, "F", 2, MAX_ROUND);

            io.release();
        }
    }

    /// <summary>
    /// Copies column B, rows 2 to 10, into vAttribPlusRate, one cell per ATTRIB_PLUS member, with
    /// no scaling. A member not listed here keeps its earlier value.
    /// </summary>
    void readAttribPlusTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.attribPlusTSV);
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);

            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.ATK] = excelTable.getFloat("B2");
            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.SPEED] = excelTable.getFloat("B3");


            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.EXREGEN_SPHP] = excelTable.getFloat("B4");
            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.EXREGEN_MPHP] = excelTable.getFloat("B5");


            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.MAX_MP] = excelTable.getFloat("B6");
            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.MAX_SP] = excelTable.getFloat("B7");
            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.MAX_HP] = excelTable.getFloat("B8");

            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.REGEN_SPHP] = excelTable.getFloat("B9");
            vAttribPlusRate[(int)ActItem.ATTRIB_PLUS.REGEN_MPHP] = excelTable.getFloat("B10");

            io.release();
        }
    }


    /// <summary>
    /// Loads every status-effect constant from fixed cells of one sheet, almost all in column B,
    /// grouped by effect in row blocks. Values written as percentages are divided by 100 on the way
    /// in, and the rest are copied as written. A missing sheet leaves all of them unchanged.
    /// </summary>
    void readBuffEffectTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.buffEffectTSV);
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);
            // B2 is written as a percentage, so 5 becomes 0.05.
            this.fireDmgRate = excelTable.getFloat("B2") / 100f;
            this.fireTickTime = excelTable.getFloat("B3");
            this.fireTotalTime = excelTable.getFloat("B4");
            this.fireResistRate = excelTable.getFloat("B5");
            this.fireDmgRate_B = excelTable.getFloat("B8") / 100f;
            this.fireResistRate_B = excelTable.getFloat("B9") / 100f;
            this.bleedDmgRate = excelTable.getFloat("B19") / 100f;
            this.bleedTickTime = excelTable.getFloat("B20");
            this.bleedTotaltime = excelTable.getFloat("B21");
            this.bleedResistRate = excelTable.getFloat("B22");
            // A B25 of 200 becomes 2.
            this.bleedHurtGateRate = excelTable.getFloat("B25") / 100f;
            this.thunderDmgRate = excelTable.getFloat("B36") / 100f;
            this.thunderBaseTickTime = excelTable.getFloat("B37");
            this.thunderTotalTime = excelTable.getFloat("B38");
            this.thunderResistTimeRate = excelTable.getFloat("B39");
            this.thunderDmgTimeRateA = excelTable.getFloat("B42");
            // Same row as B42, but column D.
            this.thunderDmgTimeRateB = excelTable.getFloat("D42");
            this.thuderMaxDmg = excelTable.getInt("B43");
            this.poisonIncDmg = excelTable.getInt("B54");
            this.poisonTickTime = excelTable.getFloat("B55");
            this.poisonMaxDmg = excelTable.getInt("B56");
            this.poisonDecayTime = excelTable.getFloat("B57");
            this.poisonResistRate = excelTable.getFloat("B58");
            this.iceBaseSlowRate = excelTable.getFloat("B70") / 100f;
            this.iceSlowTotalTime = excelTable.getFloat("B71");
            this.iceSlowTimeResistRate = excelTable.getFloat("B74");
            this.iceFreezeBaseTime = excelTable.getFloat("B77");
            this.iceFreezeDmgRate = excelTable.getFloat("B78");
            this.iceSlowRateResistRate = excelTable.getFloat("B81") / 100f;
            this.iceFreezeDmgResistRate = excelTable.getFloat("B82") / 100f;
            this.curseBaseATKRate = excelTable.getFloat("B85") / 100f;
            this.curseTotalTime = excelTable.getFloat("B86");
            this.resistRate = excelTable.getFloat("B88");
            io.release();
        }
    }

    /// <summary>
    /// Reads three single cells and copies them as written. A missing sheet keeps the initializer
    /// values 0.1, 0.01 and 0.01.
    /// </summary>
    void readHurtTimeTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.hurtGateTSV);
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);
            this.minHurtActTime = excelTable.getFloat("B4");
            this.hurtGateRateA = excelTable.getFloat("B6");
            this.hurtGateRateB = excelTable.getFloat("B8");
            io.release();
        }
    }

    /// <summary>
    /// Builds the eight-step upgrade tables. Step 0 is forced to 0, then steps 1 to 7 read the same
    /// rows in column E for the rate and column B for the cost. Rows 5, 6, 10 and 11 are skipped,
    /// so rows 2 to 4, 7 to 9 and 12 supply the steps in that order.
    /// </summary>
    void readForgeTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.foregeTSV);
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);

            vWeaponUpgradeRate[0] = 0f;
            // The rate is a percentage, so an E2 of 75 becomes 0.75.
            vWeaponUpgradeRate[1] = excelTable.getFloat("E2") / 100f;
            vWeaponUpgradeRate[2] = excelTable.getFloat("E3") / 100f;
            vWeaponUpgradeRate[3] = excelTable.getFloat("E4") / 100f;
            vWeaponUpgradeRate[4] = excelTable.getFloat("E7") / 100f;
            vWeaponUpgradeRate[5] = excelTable.getFloat("E8") / 100f;
            vWeaponUpgradeRate[6] = excelTable.getFloat("E9") / 100f;
            vWeaponUpgradeRate[7] = excelTable.getFloat("E12") / 100f;

            vWeaponUpgradeCost[0] = 0;
            vWeaponUpgradeCost[1] = excelTable.getInt("B2");
            vWeaponUpgradeCost[2] = excelTable.getInt("B3");
            vWeaponUpgradeCost[3] = excelTable.getInt("B4");
            vWeaponUpgradeCost[4] = excelTable.getInt("B7");
            vWeaponUpgradeCost[5] = excelTable.getInt("B8");
            vWeaponUpgradeCost[6] = excelTable.getInt("B9");
            vWeaponUpgradeCost[7] = excelTable.getInt("B12");

            io.release();
        }
    }

    /// <summary>
    /// Copies enchant values as written, mostly from column B. The exceptions are E3 for
    /// sword51EnchantRate and C42 and C46 for the curse side values. The enchant array field
    /// comment lists which indices are written.
    /// </summary>
    void readEnchantTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.enchantTSVFileName);
        
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);
            this.sword51EnchantRate = excelTable.getFloat("E3");
            this.vFireEnchantWeapon[1] = excelTable.getFloat("B2");
            this.vFireEnchantArmor[0] = excelTable.getFloat("B5");
            this.vFireEnchantArmor[1] = excelTable.getFloat("B6");
            this.vBloodEnchantWeapon[1] = excelTable.getFloat("B10");
            this.vBloodEnchantArmor[0] = excelTable.getFloat("B13");
            this.vBloodEnchantArmor[1] = excelTable.getFloat("B14");
            this.vThunderEnchantWeapon[1] = excelTable.getFloat("B18");
            this.vThunderEnchantArmor[0] = excelTable.getFloat("B21");
            this.vThunderEnchantArmor[1] = excelTable.getFloat("B22");
            this.vPoisonEnchantWeapon[1] = excelTable.getFloat("B26");
            this.vPoisonEnchantArmor[0] = excelTable.getFloat("B29");
            this.vPoisonEnchantArmor[1] = excelTable.getFloat("B30");
            this.vIceEnchantWeapon[1] = excelTable.getFloat("B34");
            this.vIceEnchantArmor[0] = excelTable.getFloat("B37");
            this.vIceEnchantArmor[1] = excelTable.getFloat("B38");
            this.vCurseEnchantWeapon[1] = excelTable.getFloat("B42");
            this.curseEnchantWeapon1_C = excelTable.getFloat("C42");
            this.vCurseEnchantArmor[0] = excelTable.getFloat("B45");
            this.vCurseEnchantArmor[1] = excelTable.getFloat("B46");
            this.curseEnchantArmor_1_C = excelTable.getFloat("C46");
            io.release();
        }
    }


    /// <summary>
    /// Copies one row per item from the excelTableItem field into the item fields. readItemTSV()
    /// assigns that field just before calling here, and it must stay that way. Most values are
    /// taken as written, and a few speed and heal rates are turned into multipliers.
    /// </summary>
    void readItemTSV(BinReader io)
    {
        this.daggerBaseDmg = excelTableItem.getInt("B2");
        this.dagger_LevelPower = excelTableItem.getInt("C2");
        // E2 plus one, so a cell of 1 gives the initializer value 2. multiDagger_PowerSpeedRate
        // below reads E8 the same way.
        this.dagger_PowerSpeedRate = excelTableItem.getFloat("E2") + 1f;
        this.daggerHurtGate = excelTableItem.getInt("G2");
        this.oilBottleBaseDmg = excelTableItem.getInt("B3");
        this.oilBottle_LevelPower = excelTableItem.getInt("C3");
        this.oilBottleHitDmgRate = excelTableItem.getInt("I3");
        this.bombBaseDmg = excelTableItem.getInt("B4");
        this.bomb_LevelPower = excelTableItem.getInt("C4");
        this.bombHurtGate = excelTableItem.getInt("G4");
        this.flyBoneBaseDmg = excelTableItem.getInt("B5");
        this.flyBoneHurtGate = excelTableItem.getInt("G5");
        this.poisonStingBaseDmg = excelTableItem.getInt("B6");
        this.poisonStingHurtGate = excelTableItem.getInt("G6");
        this.poisonSting_LevelPower = excelTableItem.getInt("C6");
        this.poisonSting_PoisonRate = excelTableItem.getFloat("I6");
        this.groundStingBaseDmg = excelTableItem.getInt("B7");
        this.groundSting_LevelPower = excelTableItem.getInt("C7");
        this.groundStingHurtGate = excelTableItem.getInt("G7");
        this.groundStingExtTimeRate = excelTableItem.getFloat("E7");
        this.multiDaggerBaseDmg = excelTableItem.getInt("B8");
        this.multiDagger_LevelPower = excelTableItem.getInt("C8");
        this.multiDagger_PowerSpeedRate = excelTableItem.getFloat("E8") + 1f;
        this.multiDaggerHurtGate = excelTableItem.getInt("G8");
        this.bloodBombBaseDmg = excelTableItem.getInt("B9");
        this.bloodBombBaseHeal = excelTableItem.getInt("I9");
        this.bloodBomb_LevelPower = excelTableItem.getInt("C9");
        // E9 divided by 100, plus one, so 80 becomes 1.8.
        this.bloodBomb_PowerHealRate = excelTableItem.getFloat("E9") / 100f + 1f;
        this.vinegarBuffTime = excelTableItem.getFloat("C19");
        // B20 plus one, so 0.2 becomes 1.2.
        this.appleJuiceExtRegenRate = excelTableItem.getFloat("B20") + 1f;
        this.appleJuiceBuffTime = excelTableItem.getFloat("C20");
        this.appleJuiceMaxStack = excelTableItem.getInt("D20");
        this.unstunPotionMaxTime = excelTableItem.getFloat("C21");
    }


    /// <summary>
    /// Copies one row per spell from the excelTableSpell field into the spell fields, forcing level
    /// 0 power to 0 for every spell. Some per-level slots are not read directly. They are fixed
    /// counts, one-plus multipliers, or copies of a neighbouring level's slot, as marked below.
    /// </summary>
    void readSpellTSV(BinReader io)
    {
        // 400
        this.vSpell400_LevelPower[0] = 0;
        this.vSpell400_LevelPower[1] = excelTableSpell.getInt("H2");
        this.vSpell400_LevelPower[2] = excelTableSpell.getInt("K2");
        this.spell400_BaseDmg = excelTableSpell.getFloat("D2");
        this.spell400_StunTime = excelTableSpell.getFloat("E2");
        this.vSpell400_CostMP[0] = excelTableSpell.getInt("F2");
        this.vSpell400_CostMP[1] = excelTableSpell.getInt("J2");
        this.vSpell400_CostMP[2] = excelTableSpell.getInt("J2");
        this.vSpell400_CoolDown[0] = excelTableSpell.getFloat("G2");
        this.vSpell400_CoolDown[1] = excelTableSpell.getFloat("G2");
        this.vSpell400_CoolDown[2] = excelTableSpell.getFloat("M2");
        // The cast to ItemNight.ELEMENT does not check that the value is a defined member of that
        // enum.
        this.spellElement400 = (ItemNight.ELEMENT)excelTableSpell.getElement("N2");
        
        // 401
        this.vSpell401_LevelPower[0] = 0;
        this.vSpell401_LevelPower[1] = excelTableSpell.getInt("H3");
        this.vSpell401_LevelPower[2] = excelTableSpell.getInt("K3");
        this.vSpell401_CostMP[0] = excelTableSpell.getInt("F3");
        this.vSpell401_CostMP[1] = excelTableSpell.getInt("J3");
        this.vSpell401_CostMP[2] = excelTableSpell.getInt("M3");
        this.vSpell401_RecallTime = excelTableSpell.getInt("E3");
        this.spell401_CoolDown = excelTableSpell.getFloat("G3");
        this.spellElement401 = (ItemNight.ELEMENT)excelTableSpell.getElement("N3");

        // 402
        this.vSpell402_LevelPower[0] = 0;
        this.vSpell402_LevelPower[1] = excelTableSpell.getInt("H4");
        this.vSpell402_LevelPower[2] = excelTableSpell.getInt("K4");
        this.spell402_CostMP = excelTableSpell.getInt("F4");
        this.spell402_CharmTime = excelTableSpell.getFloat("E4");
        this.vSpell402_CoolDown[0] = excelTableSpell.getFloat("G4");
        this.vSpell402_CoolDown[1] = excelTableSpell.getFloat("J4");
        this.vSpell402_CoolDown[2] = excelTableSpell.getFloat("M4");
        this.spellElement402 = (ItemNight.ELEMENT)excelTableSpell.getElement("N4");
        
        // 403
        this.vSpell403_LevelPower[0] = 0;
        this.vSpell403_LevelPower[1] = excelTableSpell.getInt("H5");
        this.vSpell403_LevelPower[2] = excelTableSpell.getInt("K5");
        this.vSpell403_SlowTime[0] = excelTableSpell.getInt("E5");
        this.vSpell403_SlowTime[1] = excelTableSpell.getInt("J5");
        this.vSpell403_SlowTime[2] = excelTableSpell.getInt("M5");
        // D5 is a percentage, so 50 becomes 0.5.
        this.spell403_SlowRate = excelTableSpell.getFloat("D5") / 100f;
        this.spell403_CostMP = excelTableSpell.getInt("F5");
        this.spell403_CoolDown = excelTableSpell.getInt("G5");
        this.spellElement403 = (ItemNight.ELEMENT)excelTableSpell.getElement("N5");

        // 404
        this.vSpell404_LevelPower[0] = 0;
        this.vSpell404_LevelPower[1] = excelTableSpell.getInt("H6");
        this.vSpell404_LevelPower[2] = excelTableSpell.getInt("K6");
        this.vSpell404_CostMP[0] = excelTableSpell.getInt("F6");
        this.vSpell404_CostMP[1] = excelTableSpell.getInt("J6");
        this.vSpell404_CostMP[2] = excelTableSpell.getInt("M6");
        this.spell404_WatchTime = excelTableSpell.getFloat("E6");
        this.spell404_CoolDown = excelTableSpell.getFloat("G6");
        this.spellElement404 = (ItemNight.ELEMENT)excelTableSpell.getElement("N6");

        // 405
        this.vSpell405_LevelPower[0] = 0;
        this.vSpell405_LevelPower[1] = excelTableSpell.getInt("H7");
        this.vSpell405_LevelPower[2] = excelTableSpell.getInt("K7");
        this.vSpell405_CostMP[0] = excelTableSpell.getInt("F7");
        this.vSpell405_CostMP[1] = excelTableSpell.getInt("J7");
        this.vSpell405_CostMP[2] = excelTableSpell.getInt("M7");
        this.spell405_WatchTime = excelTableSpell.getFloat("E7");
        this.spell405_CoolDown = excelTableSpell.getFloat("G7");

        // 406
        this.vSpell406_LevelPower[0] = 0;
        this.vSpell406_LevelPower[1] = excelTableSpell.getInt("H8");
        this.vSpell406_LevelPower[2] = excelTableSpell.getInt("K8");
        this.vSpell406_CostMP[0] = excelTableSpell.getInt("F8");
        this.vSpell406_CostMP[1] = excelTableSpell.getInt("J8");
        // Level 2 reuses level 1's cost, and no M8 cell is read.
        this.vSpell406_CostMP[2] = this.vSpell406_CostMP[1];
        this.spell406_BaseDmg = excelTableSpell.getInt("D8");
        this.spell406_KeepTime = excelTableSpell.getInt("E8");
        this.spell406_CoolDown = excelTableSpell.getFloat("G8");
        this.spellElement406 = (ItemNight.ELEMENT)excelTableSpell.getElement("N8");

        // 408
        this.vSpell408_LevelPower[0] = 0;
        this.vSpell408_LevelPower[1] = excelTableSpell.getInt("H9");
        this.vSpell408_LevelPower[2] = excelTableSpell.getInt("K9");
        // Fireball counts are fixed at 1, 2 and 3 for levels 0 to 2 rather than read from row 9.
        this.vSpell408_Count[0] = 1;
        this.vSpell408_Count[1] = 2;
        this.vSpell408_Count[2] = 3;
        this.spell408_CostMP = excelTableSpell.getInt("F9");
        this.spell408_BaseDmg = excelTableSpell.getInt("D9");
        this.spell408_CoolDown = excelTableSpell.getFloat("G9");
        this.spellElement408 = (ItemNight.ELEMENT)excelTableSpell.getElement("N9");

        // 409
        this.vSpell409_LevelPower[0] = 0;
        this.vSpell409_LevelPower[1] = excelTableSpell.getInt("H10");
        this.vSpell409_LevelPower[2] = excelTableSpell.getInt("K10");
        this.vSpell409_Time[0] = excelTableSpell.getInt("E10");
        this.vSpell409_Time[1] = excelTableSpell.getInt("J10");
        this.vSpell409_Time[2] = excelTableSpell.getInt("M10");
        this.spell409_CostMP = excelTableSpell.getInt("F10");
        this.spell409_CoolDown = excelTableSpell.getInt("G10");
        this.spellElement409 = (ItemNight.ELEMENT)excelTableSpell.getElement("N10");

        // 410
        this.vSpell410_LevelPower[0] = 0;
        this.vSpell410_LevelPower[1] = excelTableSpell.getInt("H11");
        this.vSpell410_LevelPower[2] = excelTableSpell.getInt("K11");
        this.spell410_Time = excelTableSpell.getFloat("E11");
        this.spell410_CostMP = excelTableSpell.getInt("F11");
        this.spell410_CoolDown = excelTableSpell.getFloat("G11");
        this.spellElement410 = (ItemNight.ELEMENT)excelTableSpell.getElement("N11");

        // 411
        this.vSpell411_LevelPower[0] = 0;
        this.vSpell411_LevelPower[1] = excelTableSpell.getInt("H12");
        this.vSpell411_LevelPower[2] = excelTableSpell.getInt("K12");
        this.vSpell411_Time[0] = excelTableSpell.getInt("E12");
        this.vSpell411_Time[1] = excelTableSpell.getInt("J12");
        this.vSpell411_Time[2] = this.vSpell411_Time[1];
        this.spell411_BaseResist = excelTableSpell.getInt("D12");
        this.spell411_CostMP = excelTableSpell.getInt("F12");
        this.spell411_CoolDown = excelTableSpell.getFloat("G12");
        this.spellElement411 = (ItemNight.ELEMENT)excelTableSpell.getElement("N12");

        // 412
        this.vSpell412_LevelPower[0] = 0;
        this.vSpell412_LevelPower[1] = excelTableSpell.getInt("H13");
        this.vSpell412_LevelPower[2] = excelTableSpell.getInt("K13");
        this.vSpell412_Time[0] = excelTableSpell.getInt("E13");
        this.vSpell412_Time[1] = excelTableSpell.getInt("J13");
        // Level 2 reuses the level 1 time. For the cooldown below, level 1 reuses level 0 and
        // level 2 reads M13.
        this.vSpell412_Time[2] = this.vSpell412_Time[1];
        this.vSpell412_CoolDown[0] = excelTableSpell.getInt("G13");
        this.vSpell412_CoolDown[1] = this.vSpell412_CoolDown[0];
        this.vSpell412_CoolDown[2] = excelTableSpell.getInt("M13");
        this.spell412_BaseValue = excelTableSpell.getInt("D13");
        this.spell412_CostMP = excelTableSpell.getInt("F13");
        this.spellElement412 = (ItemNight.ELEMENT)excelTableSpell.getElement("N13");

        // 413
        this.vSpell413_LevelPower[0] = 0;
        this.vSpell413_LevelPower[1] = excelTableSpell.getInt("H14");
        this.vSpell413_LevelPower[2] = excelTableSpell.getInt("K14");
        this.vSpell413_RootCount[0] = 1;
        // Level 0 roots one target, and levels 1 and 2 add J14 and M14 to that one, so a J14 of 2
        // gives 3.
        this.vSpell413_RootCount[1] = this.vSpell413_RootCount[0] + excelTableSpell.getInt("J14");
        this.vSpell413_RootCount[2] = this.vSpell413_RootCount[0] + excelTableSpell.getInt("M14");
        this.spell413_RootTime = excelTableSpell.getFloat("E14");
        this.spell413_BaseDmg = excelTableSpell.getInt("D14");
        this.spell413_CostMP = excelTableSpell.getInt("F14");
        this.spell413_CoolDown = excelTableSpell.getInt("G14");
        this.spellElement413 = (ItemNight.ELEMENT)excelTableSpell.getElement("N14");

        // 414
        this.vSpell414_LevelPower[0] = 0;
        this.vSpell414_LevelPower[1] = excelTableSpell.getInt("H15");
        this.vSpell414_LevelPower[2] = excelTableSpell.getInt("K15");
        this.vSpell414_KillRate[0] = excelTableSpell.getFloat("E15");
        this.vSpell414_KillRate[1] = excelTableSpell.getFloat("J15");
        this.vSpell414_KillRate[2] = excelTableSpell.getFloat("M15");
        this.spell414_BaseDmg = excelTableSpell.getInt("D15");
        this.spell414_CostMP = excelTableSpell.getInt("F15");
        this.spell414_CoolDown = excelTableSpell.getFloat("G15");
        this.spellElement414 = (ItemNight.ELEMENT)excelTableSpell.getElement("N15");

        // 415
        this.vSpell415_LevelPower[0] = 0;
        this.vSpell415_LevelPower[1] = excelTableSpell.getInt("H16");
        this.vSpell415_LevelPower[2] = excelTableSpell.getInt("K16");
        this.vSpell415_Time[0] = excelTableSpell.getFloat("E16");
        this.vSpell415_Time[1] = excelTableSpell.getFloat("J16");
        this.vSpell415_Time[2] = this.vSpell415_Time[1];
        this.spell415_BaseShield = excelTableSpell.getInt("D16");
        this.spell415_CostMP = excelTableSpell.getInt("F16");
        this.vSpell415_CoolDown[0] = excelTableSpell.getFloat("G16");
        this.vSpell415_CoolDown[1] = this.vSpell415_CoolDown[0];
        this.vSpell415_CoolDown[2] = excelTableSpell.getFloat("M16");
        this.spellElement415 = (ItemNight.ELEMENT)excelTableSpell.getElement("N16");

        // 416
        this.vSpell416_LevelPower[0] = 0;
        this.vSpell416_LevelPower[1] = excelTableSpell.getInt("H17");
        this.vSpell416_LevelPower[2] = excelTableSpell.getInt("K17");
        this.vSpell416_Time[0] = excelTableSpell.getFloat("E17");
        this.vSpell416_Time[1] = excelTableSpell.getFloat("J17");
        this.vSpell416_Time[2] = excelTableSpell.getFloat("M17");
        this.spell416_BaseDmg = excelTableSpell.getInt("D17");
        this.spell416_CostMP = excelTableSpell.getInt("F17");
        this.spell416_CoolDown = excelTableSpell.getFloat("G17");
        this.spellElement416 = (ItemNight.ELEMENT)excelTableSpell.getElement("N17");

        // 417
        this.vSpell417_LevelPower[0] = 0;
        this.vSpell417_LevelPower[1] = excelTableSpell.getInt("H18");
        this.vSpell417_LevelPower[2] = excelTableSpell.getInt("K18");
        this.vSpell417_StealRate[0] = excelTableSpell.getInt("D18");
        this.vSpell417_StealRate[1] = excelTableSpell.getInt("J18");
        this.vSpell417_StealRate[2] = excelTableSpell.getInt("M18");
        this.spell417_CostMP = excelTableSpell.getInt("F18");
        this.spell417_CoolDown = excelTableSpell.getInt("G18");
        this.spellElement417 = (ItemNight.ELEMENT)excelTableSpell.getElement("N18");

        // 418
        this.vSpell418_LevelPower[0] = 0;
        this.vSpell418_LevelPower[1] = excelTableSpell.getInt("H19");
        this.vSpell418_LevelPower[2] = excelTableSpell.getInt("K19");
        this.vSpell418_ReduceTime[0] = excelTableSpell.getFloat("E19");
        this.vSpell418_ReduceTime[1] = excelTableSpell.getFloat("J19");
        this.vSpell418_ReduceTime[2] = excelTableSpell.getFloat("M19");
        this.spell418_CostHP = excelTableSpell.getInt("F19");
        this.spell418_CoolDown = excelTableSpell.getFloat("G19");
        this.spellElement418 = (ItemNight.ELEMENT)excelTableSpell.getElement("N19");

        // 419
        this.vSpell419_LevelPower[0] = 0;
        this.vSpell419_LevelPower[1] = excelTableSpell.getInt("H20");
        this.vSpell419_LevelPower[2] = excelTableSpell.getInt("K20");
        this.vSpell419_Dmg[0] = excelTableSpell.getInt("D20");
        this.vSpell419_Dmg[1] = excelTableSpell.getInt("J20");
        this.vSpell419_Dmg[2] = excelTableSpell.getInt("M20");
        this.spell419_Time = excelTableSpell.getFloat("E20");
        this.spell419_CoolDown = excelTableSpell.getFloat("G20");
        this.spellElement419 = (ItemNight.ELEMENT)excelTableSpell.getElement("N20");

        // 420
        this.vSpell420_LevelPower[0] = 0;
        this.vSpell420_LevelPower[1] = excelTableSpell.getInt("H21");
        this.vSpell420_LevelPower[2] = excelTableSpell.getInt("K21");
        this.vSpell420_PoisonTime[0] = excelTableSpell.getFloat("E21");
        this.vSpell420_PoisonTime[1] = excelTableSpell.getFloat("J21");
        this.vSpell420_PoisonTime[2] = excelTableSpell.getFloat("M21");
        this.spell420_BaseDmg = excelTableSpell.getInt("D21");
        this.spell420_CostMP = excelTableSpell.getInt("F21");
        this.spell420_CoolDown = excelTableSpell.getInt("G21");
        this.spellElement420 = (ItemNight.ELEMENT)excelTableSpell.getElement("N21");

        // 421
        this.vSpell421_LevelPower[0] = 0;
        this.vSpell421_LevelPower[1] = excelTableSpell.getInt("H22");
        this.vSpell421_LevelPower[2] = excelTableSpell.getInt("K22");
        this.vSpell421_CostMP[0] = excelTableSpell.getInt("F22");
        this.vSpell421_CostMP[1] = excelTableSpell.getInt("J22");
        this.vSpell421_CostMP[2] = excelTableSpell.getInt("M22");
        this.spell421_Dmg = excelTableSpell.getInt("D22");
        this.spell421_CoolDown = excelTableSpell.getFloat("G22");
        this.spellElement421 = (ItemNight.ELEMENT)excelTableSpell.getElement("N22");

        // 422
        this.vSpell422_LevelPower[0] = 0;
        this.vSpell422_LevelPower[1] = excelTableSpell.getInt("H23");
        this.vSpell422_LevelPower[2] = excelTableSpell.getInt("K23");
        this.vSpell422_CostMP[0] = excelTableSpell.getInt("F23");
        this.vSpell422_CostMP[1] = excelTableSpell.getInt("J23");
        this.vSpell422_CostMP[2] = this.vSpell422_CostMP[1];
        this.spell422_BaseDmg = excelTableSpell.getInt("D23");
        this.spell422_CoolDown = excelTableSpell.getFloat("G23");
        this.spellElement422 = (ItemNight.ELEMENT)excelTableSpell.getElement("N23");

        // 423
        this.vSpell423_LevelPower[0] = 0;
        this.vSpell423_LevelPower[1] = excelTableSpell.getInt("H24");
        this.vSpell423_LevelPower[2] = excelTableSpell.getInt("K24");
        this.spell423_CostMP = excelTableSpell.getInt("F24");
        this.vSpell423_CoolDown[0] = excelTableSpell.getFloat("G24");
        this.vSpell423_CoolDown[1] = this.vSpell423_CoolDown[0];
        this.vSpell423_CoolDown[2] = excelTableSpell.getFloat("M24");
        this.vSpell423_RockTime[0] = excelTableSpell.getFloat("E24");
        this.vSpell423_RockTime[1] = excelTableSpell.getFloat("J24");
        this.vSpell423_RockTime[2] = this.vSpell423_RockTime[1];
        this.spell423_BaseDmg = excelTableSpell.getInt("D24");
        this.spellElement423 = (ItemNight.ELEMENT)excelTableSpell.getElement("N24");

        // 424
        this.vSpell424_LevelPower[0] = 0;
        this.vSpell424_LevelPower[1] = excelTableSpell.getInt("H25");
        this.vSpell424_LevelPower[2] = excelTableSpell.getInt("K25");
        this.vSpell424_CostMP[0] = excelTableSpell.getInt("F25");
        this.vSpell424_CostMP[1] = excelTableSpell.getInt("J25");
        this.vSpell424_CostMP[2] = this.vSpell424_CostMP[1];
        this.vSpell424_DmgRate[0] = 1f;
        this.vSpell424_DmgRate[1] = 1f;
        // M25 plus one, so 0.5 becomes 1.5. Levels 0 and 1 stay at 1.
        this.vSpell424_DmgRate[2] = excelTableSpell.getFloat("M25") + 1f;
        this.spell424_BaseDmg = excelTableSpell.getInt("D25");
        this.spell424_CoolDown = excelTableSpell.getFloat("G25");
        this.spellElement424 = (ItemNight.ELEMENT)excelTableSpell.getElement("N25");

        // 425
        this.vSpell425_LevelPower[0] = 0;
        this.vSpell425_LevelPower[1] = excelTableSpell.getInt("H26");
        this.vSpell425_LevelPower[2] = excelTableSpell.getInt("K26");
        this.vSpell425_WindTime[0] = excelTableSpell.getFloat("E26");
        this.vSpell425_WindTime[1] = excelTableSpell.getFloat("E26");
        this.vSpell425_WindTime[2] = excelTableSpell.getFloat("M26");
        this.vSpell425_SpeedRate[0] = 1f;
        // 1 plus J26 percent, so 20 becomes 1.2, and levels 1 and 2 get the same value.
        this.vSpell425_SpeedRate[1] = 1f + excelTableSpell.getFloat("J26") / 100f;
        this.vSpell425_SpeedRate[2] = 1f + excelTableSpell.getFloat("J26") / 100f;
        this.spell425_BaseDmg = excelTableSpell.getInt("D26");
        this.spell425_CostMP = excelTableSpell.getInt("F26");
        this.spell425_CoolDown = excelTableSpell.getInt("G26");
        this.spellElement425 = (ItemNight.ELEMENT)excelTableSpell.getElement("N26");

        // 426
        this.vSpell426_LevelPower[0] = 0;
        this.vSpell426_LevelPower[1] = excelTableSpell.getInt("H27");
        this.vSpell426_LevelPower[2] = excelTableSpell.getInt("K27");
        this.vSpell426_SnakeCount[0] = excelTableSpell.getInt("E27");
        this.vSpell426_SnakeCount[1] = excelTableSpell.getInt("J27");
        this.vSpell426_SnakeCount[2] = excelTableSpell.getInt("M27");
        this.spell426_BaseDmg = excelTableSpell.getInt("D27");
        this.spell426_CostMP = excelTableSpell.getInt("F27");
        this.spell426_CoolDown = excelTableSpell.getFloat("G27");
        this.spellElement426 = (ItemNight.ELEMENT)excelTableSpell.getElement("N27");

        // 427
        this.vSpell427_LevelPower[0] = 0;
        this.vSpell427_LevelPower[1] = excelTableSpell.getInt("H28");
        this.vSpell427_LevelPower[2] = excelTableSpell.getInt("K28");
        this.vSpell427_CrowCount[0] = excelTableSpell.getInt("E28");
        this.vSpell427_CrowCount[1] = excelTableSpell.getInt("J28");
        this.vSpell427_CrowCount[2] = excelTableSpell.getInt("M28");
        this.spell427_BaseDmg = excelTableSpell.getInt("D28");
        this.spell427_CostMP = excelTableSpell.getInt("F28");
        this.spell427_CoolDown = excelTableSpell.getFloat("G28");
        this.spellElement427 = (ItemNight.ELEMENT)excelTableSpell.getElement("N28");

        // 428
        this.vSpell428_LevelPower[0] = 0;
        this.vSpell428_LevelPower[1] = excelTableSpell.getInt("H29");
        this.vSpell428_LevelPower[2] = excelTableSpell.getInt("K29");
        this.vSpell428_DmgRate[0] = 1f;
        // J29 and M29 are added as written, with no percentage scaling, so 0.3 gives 1.3.
        this.vSpell428_DmgRate[1] = 1f + excelTableSpell.getFloat("J29");
        this.vSpell428_DmgRate[2] = 1f + excelTableSpell.getFloat("M29");
        this.spell428_BaseDmg = excelTableSpell.getInt("D29");
        this.spell428_CostMP = excelTableSpell.getInt("F29");
        this.spell428_CoolDown = excelTableSpell.getFloat("G29");
        this.spellElement428 = (ItemNight.ELEMENT)excelTableSpell.getElement("N29");

        // 429
        this.vSpell429_LevelPower[0] = 0;
        this.vSpell429_LevelPower[1] = excelTableSpell.getInt("H30");
        this.vSpell429_LevelPower[2] = excelTableSpell.getInt("K30");
        this.vSpell429_BallCount[0] = excelTableSpell.getInt("E30");
        this.vSpell429_BallCount[1] = excelTableSpell.getInt("J30");
        this.vSpell429_BallCount[2] = excelTableSpell.getInt("M30");
        this.spell429_BaseDmg = excelTableSpell.getInt("D30");
        this.spell429_CostMP = excelTableSpell.getInt("F30");
        this.spell429_CoolDown = excelTableSpell.getFloat("G30");
        this.spellElement429 = (ItemNight.ELEMENT)excelTableSpell.getElement("N30");

        // 430
        this.vSpell430_LevelPower[0] = 0;
        this.vSpell430_LevelPower[1] = excelTableSpell.getInt("H31");
        this.vSpell430_LevelPower[2] = excelTableSpell.getInt("K31");
        this.vSpell430_CoolDown[0] = excelTableSpell.getInt("G31");
        this.vSpell430_CoolDown[1] = excelTableSpell.getInt("J31");
        // The level 2 cooldown reuses level 1. For the cost below, level 1 reuses level 0 and
        // level 2 reads M31.
        this.vSpell430_CoolDown[2] = this.vSpell430_CoolDown[1];
        this.vSpell430_CostMP[0] = excelTableSpell.getInt("F31");
        this.vSpell430_CostMP[1] = this.vSpell430_CostMP[0];
        this.vSpell430_CostMP[2] = excelTableSpell.getInt("M31");
        this.spell430_WalkTime = excelTableSpell.getInt("E31");
        this.spellElement430 = (ItemNight.ELEMENT)excelTableSpell.getElement("N31");

        // 431
        this.vSpell431_LevelPower[0] = 0;
        this.vSpell431_LevelPower[1] = excelTableSpell.getInt("H32");
        this.vSpell431_LevelPower[2] = excelTableSpell.getInt("K32");
        this.vSpell431_CostMP[0] = excelTableSpell.getInt("F32");
        this.vSpell431_CostMP[1] = excelTableSpell.getInt("J32");
        this.vSpell431_CostMP[2] = excelTableSpell.getInt("M32");
        this.spell431_CoolDown = excelTableSpell.getFloat("G32");
        this.spellElement431 = (ItemNight.ELEMENT)excelTableSpell.getElement("N32");


        
    }
    /// <summary>
    /// Parses the spell sheet and hands off to the copy overload. With a null reader, neither
    /// excelTableSpell nor any spell field changes.
    /// </summary>
    void readSpellTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.spellTSVFileName );
        if (io != null)
        {
            // Assigned before the overload call because that overload reads every cell through
            // this field.
            excelTableSpell = new ExcelTable(io);


            this.readSpellTSV(io);


            io.release();
        }
    }

    /// <summary>
    /// Parses the item sheet and hands off to the copy overload. With a null reader, neither
    /// excelTableItem nor any item field changes.
    /// </summary>
    void readItemTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.itemTSVFileName);
        if (io != null)
        {
            // Assigned before the overload call because that overload reads every cell through
            // this field.
            excelTableItem = new ExcelTable(io);

            this.readItemTSV(io);
            




            io.release();
        }
    }

    /// <summary>
    /// Only parses the monster sheet and stores it in excelTableMonster; no cells are copied here.
    /// It is public, so it can reload that sheet alone. A null reader leaves the previous table in
    /// place.
    /// </summary>
    public void readMonsterTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.monsterTSVFileName);
        if (io != null)
        {
            excelTableMonster = new ExcelTable(io);

            

            io.release();
        }
    }

    /// <summary>
    /// Logs a caller-supplied label, then all four vDagger7 slots of the shared instance, which
    /// readSkillTSV fills from row 71.
    /// </summary>
    public static void DumpDagger7(string info)
    {
        Debug.Log(info);
        Debug.Log("FormulaTable.theOne.vDagger7[0] :" + FormulaTable.theOne.vDagger7[0]);
        Debug.Log("FormulaTable.theOne.vDagger7[1] :" + FormulaTable.theOne.vDagger7[1]);
        Debug.Log("FormulaTable.theOne.vDagger7[2] :" + FormulaTable.theOne.vDagger7[2]);
        Debug.Log("FormulaTable.theOne.vDagger7[3] :" + FormulaTable.theOne.vDagger7[3]);
    }
    /// <summary>
    /// Fills every per-level skill array and keeps the parsed sheet in excelTableSkill. Each array
    /// takes one row, with levels 1 to 3 in columns B to D. Index 0 is a constant baseline, or a
    /// column E cell for vDagger0, vDagger7 and vBow3. Many rows are transformed on the way in, so
    /// the stored number is often not the cell itself.
    /// </summary>
    void readSkillTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.skillTSVFileName);
        if (io != null)
        {
            excelTableSkill = new ExcelTable(io);
            // 戟0
            this.vMisc17[0] = 0;
            this.vMisc17[1] = excelTableSkill.getFloat("B20");
            this.vMisc17[2] = excelTableSkill.getFloat("C20");
            this.vMisc17[3] = excelTableSkill.getFloat("D20");
            // 戟0
            this.vMisc16[0] = 1f;
            // One minus the cell, so a B19 of 0.2 stores 0.8. A cell of 0 would match the baseline
            // 1.
            this.vMisc16[1] = 1f - excelTableSkill.getFloat("B19");
            this.vMisc16[2] = 1f - excelTableSkill.getFloat("C19");
            this.vMisc16[3] = 1f - excelTableSkill.getFloat("D19");
            // 戟1
            this.vMisc15[0] = 0f;
            this.vMisc15[1] = excelTableSkill.getFloat("B18");
            this.vMisc15[2] = excelTableSkill.getFloat("C18");
            // 戟2
            this.vMisc14[0] = 0.45f;
            // 0.45 plus the cell, so a B17 of 0.1 stores 0.55.
            this.vMisc14[1] = 0.45f + excelTableSkill.getFloat("B17");
            this.vMisc14[2] = 0.45f + excelTableSkill.getFloat("C17");
            this.vMisc14[3] = 0.45f + excelTableSkill.getFloat("D17");
            // 戟4
            this.vMisc13[0] = 0f;
            this.vMisc13[1] = excelTableSkill.getFloat("B16");
            this.vMisc13[2] = excelTableSkill.getFloat("C16");
            this.vMisc13[3] = excelTableSkill.getFloat("D16");
            // 戟5
            this.vMisc12[0] = 0;
            this.vMisc12[1] = excelTableSkill.getInt("B15");
            this.vMisc12[2] = excelTableSkill.getInt("C15");
            this.vMisc12[3] = excelTableSkill.getInt("D15");
            // 戟6
            this.vMisc11[0] = 0f;
            this.vMisc11[1] = excelTableSkill.getFloat("B14");
            this.vMisc11[2] = excelTableSkill.getFloat("C14");
            this.vMisc11[3] = excelTableSkill.getFloat("D14");
            // 戟7A
            this.vMisc10[0] = 0f;
            this.vMisc10[1] = excelTableSkill.getFloat("B13");
            this.vMisc10[2] = excelTableSkill.getFloat("C13");
            this.vMisc10[3] = excelTableSkill.getFloat("D13");
            // 戟7B
            this.vMisc9[0] = 0f;
            this.vMisc9[1] = excelTableSkill.getFloat("B12");
            this.vMisc9[2] = excelTableSkill.getFloat("C12");
            this.vMisc9[3] = excelTableSkill.getFloat("D12");
            // 戟8
            this.vMisc8[0] = 0;
            this.vMisc8[1] = excelTableSkill.getInt("B11");
            this.vMisc8[2] = excelTableSkill.getInt("C11");
            this.vMisc8[3] = excelTableSkill.getInt("D11");
            // 戟9
            this.vMisc6[0] = -0.5f;
            // A B9 of 0.2 gives -(1 - 0.5 * 1.2) = -0.4. A cell of 0 gives -0.5, the same value as
            // the index 0 baseline.
            this.vMisc6[1] = -(1f - 0.5f * (1f + excelTableSkill.getFloat("B9")));
            this.vMisc6[2] = -(1f - 0.5f * (1f + excelTableSkill.getFloat("C9")));
            // Index 3 copies index 2 instead of reading D9, and vMisc5 below does the same for row
            // 8.
            this.vMisc6[3] = this.vMisc6[2];
            // 戟10
            this.vMisc5[0] = 1f * 3f;
            // Three times one minus the cell, so a B8 of 0.25 gives 2.25. A cell of 0 gives 3,
            // matching index 0.
            this.vMisc5[1] = 3f * (1f - excelTableSkill.getFloat("B8"));
            this.vMisc5[2] = 3f * (1f - excelTableSkill.getFloat("C8"));
            this.vMisc5[3] = this.vMisc5[2];
            // 戟?
            this.vMisc3[0] = 0f;
            this.vMisc3[1] = excelTableSkill.getFloat("B6");
            this.vMisc3[2] = excelTableSkill.getFloat("C6");
            this.vMisc3[3] = excelTableSkill.getFloat("D6");
            // 戟12
            this.vMisc2[0] = 0;
            this.vMisc2[1] = excelTableSkill.getInt("B5");
            this.vMisc2[2] = excelTableSkill.getInt("C5");
            this.vMisc2[3] = excelTableSkill.getInt("D5");
            // 戟13
            this.vMisc1[0] = 1f;
            // One plus the cell, so a B4 of 0.3 gives 1.3. vMisc0 below does the same with row 3.
            this.vMisc1[1] = 1f + excelTableSkill.getFloat("B4");
            this.vMisc1[2] = 1f + excelTableSkill.getFloat("C4");
            this.vMisc1[3] = 1f + excelTableSkill.getFloat("D4");
            // 戟14
            this.vMisc0[0] = 1f;
            this.vMisc0[1] = 1f + excelTableSkill.getFloat("B3");
            this.vMisc0[2] = 1f + excelTableSkill.getFloat("C3");
            this.vMisc0[3] = 1f + excelTableSkill.getFloat("D3");
            // 匕首11
            this.vDagger11[0] = 1f;
            this.vDagger11[1] = excelTableSkill.getFloat("B75");
            this.vDagger11[2] = excelTableSkill.getFloat("C75");
            this.vDagger11[3] = excelTableSkill.getFloat("D75");
            // 匕首10
            this.vDagger10[0] = 1f;
            this.vDagger10[1] = excelTableSkill.getFloat("B74");
            this.vDagger10[2] = excelTableSkill.getFloat("C74");
            this.vDagger10[3] = excelTableSkill.getFloat("D74");
            // 匕首9
            this.vDagger9[0] = 1f;
            this.vDagger9[1] = excelTableSkill.getFloat("B73");
            this.vDagger9[2] = excelTableSkill.getFloat("C73");
            this.vDagger9[3] = excelTableSkill.getFloat("D73");
            // 匕首7
            this.vDagger7[0] = excelTableSkill.getFloatInfo("E71");
            this.vDagger7[1] = excelTableSkill.getFloatInfo("B71");
            this.vDagger7[2] = excelTableSkill.getFloatInfo("C71");
            this.vDagger7[3] = excelTableSkill.getFloatInfo("D71");
            // 匕首6A
            this.vDagger6A[0] = 1f;
            this.vDagger6A[1] = excelTableSkill.getFloat("B69");
            this.vDagger6A[2] = excelTableSkill.getFloat("C69");
            this.vDagger6A[3] = excelTableSkill.getFloat("D69");
            // 匕首6B
            this.vDagger6B[0] = 1f;
            this.vDagger6B[1] = excelTableSkill.getFloat("B70");
            this.vDagger6B[2] = excelTableSkill.getFloat("C70");
            this.vDagger6B[3] = excelTableSkill.getFloat("D70");
            // 匕首5A
            this.vDagger5A[0] = 1f;
            this.vDagger5A[1] = excelTableSkill.getFloat("B67");
            this.vDagger5A[2] = excelTableSkill.getFloat("C67");
            this.vDagger5A[3] = excelTableSkill.getFloat("D67");
            // 匕首5B
            this.vDagger5B[0] = 1f;
            this.vDagger5B[1] = excelTableSkill.getFloat("B68");
            this.vDagger5B[2] = excelTableSkill.getFloat("C68");
            this.vDagger5B[3] = excelTableSkill.getFloat("D68");

            // These are single cells with no level slots.
            this.dagger4A = excelTableSkill.getInt("B64");
            this.dagger4B = excelTableSkill.getFloat("B65");
            this.dagger4C = excelTableSkill.getInt("B66");

            // 匕首3
            this.vDagger3[0] = 1f;
            // One minus the cell, so a B63 of 0.2 stores 0.8.
            this.vDagger3[1] = 1f - excelTableSkill.getFloat("B63");
            this.vDagger3[2] = 1f - excelTableSkill.getFloat("C63");
            this.vDagger3[3] = 1f - excelTableSkill.getFloat("D63");
            // 匕首2
            this.vDagger2[0] = 0f;
            this.vDagger2[1] = excelTableSkill.getFloat("B62");
            this.vDagger2[2] = excelTableSkill.getFloat("C62");
            this.vDagger2[3] = excelTableSkill.getFloat("D62");
            // 匕首1
            this.vDagger1[0] = 0;
            this.vDagger1[1] = excelTableSkill.getInt("B61");
            this.vDagger1[2] = excelTableSkill.getInt("C61");
            this.vDagger1[3] = excelTableSkill.getInt("D61");
            // 匕首0
            this.vDagger0[0] = excelTableSkill.getFloat("E60");
            this.vDagger0[1] = excelTableSkill.getFloat("B60");
            this.vDagger0[2] = excelTableSkill.getFloat("C60");
            this.vDagger0[3] = excelTableSkill.getFloat("D60");

            // 斧0
            this.vAxe0[0] = 0;
            this.vAxe0[1] = excelTableSkill.getInt("B44");
            this.vAxe0[2] = excelTableSkill.getInt("C44");
            this.vAxe0[3] = excelTableSkill.getInt("D44");
            // 斧1
            this.vAxe1[0] = 0f;
            this.vAxe1[1] = excelTableSkill.getFloat("B45");
            this.vAxe1[2] = excelTableSkill.getFloat("C45");
            this.vAxe1[3] = excelTableSkill.getFloat("D45");
            // 斧2
            this.vAxe2[0] = 1f;
            // vAxe2 is the only axe array stored as one minus its cell.
            this.vAxe2[1] = 1f - excelTableSkill.getFloat("B46");
            this.vAxe2[2] = 1f - excelTableSkill.getFloat("C46");
            this.vAxe2[3] = 1f - excelTableSkill.getFloat("D46");
            // 斧3
            this.vAxe3[0] = 0f;
            this.vAxe3[1] = excelTableSkill.getFloat("B47");
            this.vAxe3[2] = excelTableSkill.getFloat("C47");
            this.vAxe3[3] = excelTableSkill.getFloat("D47");
            // 斧4
            this.vAxe4[0] = 1f;
            this.vAxe4[1] = excelTableSkill.getFloat("B48");
            this.vAxe4[2] = excelTableSkill.getFloat("C48");
            this.vAxe4[3] = excelTableSkill.getFloat("D48");
            // 斧5
            this.vAxe5[0] = 1f;
            this.vAxe5[1] = excelTableSkill.getFloat("B49");
            this.vAxe5[2] = excelTableSkill.getFloat("C49");
            this.vAxe5[3] = excelTableSkill.getFloat("D49");
            // 斧6A
            this.vAxe6A[0] = 1f;
            this.vAxe6A[1] = excelTableSkill.getFloat("B50");
            this.vAxe6A[2] = excelTableSkill.getFloat("C50");
            this.vAxe6A[3] = excelTableSkill.getFloat("D50");
            // 斧6B
            this.vAxe6B[0] = 1f;
            this.vAxe6B[1] = excelTableSkill.getFloat("B51");
            this.vAxe6B[2] = excelTableSkill.getFloat("C51");
            this.vAxe6B[3] = excelTableSkill.getFloat("D51");
            // 斧7
            this.vAxe7[0] = 0f;
            this.vAxe7[1] = excelTableSkill.getFloat("B52");
            this.vAxe7[2] = excelTableSkill.getFloat("C52");
            this.vAxe7[3] = excelTableSkill.getFloat("D52");
            // 斧8
            this.vAxe8[0] = 0f;
            this.vAxe8[1] = excelTableSkill.getFloat("B53");
            this.vAxe8[2] = excelTableSkill.getFloat("C53");
            this.vAxe8[3] = excelTableSkill.getFloat("D53");
            // 斧9
            this.vAxe9[0] = 0f;
            this.vAxe9[1] = excelTableSkill.getFloat("B54");
            this.vAxe9[2] = excelTableSkill.getFloat("C54");
            this.vAxe9[3] = excelTableSkill.getFloat("D54");
            // 斧10A
            this.vAxe10A[0] = 0f;
            this.vAxe10A[1] = excelTableSkill.getFloat("B55");
            this.vAxe10A[2] = excelTableSkill.getFloat("C55");
            this.vAxe10A[3] = excelTableSkill.getFloat("D55");
            // 斧10B
            this.vAxe10B[0] = 0f;
            this.vAxe10B[1] = excelTableSkill.getFloat("B56");
            this.vAxe10B[2] = excelTableSkill.getFloat("C56");
            this.vAxe10B[3] = excelTableSkill.getFloat("D56");
            // 斧11
            this.vAxe11[0] = 0f;
            this.vAxe11[1] = excelTableSkill.getFloat("B57");
            this.vAxe11[2] = excelTableSkill.getFloat("C57");
            this.vAxe11[3] = excelTableSkill.getFloat("D57");
            // 弓3
            this.vBow3[0] = 1f - excelTableSkill.getFloat("E78");
            this.vBow3[1] = 1f - excelTableSkill.getFloat("B78");
            this.vBow3[2] = 1f - excelTableSkill.getFloat("C78");
            this.vBow3[3] = 1f - excelTableSkill.getFloat("D78");
            // 弓2
            this.vBow2[0] = 1f;
            // B80 minus one, so a cell of 1.5 gives 0.5.
            this.vBow2[1] = excelTableSkill.getFloat("B80") - 1f;
            // 弓5
            this.vBow5[0] = 0f;
            this.vBow5[1] = excelTableSkill.getFloat("B83");
            this.vBow5[2] = excelTableSkill.getFloat("C83");
            this.vBow5[3] = excelTableSkill.getFloat("D83");
            // 弓7A
            this.vBow7A[0] = 1f;
            this.vBow7A[1] = 1f - excelTableSkill.getFloat("B85");
            this.vBow7A[2] = 1f - excelTableSkill.getFloat("C85");
            this.vBow7A[3] = 1f - excelTableSkill.getFloat("D85");
            // 弓8
            this.vBow8[0] = 1f;
            this.vBow8[1] = excelTableSkill.getFloat("B87");
            this.vBow8[2] = excelTableSkill.getFloat("C87");
            // 劍0
            this.vSword0[0] = 0;
            this.vSword0[1] = excelTableSkill.getInt("B24");
            this.vSword0[2] = excelTableSkill.getInt("C24");
            this.vSword0[3] = excelTableSkill.getInt("D24");
            // 劍2A
            this.vSword2A[0] = 0f;
            this.vSword2A[1] = excelTableSkill.getFloat("B26");
            this.vSword2A[2] = excelTableSkill.getFloat("C26");
            this.vSword2A[3] = excelTableSkill.getFloat("D26");
            // 劍2B
            this.vSword2B[0] = 0f;
            this.vSword2B[1] = excelTableSkill.getFloat("B27");
            this.vSword2B[2] = excelTableSkill.getFloat("C27");
            this.vSword2B[3] = excelTableSkill.getFloat("D27");
            // 劍3
            this.vSword3[0] = 0;
            this.vSword3[1] = excelTableSkill.getInt("B28");
            this.vSword3[2] = excelTableSkill.getInt("C28");
            // 劍4A
            this.vSword4A[0] = 0;
            this.vSword4A[1] = (int)(Talribex.ActSystem.ActEvent.timeToFrame(excelTableSkill.getFloat("B29")));
            this.vSword4A[2] = (int)(Talribex.ActSystem.ActEvent.timeToFrame(excelTableSkill.getFloat("B30")));
            // 劍4B
            this.vSword4B[0] = 0f;
            this.vSword4B[1] = excelTableSkill.getFloat("C29");
            this.vSword4B[2] = excelTableSkill.getFloat("C30");
            // 劍5A
            this.vSword5A[0] = 0f;
            this.vSword5A[1] = excelTableSkill.getFloat("B31");
            // 劍5B
            this.vSword5B[0] = 0;
            this.vSword5B[1] = excelTableSkill.getInt("B32");
            // 劍6
            this.vSword6[0] = 0f;
            this.vSword6[1] = excelTableSkill.getFloat("B33");
            // 劍8A
            this.vSword8A[0] = 0f;
            this.vSword8A[1] = excelTableSkill.getFloat("B35");
            this.vSword8A[2] = excelTableSkill.getFloat("C35");
            // 劍8B
            this.vSword8B[0] = 0f;
            this.vSword8B[1] = excelTableSkill.getFloat("B36");
            this.vSword8B[2] = excelTableSkill.getFloat("C36");
            // 劍9
            this.vSword9[0] = 0f;
            // Cell minus one, so a B37 of 1.25 gives 0.25.
            this.vSword9[1] = excelTableSkill.getFloat("B37") - 1f;
            this.vSword9[2] = excelTableSkill.getFloat("C37") - 1f;
            this.vSword9[3] = excelTableSkill.getFloat("D37") - 1f;
            // 劍10
            this.vSword10[0] = 0f;
            this.vSword10[1] = excelTableSkill.getFloat("B38");
            this.vSword10[2] = excelTableSkill.getFloat("C38");
            this.vSword10[3] = excelTableSkill.getFloat("D38");
            // 劍11
            this.vSword11[0] = 0f;
            this.vSword11[1] = excelTableSkill.getFloat("B39");
            // vSword11 has two slots, so only B39 is read. The reader is released only after every
            // skill array is filled.
            io.release();
        }
    }

    /// <summary>
    /// Reads count consecutive cells down one column, starting at row initOffset, into vArray[0] to
    /// vArray[count - 1]. The first cell is stored as is. Any later cell equal to zero takes the
    /// previous stored value, so cells 1, 0, 0, 1.5 give 1, 1, 1, 1.5. A zero first cell stays 0
    /// and carries forward until a nonzero cell appears. count must not exceed vArray.Length, or
    /// the loop throws IndexOutOfRangeException.
    /// </summary>
    void getArraySequal(ExcelTable table, float[] vArray, string columnName, int initOffset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The parentheses add the row numbers before concatenation. Column C, offset 2 and i 3
            // give "C5"; without the parentheses the string would be "C23".
            float f = table.getFloat(columnName + (initOffset + i));
            // Index 0 has no earlier value to inherit, so even a zero is kept.
            if (i == 0)
            {
                vArray[i] = f;
            }
            else if (f == 0f)
            {
                // Zero means repeat the previous entry, so a zero cannot be stored after index 0.
                vArray[i] = vArray[i - 1];
            }
            else
            {
                vArray[i] = f;
            }
        }
    }

    void readMagicItemTSV()
    {
        BinReader io = copyDownLoadFileToConfigAndRead(this.magicItemTSVFileName);
        if (io != null)
        {
            ExcelTable excelTable = new ExcelTable(io);
            // vItemDmgExtRate[10] comes from H13, or repeats index 9 when H13 is zero.
            getArraySequal(
                excelTable,
                this.vItemDmgExtRate,
                "H",
                3,
                FormulaTable.MAX_POWER
            );
            getArraySequal(
                excelTable,
                this.vItemThrowExtRate,
                "I",
                3,
                FormulaTable.MAX_POWER
            );
            getArraySequal(
                excelTable,
                this.vItemRecoveryExtRate,
                "J",
                3,
                FormulaTable.MAX_POWER
            );

            // [2] 魔法
            getArraySequal(
                excelTable,
                this.vMagicDmgExtRate,
                "B",
                3,
                FormulaTable.MAX_POWER
            );

            getArraySequal(
                excelTable,
                this.vMagicMPExtMaxValue,
                "C",
                3,
                FormulaTable.MAX_POWER
            );

            getArraySequal(
                excelTable,
                this.vMagicCastExtRate,
                "D",
                3,
                FormulaTable.MAX_POWER
            );

            getArraySequal(
                excelTable,
                this.vMagicMPExtRegenRate,
                "E",
                3,
                FormulaTable.MAX_POWER
            );


            // Row 1 sits above the power rows, which start at row 3, so getArraySequal never reads
            // it.
            this.initMaxMP = excelTable.getInt("C1");
            this.initMPRegen = excelTable.getFloat("E1");
            io.release();
        }
    }



    /// <summary>
    /// Reloads the experience table and then every formula sheet. Each reader is independent of the
    /// others, since the spell and item readers parse their own sheets before copying.
    /// ItemExt.UpdateFormula and the hero refresh run last, after all sheets are applied.
    /// Night.Game.theOne.curStage must be set and its main object must be a Hero.
    /// </summary>
    public void readTSV()
    {
        // The experience table is loaded by LevelExp, before any formula sheet.
        LevelExp.expTable.read();
        this.readRoundMonsterTSV();
        this.readAttribPlusTSV();
        this.readBuffEffectTSV();
        this.readForgeTSV();
        this.readMonsterTSV();
        this.readSkillTSV();
        this.readHurtTimeTSV();
        this.readEnchantTSV();
        this.readMagicItemTSV();

        this.readSpellTSV();

        // [3] 道具
        this.readItemTSV();

        this.readWeaponSkillTSV();


        // Called only after every reader above has finished, so it runs against the fully loaded
        // values.
        ItemExt.UpdateFormula();


        // The as cast returns null if the main object is not a Hero, and the next line then throws
        // NullReferenceException.
        Hero hero = Night.Game.theOne.curStage.getMainObj() as Hero;

        hero.remapItemExtEnchant();

        // The hero's maxima are rebuilt last, after the enchant remap and UpdateFormula have run.
        hero.buildMaxHP_SP_MP();
    }

    
}
