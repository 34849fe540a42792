/*
 * Holds the player character's state: static debug switches, item ID constants, tables of unit IDs
 * and action names, and fields for climbing, slopes, spells, saving, execution moves and UI
 * popups. The constructor registers the instance as the static `theOne` and sets its collision and
 * input settings. `initFull` then preloads effects, fills seven action systems and wires their
 * callbacks, and builds the item bag, warehouse and equipment before giving starting items.
 * `initUI` builds the shared message popups under one GameObject, and `toNewGame` queues a full
 * reset as five FrameWorker jobs. The static game-round helpers read the round from `theOne`, so a
 * Hero must be constructed before they are called.
 */
using System.Collections.Generic;
using Talribex.Ani;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Input;
using Talribex.UnitAttrib;
using Talribex.Time;
using Talribex.Item;
using Talribex.ActSystem;
using System;
using Talribex.AI;
using Talribex;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.Sound;
using UnityEngine;
using Steamworks;

namespace Night
{
	public partial class Hero:StageActObj
	{
		/// <summary>
		/// Item IDs used as keys into the item table, so each value must match the item table's
		/// entry for that item.
		/// </summary>
		public const int ITEM_LEVEL_UP          = 206;
		public const int ITEM_ID_CLOTH_NUN      = 168;
		public const int ITEM_ID_HELM_WITCH     = 86;
		public const int ITEM_ID_HEAL_POTION    = 200;
		public const int ITEM_ID_VINEGAR        = 205;
		public const int ITEM_ID_APPLE_JUICE	= 326;
		public const int ITEM_ID_OIL_BOTTLE     = 201;
		public const int ITEM_ID_DAGGER         = 202;
		public const int ITEM_ID_BOMB           = 203;
		public const int ITEM_ID_OIL_FLY_BONE   = 251;
		public const int ITEM_ID_POISON_STING   = 252;
		public const int ITEM_ID_GROUND_STING   = 253;
		public const int ITEM_ID_MULTI_DAGGER   = 254;
		public const int ITEM_ID_BLOOD_BOMB     = 255;
		public const int ITEM_ID_TO_PRE_SAVE_POS= 210;
		public const int ITEM_ID_QUICK_SAVE		= 390;
		public const int ITEM_ID_MAGIC_BOOK 	= 330;//魔導書(絕技解放道具)
		public const int ITEM_ID_UNSTUN_POTION  = 268;
		/// <summary>
		/// Both sling shot IDs, 34 and 35, are also listed in vAllWeaponID.
		/// </summary>
		public const int ITEM_ID_SLING_SHOT_A   = 34;
		public const int ITEM_ID_SLING_SHOT_B   = 35;
		
		/// <summary>
		/// These are static, so one set of switches serves every Hero. toggleDebug writes
		/// bNoHeroDeath, bFullMPSP, bFullItem and bBuyWithoutMoney together with bEnableDebugMode.
		/// bInstantKill, bSpellMinCoolDown, bAllTeleport, bNoLoadObj and bShowDefaultWnd are not
		/// touched by toggleDebug.
		/// </summary>
		public static bool	bEnableDebugMode	    = false;
		public static bool	bNoHeroDeath		    = false;
		public static bool	bFullMPSP			    = false;
		public static bool	bFullItem			    = false;
		public static bool	bBuyWithoutMoney	    = false;
		public static bool	bInstantKill		    = false;
		public static bool  bSpellMinCoolDown 	    = false;
		public static bool	bAllTeleport		    = false;
		public static bool	bNoLoadObj			    = false;
		public static bool	bShowDefaultWnd		    = false;
		
