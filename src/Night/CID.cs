/*
 * Collects named integer codes as static fields of one class, grouped in numeric bands: 20 to 51,
 * 70 to 90, 100 to 112, a lone 200, and 250 to 279. Every value is distinct, so a code read back
 * matches exactly one field.
 */
using UnityEngine;

namespace Night
{
	/// <summary>
	/// The fields are static but neither const nor readonly, so any code can reassign them at
	/// runtime, and they cannot be used as case labels in a C# switch; compare them with equality
	/// checks instead.
	/// </summary>
	public class CID
	{
		/// <summary>
		/// The first band runs from 20 to 34 and skips 28; a new code must take a value no other
		/// field in the class already uses.
		/// </summary>
		public static int DIALOG		= 20;
		public static int OPEN_UI		= 21;
		public static int AUTO_DIALOG	= 22;
        public static int BOSS_NAME     = 23;
        public static int SHOP			= 24;
        public static int WAREHOUSE		= 25;
        public static int SHOP_ITEM		= 26;
        public static int QUIZ			= 27;
        public static int TALK_MENU     = 29;
        public static int ADD_ITEM      = 30;
        public static int ITEM_COUNT    = 31;
        public static int EQUIP_COUNT   = 32;
        public static int FULL_STAUS    = 33;
        public static int ADD_MONEY     = 34;
        /// <summary>
        /// 50 and 51 form a small band of their own.
        /// </summary>
        public static int SET_BATTLE    = 50;
        public static int IN_BATTLE     = 51;

        /// <summary>
        /// This band runs from 70 to 81, then 90.
        /// </summary>
        public static int SHOW_OBJ      = 70;
        public static int OBJ_EFFECT    = 71;
        public static int TIME			= 72;
        public static int CAMERA_RANGE	= 73;
        public static int CAMERA_TARGET	= 74;
        public static int OBJ_ACT		= 75;
        public static int CAMERA_MOVE	= 76;
        public static int OBJ_FACE		= 77;
        public static int OBJ_POS       = 78;
        public static int OBJ_MOVE      = 79;
        public static int REBORN		= 80;
		public static int ADD_MONSTER	= 81;
        public static int CMD_RAIN      = 90;

        /// <summary>
        /// This band runs from 100 through 112 with no gaps.
        /// </summary>
        public static int PLAY_ANI	    = 100;
		public static int PLAY_SOUND	= 101;
		public static int SHAKE 	    = 102;
		public static int MUSIC 		= 103;
        public static int SCREEN_FADE   = 104;
        public static int TOGGLE_SWITCH = 105;
        public static int GATE_BLOCK    = 106;
		public static int JUMP_STAGE    = 107;
		public static int ANI_DOOR      = 108;
		public static int MOVE_PLATFORM = 109;
		public static int ANI_LEVER     = 110;
		public static int STOP_MOVE     = 111;
		public static int FORGE_ENCHANT = 112;

		public static int EXT_SPINE_ANI = 200;

        /// <summary>
        /// The last band runs from 250 to 274, then 278 and 279; no field takes 275 to 277.
        /// </summary>
        public static int CAMERA_SIZE = 250;
        public static int SHOW_LAYER_OBJ = 251;
        public static int COLLECT_ITEM = 252;
		public static int MAIN_TITLE = 253;
		public static int AUTO_SAVE = 254;
		public static int CHANGE_BANK = 255;
		public static int NOTE = 256;
		public static int CHECK_DESTRUCTIVE = 257;
		public static int MOVIE_TEXT = 258;
		public static int BOOK = 259;
		public static int MEMORY = 260;
		public static int BREAK_DESTRUCTIVE = 261;
		public static int SET_NPC_ANI = 262;
		public static int RESET_SKILL = 263;
		public static int TRADE_ITEM = 264;
		public static int TRADE_MAGIC = 265;
		public static int CLEAR_TELEPORT = 266;
		public static int SET_LEVEL = 267;
		public static int MOVIE = 268;
		public static int MONSTER_WAVE = 269;
		public static int TUTORIAL = 270;
		public static int ACHIEVEMENT = 271;
		public static int MULTI_ITEM_COUNT = 272;
		public static int KILL_HERO = 273;
		public static int ATTRIB_PLUS = 274;
		public static int RECT_WALL = 278;
		public static int SHOW_SECRET_BLOCK = 279;


	}
}