		public static string[] vNoHurtActName= {"閃避", "翻滾", "閃避射擊", "格擋", "翻滾2", "衝撞", "標靶衝撞", "標靶格擋", "暫時無敵/放電", "閃避/後跳閃避", "閃避/衝撞", "暫時無敵/閃避/拉棍"};
		// 主角的攻擊與道具打得到的: 有屬性表的怪物, 與其他的怪物類別 (StageActObj); 全部單位再加上主角 (炸彈, 泥巴)
		public static int[] vMonsterID       = {SID.WERE_RAT_CRY, SID.WERE_RAT, SID.SKELETON , SID.SKELETON_ARCHER,  SID.DA_ROU, SID.TERROR, SID.ASSASSIN, SID.GANG_MEMBER_A,SID.GANG_MEMBER_B, SID.NERVE_AGNT, SID.GUN_AGNT, SID.N_SOLDIER, SID.SIRYON,SID.ZOMBIE
			                                ,SID.BEAST_SCONDRARY, SID.ZOMBIE_TINY, SID.ZOMBIE_BIG, SID.DARK_KNIGHT, SID.SPIKE, SID.A_ROU, SID.M_ROU, SID.M_ROU_WALLJUMPER, SID.GHOST_SWORD, SID.ARCHDUKE, SID.CELESTIC, SID.BITE_PLANT, SID.SPIKE_PLANT, SID.VENOM_PLANT, SID.FALL_NET_PLANT,
												SID.WUCO, SID.BLOOD_BOMB_DOLL, SID.STUN_DOLL, SID.LAND_MINE, SID.DESTROYED_ARCHDUKE, SID.N_CHOPPER, SID.BLOOD_SUCKER, SID.SPIDER, SID.BUTTERFLY , SID.BLOOD_SUCK_GROUND, SID.BLOOD_SUCK_HANG, SID.BLOOD_SUCK_PILLAR, SID.BOMB_PILLAR, SID.BOMB_TIME, SID.BOMB_STONE, SID.META_NERVE_AGNT, SID.BUNRY, SID.D_ROU, SID.ROU_VENUS_HORNBEAM, SID.PUNISH_TYRANS_A, SID.PUNISH_TYRANS_B,
			                                // 這個遊戲的怪物與頭目
			                                SID.ALIEN, SID.ARROW_TOWER, SID.ASSASIN, SID.BABY_FLY, SID.BAT, SID.BAT_PLUS, SID.BEAR_WOLF, SID.BIG_RAT, SID.BLACK_DITCH, SID.BLOOD_BAG, SID.BLUE_SOLDIER,
			                                SID.BLUE_ZOMBIE, SID.BOSS_A, SID.CRAWLING_SKELETON, SID.CROLING_SKULL_PLUS, SID.CROSSBOW_MAN, SID.CROW, SID.CROW_KING, SID.CRUTCH_MAN, SID.CULT_MAGE, SID.DEATH_BAT,
			                                SID.DUMMY, SID.FINAL_BOSS, SID.FRESH_WATER_FISHMAN, SID.GAPING_MOUTH, SID.GRAVEYARD_BIRD, SID.GREAT_GOLEM, SID.GROUND_TENTACLE, SID.GROUND_TRAP, SID.HAING_CORPSE,
			                                SID.HEAVY_KNIGHT, SID.HEAVY_KNIGHT_AXE, SID.ICE_SKELETON, SID.ICE_MAN, SID.KELPIE, SID.LICE_BIG, SID.LICER, SID.LIGHT_SPIKE, SID.LIGHTNING_KING, SID.MAGGOT,
			                                SID.MAGGOT_EGG, SID.MICE, SID.MILITIA_SPEAR, SID.MOTH_POISON, SID.MOUSE_NEST, SID.MUD_TENTACLE, SID.MUD_WOMEN, SID.NAIL_DOG, SID.NEST, SID.NUN_LEILA, SID.OGRE,
			                                SID.PIKEMEN, SID.PRINCESS, SID.RED_BAT, SID.RED_CRAWLING_SKELETON, SID.RED_DEATH_BAT, SID.RED_SKELETON_BOW, SID.RED_SKELETON_SHIELD, SID.RED_SKELETON_SWORD,
			                                SID.SALT_WATER_FISHMAN, SID.SHADOW, SID.SHADOW_LIGHTNING, SID.SIREN, SID.SMALL_TOAD, SID.SNAKE_MAN, SID.SNOW_BALL, SID.SPIDER_COCOON, SID.SPIDER_HARD, SID.SQUID_CRAB,
			                                SID.STING_BUG, SID.TENTACLE_MAN, SID.THE_FORGOTTEN, SID.THE_KEEPER, SID.TOAD_BODY, SID.TOAD_CANNON, SID.TOAD_EGGS, SID.TRAP_MAN, SID.TREE_NODULES, SID.TWIG_MANTIS,
			                                SID.VILLAGER_03, SID.WHITE_PAW_CAT, SID.YELLOW_BELIEVER, SID.YELLOW_WITCH, SID.ZOMBIE_BALL, SID.MINER, SID.CORPSE_SLAVE, SID.THE_TOMB_A, SID.THE_TOMB_B,
			                                SID.TOAD, SID.MINER_EXPLODE, SID.PLAGUE_DOCTOR, SID.SLIME, SID.MINE_TUMOR, SID.DEPHIL };
		/// <summary>
		/// This list holds the first group of IDs in vMonsterID but none of the second group. It
		/// also leaves out NERVE_AGNT, VENOM_PLANT and FALL_NET_PLANT, which vMonsterID includes.
		/// </summary>
		public static int[] vAllUnitID        = {SID.WERE_RAT_CRY, SID.WERE_RAT, SID.SKELETON , SID.SKELETON_ARCHER,  SID.DA_ROU, SID.TERROR, SID.ASSASSIN, SID.GANG_MEMBER_A,SID.GANG_MEMBER_B, SID.GUN_AGNT, SID.N_SOLDIER, SID.SIRYON,SID.ZOMBIE
			                                ,SID.BEAST_SCONDRARY, SID.ZOMBIE_TINY, SID.ZOMBIE_BIG, SID.DARK_KNIGHT, SID.SPIKE, SID.A_ROU, SID.M_ROU, SID.M_ROU_WALLJUMPER, SID.GHOST_SWORD, SID.ARCHDUKE, SID.CELESTIC, SID.BITE_PLANT, SID.SPIKE_PLANT, SID.WUCO, SID.BLOOD_BOMB_DOLL, SID.STUN_DOLL, SID.LAND_MINE, 
			                                SID.DESTROYED_ARCHDUKE, SID.N_CHOPPER, SID.BLOOD_SUCKER, SID.SPIDER, SID.BUTTERFLY , SID.BLOOD_SUCK_GROUND, SID.BLOOD_SUCK_HANG, SID.BLOOD_SUCK_PILLAR, SID.BOMB_PILLAR, SID.BOMB_TIME, SID.BOMB_STONE, SID.META_NERVE_AGNT, SID.BUNRY, SID.D_ROU, SID.ROU_VENUS_HORNBEAM, SID.PUNISH_TYRANS_A, SID.PUNISH_TYRANS_B };
		
		public static int[] vBlockObjID      = {SID.BLOCK_OBJ, SID.UPDOWN_BLOCK};
		
		/// <summary>
		/// equipments is built over this bag in initFull, so equipment refers to bag slots. Any
		/// code that removes a bag slot must report it through equipments.onItemSlotForward, as
		/// delBackpackItemID and forceDelItemSlot do.
		/// </summary>
		public ItemBag 		itemBag;
		/// <summary>
		/// Created with ItemBag(true), while itemBag uses false. No equipment is bound to it, so
		/// removing its slots needs no equipment update.
		/// </summary>
		public ItemBag  	wareHouse; //倉庫中的物品(ex:神威夭刃)
		
		float				regenSP;
		ItemSlot			useItemSlot = null;
		
		public Equipments 	equipments;
		
		float  criticalRate       = 0f;
		
		const float REGEN_TIME_RATE = 3.0f; //每幾秒補充體力
		const float ACCU_REGEN_TIME_RATE = 16.0f;  //計算每幾幀
		const float MAX_ACCU_REGEN_TIME = 2.0f;        //每2秒,回1次
		float accuRegenTime = 0.0f;
		
		Regen regenMP = new Regen();
		
		public LevelExp levelExp = new LevelExp();
		
		public SkillTree   skillTree   = new SkillTree();
		public SignTable   signTable   = new SignTable();
		public SoulEffect  soulEffect  = new SoulEffect();
		public EquipMesh   equipMesh   = new EquipMesh();
		
		/// <summary>
		/// Seven action systems. Index 0 is the inherited actSys and indexes 1 to 6 are loaded in
		/// initFull. isWitchMode is true only while actSys refers to entry 6, so changing mode
		/// means assigning one of these entries to actSys.
		/// </summary>
		ActionSys[] vActSys = new ActionSys[ 7 ];
		
		//爬梯相關物理量
		
		private HitRate   hitRate = new HitRate();
		/// <summary>
		/// initFull calls setEnd on this clock, so it starts out already expired.
		/// </summary>
		private Clock     slowRenenPunishment = new Clock(1.5f);	// 就算心招值連擊也無法恢復的硬直時間
		
		CLIMB 	 climb;  //設定是否爬梯狀態
		
		Point  	 climbPos = new Point();
		
		Floor 	 climbFloor;
		
		float 	 accuSlopeSpeedX = 0.0f;
		
		float   curSlopeRZ = 0.0f;
		float   targetSlopeRZ = 0.0f;
		
		Floor   slopeFloor;
		float   accuWindTime;
		
		/*** 角色硬直處理 Start ***/
		Clock attackBeHurtClock = new Clock(3.0f);
		
		/*** 角色硬直處理 End ***/
		
		/*** 角色在地面滑動處理 Start ***/
		const  float MAX_GROND_SLIDE_TIME = 0.7f;
		/// <summary>
		/// Counts slide time against MAX_GROND_SLIDE_TIME, which is 0.7.
		/// </summary>
		float  groundSlideTime = 0.0f;
		/*** 角色在地面滑動處理 End ***/
		
		Talribex.Effect.EffectInfo healEffect  = null;
		/// <summary>
		/// Effect handles stay null until an effect is created for them.
		/// </summary>
		Talribex.Effect.EffectInfo waterEffect = null;
		Talribex.Effect.EffectInfo blindEffect = null;
		Talribex.Effect.EffectInfo blackEffect = null;//power:暈眩
		
		
		string[] vActNameIdleRun    = new string[] {"站立","跑步"};
		
		/// <summary>
		/// These are static, so initUI builds each popup once and every later call reuses it. The
		/// instance text fields tmGotoStage, tmAniDialog and tmAniInspect are filled only in the
		/// branch that creates their popup.
		/// </summary>
		static  GameObject			goUIGroup		   = null;
		static  AniObj				aniGotoStage       = null;
		static  AniObj				aniDialog          = null;
		static  AniObj				aniSave            = null;
		static  AniObj				aniInspect		   = null;

		TMPro.TextMeshPro tmGotoStage = null;
		
		public  InstructionUI		instructionUI      = null;
		
		TMPro.TextMeshPro 			tmAniDialog	   = null;
		TMPro.TextMeshPro 			tmAniInspect	   = null;
		
		/// <summary>
		/// Reset to 0 by giveInitItemEquipment and by job B of toNewGame.
		/// </summary>
		public int   curWeaponOffset = 0;
		
		/// <summary>
		/// savePointPos and saveCounter are not cleared by clearSaveStage, which empties only the
		/// stage ID and the point name.
		/// </summary>
		public Point savePointPos    = new Point();
		public int   saveCounter     = 0;
		
		public         string saveStageID = "";
		string         savePointName = "";
		
		DeathInfo		   deathInfo	= null;
		
		LineGroup          cameraRangeLG = null;
		
		public bool		bPrepareUseItem 	            = false;//開始使用道具
		public bool		bPrepareUsePotion               = false;
		/// <summary>
		/// Clock with a 0.3 duration that goes with the two prepare-use flags above.
		/// </summary>
		Clock           prepareUseItemClock             = new Clock(0.3f);
		
		public  WeaponTrail weaponTrail	                = null;
		
		//魔法吟唱相關物理量
		const int SPELL_MP_COST = 40;
		/// <summary>
		/// Together with SPELL_MP_COST of 40, these constants set the cost and the upper limit on
		/// casting time for spells.
		/// </summary>
		const float MAX_SPELL_TIME = 2.0f;
		public  SPELL      curSpell;
		ItemSpellMan       itemSpellMan	  = null;
		float              preCastSpellTime;
		float              castSpellTime; //吟唱時間
		
		/// <summary>
		/// Holds two effect resource paths, the same count as vSpellName.
		/// </summary>
		string[] vSpellEffectA = new string[] { "Effect/Spells/WormA", "Effect/Spells/BloodDartA"};
		public  string[] vSpellName    = new string[] { "蟲群", "血祭"};
		
		EffectInfo         castSpellEffectInfo = null;
		
		bool			   bFallDeath      = false;
		
		/// <summary>
		/// A placeholder height meaning no ground height has been recorded. resetLastOnGround
		/// writes it back and also resets fallDamageRate to 1.
		/// </summary>
		const float    NO_LAST_ON_GROUND_Y = -9999.0f;
		public float       lastOnGroundY = NO_LAST_ON_GROUND_Y;
		float              fallDamageRate    = 1.0f;
		
		NPC                      dialogNPC = null;
		
		/// <summary>
		/// Limit of 5 for stopSideMenuCounter.
		/// </summary>
		const int MAX_STOP_SIDE_MENU_COUNTGER = 5;
		public int               stopSideMenuCounter = 0;
		
		
		//爬梯處理
		public BLOCK_RESULT		blockResult = BLOCK_RESULT.NOT_BLOCK_ACT;
		
		//切換Session用
		bool	bWaitLadderLoad = false;
		Point walkStageLadderPos  = new Point();  //給下個場景時使用,到達場景後,立刻切攀爬動作
		public bool bNeedWalkStageSave = false;
		
		//爬梯一開始搖晃
		Clock     doLadderClock          = new Clock(0.5f);
		
		// 跳完不可跳的時間
		public Clock     noJumpClock          = new Clock(0.1f);
		
		/// <summary>
		/// Starting ladder mode before any ladder has been used.
		/// </summary>
		LADDER ladderMode = LADDER.CHANGE_FROM_TOP;
		
		StageActObj	   targetExecuteionObj = null;
		public  StageActObj	   finalExecutionObj = null;
		public  bool bForceExecutionOnce = false;
		IF_DO_EXECUTION ifDO_EXECUTION;
		
		Clock  restoreArrowClock = new Clock(0.3f);
		
		/// <summary>
		/// These static arrays get no value here, so they stay null until code elsewhere assigns
		/// them.
		/// </summary>
		static string[] str_isStandOrIdle;
		static string[] str_isStand_Idle_Run;
		
		public bool bJumpBackDodgeSuccess = false;
		
		//角色近身處刑功能處理
		bool bRefreshAirDagger  	= false;
		bool bRefreshAirAttack1 	= false;
		bool bRefreshAirAttack2 	= false;
		bool bRefreshAirAttack3		= false;

		Clock exthaustedClock = new Clock(3.0f);
		Clock spLowClock = new Clock(0.5f);

		float preBodyRotateDegreeZ = 0.0f;
		float bodyRotateDreeeY = 0.0f;
		float bodyRotateDreeeZ = 0.0f;
		float stepBodyRotateDegreeZ = 0.0f; //剛開始傾斜, 處理2D受力感,所用到的暫存角度
		
		string[] vActNameBow = new string[]{ "弓墊步/往前", "弓墊步/往後", "弓墊步2/往前", "弓墊步2/往後"};
		
		BOW_STATE bowState = BOW_STATE.NULL;
		
		/// <summary>
		/// Holds 31 entries: the first is ITEM_ID_TO_PRE_SAVE_POS (210), followed by 400 to 430
		/// with 407 left out.
		/// </summary>
		int[] vSpellItemID =
		{
			ITEM_ID_TO_PRE_SAVE_POS,//靈力:招魂(210)
			400,//月
			401,//死
			402,//星
			403,//惡
			404,//怪
			405,//百
			406,//鬼
			408,//拉
			409,//透
			410,//魔
			411,//五
			412,//藥
			413,//教
			414,//雷
			415,//右
			416,//道
			417,//風
			418,//斧
			419,//聲
			420,//竊
			421,//暗
			422,//落
			423,//農
			424,//工
			425,//太
			426,//完
			427,//焚
			428,//神
			429,//殺
			430//狂
		};
		
		/// <summary>
		/// Covers 29 to 37, then 42 and 43, then 46 to 78.
		/// </summary>
		int[] vAllWeaponID =
		{
			29, 30, 31, 32, 33, 34, 35, 36, 37, 42, 43, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61,
			62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78
		};
		/// <summary>
		/// The entries are grouped by row and are not sorted. The list contains ITEM_ID_HELM_WITCH
		/// (86) and ITEM_ID_CLOTH_NUN (168), as well as the starting equipment 162, 112 and 152
		/// given in giveInitItemEquipment.
		/// </summary>
		int[] vAllArmorID =
		{
			80, 81, 82, 83, 85, 86, 87, 88, 89, 90, 91, 93, 94, 95, 96,
			162, 160, 161, 163, 164, 165, 167, 168, 169, 170, 171, 172, 173,
			112, 110, 111, 113, 114, 115, 117, 118, 119, 120, 121, 122,
			152, 146, 147, 148, 150, 151, 153, 154, 155, 157, 158, 159,
			175, 176, 177, 178, 179, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189, 190,
			191, 192, 193, 194, 195, 196, 197, 198, 199, 262
		};
		
		
		
		//世界存檔
		public void clearSaveStage()
		{
			// Called by incGameRound. Job E of toNewGame clears these same two fields directly.
			saveStageID = "";
			savePointName = "";
		}
		
		/// <summary>
		/// Every write here goes to a static flag, so the change applies to all Hero instances and
		/// to the SkillTree and SignTable classes as well. SkillTree.bEnableAll is first set from
		/// bEnable and then set again in the branch, always to the same value.
		/// </summary>
		public void toggleDebug( bool bEnable )
		{
			Hero.bEnableDebugMode  = bEnable;
			SkillTree.bEnableAll  = bEnable;
			if( Hero.bEnableDebugMode == true )
			{
				SignTable.bEnableAll = true;
				SkillTree.bEnableAll = true;
				Hero.bFullMPSP		= true;  //不消耗體力
				Hero.bNoHeroDeath	= true;  //不用死亡
				Hero.bFullItem		= true;  //Show 全部物品
				Hero.bBuyWithoutMoney = true;//商店不用錢
			}else
			{
				SignTable.bEnableAll = false; //不能用心招
				SkillTree.bEnableAll = false;//不讓心法
				Hero.bFullMPSP		= false;
				Hero.bNoHeroDeath	= false;
				Hero.bFullItem		= false;
				Hero.bBuyWithoutMoney = false;
			}
		}
		
		/// <summary>
		/// Switches debug mode to the opposite of its current state. The companion flags follow
		/// from that new state.
		/// </summary>
		public void toggleDebug()
		{
			toggleDebug( !Hero.bEnableDebugMode );
		}
		
		
		/// <summary>
		/// Clamps the round to the range 0 to 99 before storing it on the singleton. For example,
		/// 150 becomes 99 and -3 becomes 0. The singleton must exist first, because it is set in
		/// the constructor.
		/// </summary>
		public static void SetGameRound( int r )
		{
			if( r >= 100 )
				r = 99;
			if( r < 0 )
				r = 0;
			theOne.gameRound = r;
		}
		/// <summary>
		/// Caps only the upper end of the range. incGameRound has no limit, so after 120 increments
		/// this returns 99, which keeps the index inside the per-round FormulaTable arrays. A
		/// negative round is not clamped here.
		/// </summary>
		public static int GetLimitRound()
		{
			int curRound = theOne.gameRound;
			if( curRound >= 100 )
				curRound = 99;
			return curRound;
		}
		/// <summary>
		/// Computes oriExp + C[r] + D[r]*oriExp and then truncates with the int cast. For example,
		/// with oriExp 100, C 5 and D 0.5, the result is 100+5+50 = 155. A D value of 0 adds only
		/// the flat C bonus.
		/// </summary>
		public static int GetGameRoundEXP( int oriExp )
		{
			int curRound = GetLimitRound();
			return ( int )( oriExp + FormulaTable.theOne.vRound_C[ curRound ] + FormulaTable.theOne.vRound_D[ curRound ] * oriExp );
		}
		/// <summary>
		/// Uses the same formula shape as the EXP helper, with the vRound_A (flat) and vRound_B
		/// (proportional) arrays.
		/// </summary>
		public static int GetGameRoundHP( int h )
		{
			int curRound = GetLimitRound();
			return ( int )( h + FormulaTable.theOne.vRound_A[ curRound ] + FormulaTable.theOne.vRound_B[ curRound ] * h );
		}
		/// <summary>
		/// Uses the same formula shape, with the vRound_E (flat) and vRound_F (proportional)
		/// arrays.
		/// </summary>
		public static int GetGameRoundMoney( int m )
		{
			int curRound = GetLimitRound();
			return ( int )( m + FormulaTable.theOne.vRound_E[ curRound ] + FormulaTable.theOne.vRound_F[ curRound ] * m );
		}
		/// <summary>
		/// Computes a plain product truncated toward zero. For example, 100 with a rate of 1.25
		/// gives 125, while 10 with a rate of 0.99 gives 9.
		/// </summary>
		public static int GetGameRoundATK( int oriATK )
		{
			int curRound = GetLimitRound();
			return ( int )( oriATK * FormulaTable.theOne.vRoundATKRate[ curRound ] );
		}
		/// <summary>
		/// Works like GetGameRoundATK but reads vRoundSpellRate.
		/// </summary>
		public static int GetGameRoundSpell( int oriATK )
		{
			int curRound = GetLimitRound();
			return ( int )( oriATK * FormulaTable.theOne.vRoundSpellRate[ curRound ] );
		}
		
		public void resetGameRound()
		{
			gameRound = 0;
		}
		
		/// <summary>
		/// Raises the round with no upper limit, because the helpers clamp it only when they read
		/// it. It then clears quest items from both bags, keeping those listed in
		/// vGameRoundKeepItemID: the bag call passes this Hero and the warehouse call passes null.
		/// Finally it drops the saved stage.
		/// </summary>
		public void incGameRound()
		{
			++gameRound;
			itemBag.clearQuestItemExclusive( vGameRoundKeepItemID, this );
			wareHouse.clearQuestItemExclusive( vGameRoundKeepItemID, null );
			clearSaveStage();
		}
		
		public void resetLastOnGround()
		{
			lastOnGroundY  = NO_LAST_ON_GROUND_Y;
			fallDamageRate = 1.0f;
		}
		
		/// <summary>
		/// EASY difficulty gives 10, and every other difficulty gives 3.
		/// </summary>
		public int getPotionRestoreCount()
		{
			if( Game.theOne.difficult == Game.DIFFICULT.EASY )
				return 10;
			return 3;
		}


		/// <summary>
		/// A debug key sequence. vCheckDebugKey lists the six distinct commands used in
		/// vDebugPatternKey, and debugHoldeKey is DOWN.
		/// </summary>
		KeyMan.CMD   debugHoldeKey = KeyMan.CMD.DOWN;
		KeyMan.CMD[] vCheckDebugKey = new KeyMan.CMD[]
		{
			KeyMan.CMD.SWITCH_WEAPON,//武裝
			KeyMan.CMD.SWITCH_ITEM,//靈力
			KeyMan.CMD.USE_ITEM,
			KeyMan.CMD.ATTACK,
			KeyMan.CMD.SPECIAL_ATTACK,
			KeyMan.CMD.JUMP
			//下+SWITCH_WEAPON+SWITCH_WEAPON+SWITCH_ITEM+SWITCH_ITEM+SPECIAL_ATTACK+USE_ITEM+JUMP+ATTACK
		};
		KeyMan.CMD[] vDebugPatternKey = new KeyMan.CMD[]
		{
			KeyMan.CMD.SWITCH_WEAPON,//武裝
			KeyMan.CMD.SWITCH_WEAPON,//武裝
			KeyMan.CMD.SWITCH_ITEM,//靈力
			KeyMan.CMD.SWITCH_ITEM,//靈力
			KeyMan.CMD.SPECIAL_ATTACK,
			KeyMan.CMD.USE_ITEM,
			KeyMan.CMD.JUMP,
			KeyMan.CMD.ATTACK
		};
		
		/// <summary>
		/// Has the same length, 8, as vDebugPatternKey, so the two arrays can be compared slot by
		/// slot. Change both lengths together.
		/// </summary>
		KeyMan.CMD[] vCurKeyOrder = new KeyMan.CMD[ 8 ];
		
		
		string[] vCanTalkDoorActName = new string[]
		{
			"站立", "跑步", "站立接發呆", "發呆", "劇情/跑步"
		};
		
		string[] vCanJumpDownActName     = new string[]
		{
			"跳躍/落地", "蹲下/待機", "跑步", "站立", "站立/警戒"
		};
		
		string[] vRollAttackActName      = new string[]
		{
			"翻滾", "翻滾2", "墊步"
		};
		
		string[] vThrowActName           = new string[]
		{
			"投擲/炸藥", "投擲/飛刀"
		};
		
		string[] vCastActName            = new string[]
		{
			"施法", "地面施法/起始", "地面施法/結束"
		};
		
		string[] vActName000             = new string[]
		{
			"攻擊/第一段", "攻擊/第一段2", "攻擊/第二段", "空中/攻擊/第一段", "空中/攻擊/第二段"
		};
		
		string[] vAirActName             = new string[]
		{
			"二段跳/往上", "空中/攻擊/第一段", "空中/攻擊/第二段", "空中攻擊/起始"
		};
		
		string[] noAccuDodgeShotActName  = new string[]
		{
			"站立", "跑步", "後跳", "翻滾2", "滑壘/起始", "蹲下/待機"
		};
		
		string[] vHurtActNameA           = new string[]
		{
			"受傷/上仰", "受傷/正面", "受傷/背面", "受傷/短"
		};
		
		string[] vHurtActNameB           = new string[]
		{
			"擊飛/著地", "擊飛/著地慢"
		};
		
		Clock airFirstShotClock = new Clock(0.6f);
		
		string[] vFallActName            = new string[]
		{
			"擊飛/空/起始", "擊飛/地/起始", "擊飛/循環", "擊飛/循環慢"
		};
		
		string[] vFallActExtConnect      = new string[]
		{
			"空中/攻擊/第一段", "二段跳/往上", "空中/攻擊/第三段/起始", "空中閃避", "通知/物品"
		};
		
		public Clock postFallBackActClock = new Clock(1.0f);
		
		string[] vCanRegenSP_Exthausted   = new string[]{"喘氣", "站立", "發呆", "站立/警戒", "暈眩", "受傷/上仰","受傷/正面","受傷/短",
			"擊飛/空/起始","擊飛/地/起始","擊飛/循環","擊飛/循環慢","擊飛/著地","擊飛/著地慢","擊飛/站立", "跑步"};
		
		//攻擊時受到攻擊	
		string[] vActNameHurtTime       = new string[]
		{
			"攻擊/第一段", "攻擊/第二段", "橫掃/第一段", "橫掃/第二段"
		};
		
		/// <summary>
		/// Holds twelve rates: the first three are 0 and the remaining nine are 1.
		/// </summary>
		float[] vWeaponArmorRate         = new float[]
		{
			0.0f, 0.0f, 0.0f,
			1f, 1f, 1f, 1f, 1f, 1f,
			1f, 1f, 1f
		};
		int[] vSID_NPC_SHOP = new int[]{SID.NPC, SID.SHOP};
		
		int[] vSlimeID = new int[]{SID.SLIME};
		
		
		//使用投擲消耗物品
		string[] vUseItemActNameA      = new string[]
		{
			"站立", "跑步", "發呆", "站立接發呆"
		};
		string[] vUseItemActNameB      = new string[]
		{
			"跳躍/小跳", "衝跳/往上", "衝跳/高點", "衝跳/往下", "空中閃避", "翻滾慣性",
			"後跳慣性", "滑坡/掉落", "滑坡/掉落重", "滑坡/跳躍",
			"爬梯/向上跳躍", "爬梯/跳躍", "跳躍/往上", "跳躍/高點", "跳躍/往下",
			"二段跳/往上", "二段跳/高點", "二段跳/往下"
		};
		
		Clock doSavePointClock   = new Clock(0.35f);
		
		public DiscoveryMan discoveryMan = new DiscoveryMan();
		
		MonsterWaveMan monsterWaveMan = new MonsterWaveMan();
		
		/// <summary>
		/// Five stage IDs that share the UGV00 prefix and are numbered 1 to 5.
		/// </summary>
		string[] vStageSpaceID = new string[]{"UGV00-1", "UGV00-2", "UGV00-3", "UGV00-4", "UGV00-5"};
		
		//切地圖開門
		string[] vStrDoorLock      = new string[]
		{
			"DOOR_LOCK_00", "DOOR_LOCK_01", "DOOR_LOCK_02", "DOOR_LOCK_03"
		};
		
		int[] vObjTypeIDDoor = new int[]{SID.DOOR};
		
		const int DAGGER_77_COUNTER_MIN = 8;
		const int DAGGER_77_COUNTER_MAX = 8;
		int daggerCounter = UnityEngine.Random.Range( DAGGER_77_COUNTER_MIN, DAGGER_77_COUNTER_MAX );
		
		string[] vBoneName = new string[]{ "Bip001 L Hand" };
		
		string[] vActName001 = new string[]
		{
			"攻擊/第一段/貫穿", "攻擊/第二段/貫穿", "攻擊/第三段/貫穿"
		};
		string[] vActName004 = new string[]
		{
			"集中射擊/射出/無集氣", "集中射擊/射出/二階", "集中射擊/射出/一階", "亂射", "亂射S/後", "瞬發低位射擊/後"
		};
		
		/// <summary>
		/// Starts at 1 rather than 0. It goes with accuDodgeShoutClock, which has a 1.5 duration.
		/// </summary>
		int   accuDodgeShotCount  = 1;
		Clock accuDodgeShoutClock = new Clock(1.5f);
		
		string[] vActName005 = new string[]
		{
			"跳躍/落地重", "跳躍/落地", "站立", "跑步", "跳躍/往下", "跳躍/往上", "跳躍/高點", "空中/閃避"
		};
		string[] vActName003 = new string[]
		{
			"蓄力/上劈右", "蓄力/下劈斬", "蓄力/上劈左", "攻擊/第一段"
		};
		string[] vActName006 = new string[]
		{
			"站立", "跑步", "發呆", "跳躍"
		};
		
		public static bool bLayerScrollerCull = false;
		
		/// <summary>
		/// The value -1 means no arrow is selected. toNewGame writes -1 back, and
		/// giveInitItemEquipment calls checkCurArrowBulletID once all starting items are in the
		/// bag.
		/// </summary>
		int curArrowID = -1;
		
		/// <summary>
		/// These clips are only queried here. initFull loads their sound files.
		/// </summary>
		Talribex.Sound.SoundClipR sndSwitchWeapon = Talribex.Sound.SoundClipR.Query();
		Talribex.Sound.SoundClipR sndSwitchArrow  = Talribex.Sound.SoundClipR.Query();
		
		/// <summary>
		/// Sets the static theOne, so the most recently constructed Hero is the one the static
		/// round helpers use. doSavePointClock.setEnd makes the save-point clock start out expired.
		/// </summary>
		public Hero()
		{
			theOne            = this;
			defZ              = 0.0f;
			filePathName      = "Character/hero";
			softBlock         = SOFT_BLOCK.SOFT;
			bUseInput         = true;
			
			bNoWriteEditor    = true;
			bNoAutoRelease    = true;

			mRecordMode       = RecordMode.PLAYER;
			
			selfCollideBit    = 2;
			targetCollideBit  = 5;
			
			attackTargetFlag  = 4;
			
			queryUnitAttr( true );
			
			queryActiveOverlapGroup();
			queryPassiveOverlap( 1 );
			doSavePointClock.setEnd();
			
			aniObj.bUsePrefabGOBank = false;
		}
		
		/// <summary>
		/// Order matters here. vActSys[0] must be set to actSys before the callbacks are wired.
		/// itemBag must exist before equipments, which is built over it, and both must exist before
		/// giveInitItemEquipment. deathInfo takes the static goUIGroup, which stays null until
		/// initUI runs. The three preload effects are created only while their fields are null, but
		/// lowHPEffect is created again on every call.
		/// </summary>
		public void initFull()
		{
			TDebug.ResetTime();
			TDebug.Log( "Hero.InitFull A" );
			DamageInfo.INIT();
			
			PrefabGOMan.PreCreateFreeGameObject( "Obj/Explosive/BombShockWave_forArrow27" );
			PrefabGOMan.PreCreateFreeGameObject( "Obj/Arrow/SkeletonRock_explode" );
			PrefabGOMan.PreCreateFreeGameObject( "Obj/Arrow/SkeletonArrow_explode" );

			sndSwitchWeapon.load( "Sound_Mini/Weapon_Change" );
			sndSwitchArrow.load( "Sound_Mini/Arrow_Change" );

			// Preloads arrow prefabs for IDs 20 through 27, from STD_ARROW_ID to FIRE_BULLET_ID.
			// That is eight paths, Arrow20 to Arrow27.
			for( int i = Hero.STD_ARROW_ID; i <= Hero.FIRE_BULLET_ID; ++i )
				PrefabGOMan.PreCreateFreeGameObject( "Equipments/Weapons/Arrow" + i );
			
			if( peloadLevelUpInfo == null)
			{
				peloadLevelUpInfo = new EffectInfo();
				peloadLevelUpInfo.effectPathName = "UI/UI_FULL/Level Up";
				peloadLevelUpInfo.maxEmitTime = 3.0f;
				peloadLevelUpInfo.maxLeftTime = 0.95f;
				peloadLevelUpInfo.preCreateFreeGameObject();
			}

			if( preloadGainSkillInfo == null)
			{
				preloadGainSkillInfo = new EffectInfo();
				preloadGainSkillInfo.effectPathName = "Effect/Hero/role_get_skill";
				preloadGainSkillInfo.maxEmitTime = 3.0f;
				preloadGainSkillInfo.maxLeftTime = 3.0f;
				preloadGainSkillInfo.preCreateFreeGameObject();
			}

			if( preloadHitByHeroEffect == null)
			{
				preloadHitByHeroEffect = new EffectInfo();
				preloadHitByHeroEffect.effectPathName = "Character/Hero/role_vfx/skill/role_anti_attack";
				preloadHitByHeroEffect.maxEmitTime = 1.0f;
				preloadHitByHeroEffect.maxLeftTime = 2.0f;
				preloadHitByHeroEffect.preCreateFreeGameObject();
			}

			// The lifetimes of 1e30 keep this screen effect from running out during play.
			lowHPEffect = EffectMan.AddEffectInternal("Character/Hero/role_vfx/Item_vfx/Blood_screen", 1e30f, 1e30f, new Point(), -8.0f, EffectInfo.FLIP.NULL );

			bossDeadClock.setEnd();
			
			bDisableFarCamera = true;
			
			slowRenenPunishment.setEnd();

			daggerSkill4Clock.setEnd();
			daggerSkill9Clock.setEnd();
			
			TDebug.Log( "Hero.InitFull B" );
			itemSpellMan = new ItemSpellMan( this );
			TDebug.Log( "Hero.InitFull C" );
			LevelExp.Init();
			
			hitGroundInfo.bCheckSound = true;
			
			TDebug.Log( "Hero.InitFull D" );

			// Slot 0 reuses the existing action system. The other six slots get new systems that
			// are loaded below.
			vActSys[ 0 ] = actSys;
			for( int i = 1; i < vActSys.Length; ++i )
				vActSys[ i ] = new ActionSys();

			vActSys[ 1 ].load( "hero_axe", true );		// 斧頭動作
			vActSys[ 2 ].load( "hero_dagger", true );	// 匕首動作
			vActSys[ 3 ].load( "hero_bow", true );		// 弓動作
			vActSys[ 4 ].load( "hero_kung_fu", true );	// 武打姿勢動作
			vActSys[ 5 ].load( "Nun_Leila", true );		// 修女莉葉拉
			vActSys[ 6 ].load( "CageWitch", true );		// 魔女動作
			// Only the witch action system gets its damage target set to monsters.
			vActSys[ 6 ].setDamageComTarget( DamageCom.TARGET.MONSTER );

			TDebug.Log( "Hero.InitFull E" );
			
			itemBag    = new ItemBag( false );
			wareHouse  = new ItemBag( true );
			TDebug.Log( "Hero.InitFull F" );
			enableShadowAni();
			bFixInStageX = false;
			
			TDebug.Log( "Hero.InitFull G" );
			equipments = new Talribex.UnitAttrib.Equipments( itemBag );
			TDebug.Log( "Hero.InitFull H" );
			queryLightMask( "Light/ObjLight_Hero" );
			queryLifeBar();
			TDebug.Log( "Hero.InitFull I" );

			giveInitItemEquipment();
			
			for ( int i = 0; i < vActSys.Length; ++i )
			{
				// All seven systems get the same three hooks. The hero's change-act handling
				// therefore keeps working whichever entry actSys points to.
				vActSys[ i ].fnAlterChangeAct   = new ActionSys.FN_AlterChangeAct( onAlterChangeAct );
				vActSys[ i ].fnChangeAct        = new ActionSys.FN_ChangeAct( onChangeAct );
				vActSys[ i ].fnCheckChangeAct   = new ActionSys.FN_CheckChangeAct( onCheckChangeAct );
			}
			
			TDebug.Log( "Hero.InitFull J" );
			TDebug.Log( "Hero.InitFull K" );
			deathInfo = new DeathInfo( goUIGroup );
			TDebug.Log( "Hero.InitFull L" );
			
			weaponTrail = new WeaponTrail();
			TDebug.Log( "Hero.InitFull M" );
			
			restoreArrowClock.setEnd();
			TDebug.Log( "Hero.InitFull N" );
			
			makeSwordSkill2Counter();
			TDebug.Log( "Hero.InitFull O" );

			FormulaTable.theOne.readTSV();
		}
		
		public bool isWitchMode()
		{
			// Compares references, not names. Loading "CageWitch" into another system would not
			// make this true.
			return actSys == vActSys[ 6 ];
		}
		
		/// <summary>
		/// Creates a new goUIGroup on every call. Each popup is built only while its static field
		/// is null, but instructionUI is rebuilt each time.
		/// </summary>
		public void initUI()
		{
			goUIGroup = new GameObject( "ExtUI" );
			
			if( aniGotoStage == null )
			{
				aniGotoStage = new AniObj();
				aniGotoStage.load( "UI/UI_FULL/MSG_ENTER", goUIGroup, new Point() );
				aniGotoStage.show( false );
				
				// The stage name text is taken from the child object named "STAGE_NAME". The other
				// popups search the whole popup object instead.
				tmGotoStage = aniGotoStage.getGO( "STAGE_NAME" ).GetComponentInChildren<TMPro.TextMeshPro>();
			}
			
			if( aniDialog == null )
			{
				aniDialog = new AniObj();
				aniDialog.load( "UI/UI_FULL/MSG_TALK", goUIGroup, new Point() );
				aniDialog.show( false );
				tmAniDialog = aniDialog.getUnityGO().GetComponentInChildren<TMPro.TextMeshPro>();
			}
			
			if( aniInspect == null )
			{
				aniInspect = new AniObj();
				aniInspect.load( "UI/UI_FULL/MSG_INSPECT", goUIGroup, new Point() );
				aniInspect.show( false );
				tmAniInspect = aniInspect.getUnityGO().GetComponentInChildren<TMPro.TextMeshPro>();
			}
			
			if( aniSave == null )
			{
				aniSave = new AniObj();
				aniSave.load( "UI/UI_FULL/MSG_SAVE", goUIGroup, new Point() );
				aniSave.show( false );
			}
			
			instructionUI = new InstructionUI( goUIGroup, 0f );
			instructionUI.hide();
			
		}
		
		GameKeyMap[] vgkmDialog = null;
		GameKeyMap[] vgkmInspect = null;
		GameKeyMap[] vgkmSave = null;
		GameKeyMap[] vgkmGoto = null;
		
		
		/// <summary>
		/// The work is queued on the current FrameWorker rather than done at once. The jobs are
		/// added in order A to E. Job C rebuilds the maximum HP/SP/MP before job E calls
		/// unitAttr.full(), so the refill uses the new maximums.
		/// </summary>
		public void toNewGame()
		{
			FrameWorker worker = FrameWorker.GetCurWorker();
			worker.addWork( new FrameWorker.FN_WORK( ()=>
			                                        {
				resetGameRound();
				TeleportTable.theOne.toNewGame();
				ItemDropTable.theOne.toNewGame();
				
				itemSpellMan.reset();
			}), "Hero.toNewGame.A" );
			worker.addWork( new FrameWorker.FN_WORK( ()=>
			                                        {
				curArrowID = -1;
				wareHouse.clear();
				discoveryMan.clear();
				curWeaponOffset = 0;
			}), "Hero.toNewGame.B" );
			worker.addWork( new FrameWorker.FN_WORK( ()=>
			                                        {
				
				// giveInitItemEquipment clears the bag, the equipment and the money before adding
				// anything. giveInitPotion then adds seven heal potions.
				giveInitItemEquipment();
				giveInitPotion();
				unitAttr.clearAtribPlus();
				levelExp.curLevel = 0;
				levelExp.curExp   = 0;

				skillTree.reset();
				signTable.reset();
				
				buildMaxHP_SP_MP();
			}), "Hero.toNewGame.C" );
			worker.addWork( new FrameWorker.FN_WORK( ()=>
			                                        {
				updateEquipMeshActSys( true, true, true );
			}), "Hero.toNewGame.D" );
			worker.addWork( new FrameWorker.FN_WORK( ()=>
			                                        {
				spState = SP_STATE.NORMAL;
				
				unitAttr.full();
				saveStageID = "";
				savePointName = "";
			}), "Hero.toNewGame.E" );
		}
		
		const uint TWITCH_DLC_APP_ID = 0;
		const uint ZECZEC_DLC_APP_ID = 0;
		
		private void giveTwitchDropItem()
		{
			// Grants the money and items only when Steam is initialized and SteamApps reports the
			// DLC with this constant ID as installed.
			if( SteamManager.Initialized && SteamApps.BIsDlcInstalled( new AppId_t( TWITCH_DLC_APP_ID ) ) )
			{
				addMoney( 1000 );
				addItem( 41 );
				addItem( 600, 3 );
			}
		}

		private void giveZecZecItem()
		{
			// Works like the Twitch grant: items 41 and 780 are added only when the DLC check
			// passes.
			if (SteamManager.Initialized && SteamApps.BIsDlcInstalled(new AppId_t( ZECZEC_DLC_APP_ID )))
			{
				int[] vItemID = new int[] { 41, 780 };
				for (int i = 0; i < vItemID.Length; ++i)
				{
					addItem( vItemID[i] );
				}
			}
		}


		/// <summary>
		/// Arrow IDs run from STD_ARROW_ID 20 through FIRE_ARROW_ID 24, which is ARROW_TYPE_COUNT 5
		/// types (20+5-1 = 24). Bullet IDs run from STD_BULLET_ID 25 through FIRE_BULLET_ID 27,
		/// which is BULLET_TYPE_COUNT 3 types.
		/// </summary>
		public const int FIRE_ARROW_ID = 24;
		public const int BULLET_25_ID_ = 25;
		public const int BULLET_26_ID_ = 26;
		public const int FIRE_BULLET_ID = 27;

		public const int STD_ARROW_ID = 20;
		public const int SILVER_ARROW_ID = 22;//鐵銀箭
		
		public const int ARROW_TYPE_COUNT = 5;

		public const int STD_BULLET_ID = 25;
		public const int BULLET_TYPE_COUNT = 3;
		
		public const int DISCOVERY_RING_ID = 186;

		public void giveInitItemEquipment()
		{

			// The bag, equipment, money and weapon offset are reset first. After that the starting
			// items are added and then equipped by ID. equipID comes after addItem, so each
			// equipped ID is already in the bag that equipments is built over.
			itemBag.clearAndSetDefaultQuickitem();
			equipments.clear();
			
			unitAttr.money = 0;
			curWeaponOffset = 0;
			
			// 初始物品
			int[] vItemID = new int[]
			{
				STD_ARROW_ID,
				STD_BULLET_ID,
				50,//天網
				162,//蕾拉的服飾
				112,//可愛兔子的服飾
				152//梯子
			};
			
			for( int i = 0; i < vItemID.Length; ++i )
			{
				addItem( vItemID[ i ] );
			}

			equipments.equipID( Talribex.UnitAttrib.EQUIP_POS.WEAPON_1, 50 );
			equipments.equipID( Talribex.UnitAttrib.EQUIP_POS.CLOTH, 162 );
			equipments.equipID( Talribex.UnitAttrib.EQUIP_POS.GLOVES, 112 );
			equipments.equipID( Talribex.UnitAttrib.EQUIP_POS.BOOTS, 152 );
			

			giveTwitchDropItem();
			giveZecZecItem();
			// Runs after the DLC grants, so the arrow and bullet choice takes every item added
			// above into account.
			checkCurArrowBulletID();
		}

		public bool hasItemInBagWareHouse( int itemID )
        {
			// Checks the carried bag first and the warehouse second. A hit in either one returns
			// true.
			if( itemBag.getItemSlotID( itemID ) != null )
				return true;
			if( wareHouse.getItemSlotID( itemID ) != null )
				return true;
            return false;
        }
		
		/// <summary>
		/// Adds each table item once, and only if it is in neither bag. It skips IDs with no base
		/// item, names that contain "?", and quest sub-type items. The cast requires every table
		/// entry to be an ItemNight.
		/// </summary>
		private void giveAllItem()
		{
			List<int> vAllItem = ItemTable.GetAllItem();
			for( int i = 0; i < vAllItem.Count; ++i )
			{
				int itemID = vAllItem[ i ];
				if( hasItemInBagWareHouse( itemID ) == false )
				{
					Talribex.Item.BaseItem bi = Talribex.Item.ItemTable.theOne.getBaseItem( itemID );
					if( bi != null && bi.name.IndexOf( "?" ) < 0 && ( ( ItemNight )bi ).sub != ItemNight.SUB.QUEST )
					{
						addItem( itemID );
					}
				}
			}
		}


		public string equipErrorStr = "";
		
		public void giveInitPotion()
		{

			// 初始物品
			int[] vItemID = new int[]
			{
				ITEM_ID_HEAL_POTION,
				ITEM_ID_HEAL_POTION,
				ITEM_ID_HEAL_POTION,
				ITEM_ID_HEAL_POTION,
				ITEM_ID_HEAL_POTION,
				ITEM_ID_HEAL_POTION,
				ITEM_ID_HEAL_POTION
			};
			
			for( int i = 0; i < vItemID.Length; ++i )
			{
				addItem( vItemID[ i ] );
			}
		}

		/// <summary>
		/// An equipped item is unequipped first and the mesh refreshed. Then count units are
		/// removed one at a time, so a count of 3 makes three decItemForHero calls. When a removal
		/// deletes its slot, onItemSlotForward(decSlotID + 1) tells the equipment that later slots
		/// moved forward. A count of 0 or less removes nothing but still unequips.
		/// </summary>
		public void delBackpackItemID( int id , int count )
		{
			if( equipments.hasItemID( id ) == true )
			{
				equipments.unEquip( id );
				updateEquipMeshActSys( true, true, true );
			}
					
			while( count > 0 )
			{
				--count;
				int decSlotID = 0;
				ItemBag.DEL_RESULT delResult = itemBag.decItemForHero( id, ref decSlotID );
				if( delResult == ItemBag.DEL_RESULT.SUCCESS_REMOVE_SLOT )
				{
					equipments.onItemSlotForward( decSlotID + 1 );
				}
			}
		}

		public void forceDelItemSlot( ItemSlot slot)
		{
			// A return value of -1 means no slot was removed, so the equipment is not notified.
			int slotID = itemBag.delSlotForHero( slot );
			if( slotID != -1 )
				equipments.onItemSlotForward( slotID + 1 );
		}
		public void delWareHouseSlot( ItemSlot slot )
		{
			// No equipment is bound to the warehouse, so deleting one of its slots needs no
			// slot-forward update.
			wareHouse.delSlotForHero( slot );
		}


		bool bPreOnGroundOrObj;

		public int attackBeHurtDamage;
		
		public int deathRevineCounter = 0;
		
		int daggerSkill4StackExtDmg = 0;
		/// <summary>
		/// initFull calls setEnd on both dagger skill clocks, so they start out expired.
		/// </summary>
		Clock daggerSkill4Clock = new Clock(1.5f);
		Clock daggerSkill9Clock = new Clock(0.1f);
		
		int forceExecutionCounter = 0;
		public bool bShowLevelUp = false;
		
		public MoveBlockChain standOnMoveBlockChain = null;

		public MoveBlock climbMoveBlock = null;
		Point climbMoveBlockInitPos = new Point();

		SavePoint soSavePoint = null;

		EffectInfo effectlevelUp = null;
		
		/// <summary>
		/// The static round helpers read this field through theOne. It is changed by SetGameRound,
		/// resetGameRound and incGameRound.
		/// </summary>
		int gameRound = 0;
		
		
		Clock axeSkill8Clock = new Clock(0.3f);
		
		public Clock bossDeadClock = new Clock(3.0f);
		
		public int accuAxeSkill1Dmg = 0;
		
		
		Ladder       curLadder     = null;
		Point        ladderBeginPos = new Point();
		bool         bLadderToPosAtRight = false;
		bool         bSetLadderEndPos  = false;

		float extAirForceX = 0.0f;
		float extAirForceTime = 0.0f;
		
		/// <summary>
		/// Holds twelve listed IDs plus ITEM_ID_MAGIC_BOOK (330). incGameRound passes this list so
		/// these items survive the quest-item clear in both bags.
		/// </summary>
		int[] vGameRoundKeepItemID = new int[]
		{
			250, 
			303, 
			304, 
			305, 
			306, 
			307, 
			308, 
			309, 
			310, 
			311, 
			312, 
			313,
			ITEM_ID_MAGIC_BOOK
		};

		/// <summary>
		/// Set in the constructor. The static round helpers dereference it, so they fail before any
		/// Hero exists.
		/// </summary>
		static Hero theOne = null;

		/// <summary>
		/// These are instance fields, so initFull's null checks create these preloads once per Hero
		/// rather than once per game.
		/// </summary>
		EffectInfo peloadLevelUpInfo = null;
		EffectInfo preloadGainSkillInfo = null;
		EffectInfo preloadHitByHeroEffect = null;
		EffectInfo lowHPEffect = null;

		/// <summary>
		/// Job E of toNewGame sets this back to SP_STATE.NORMAL.
		/// </summary>
		public SP_STATE spState;
		int curActUseSP;
	}
}
