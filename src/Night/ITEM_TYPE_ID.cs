/*
 * Holds integer constants numbering item type groups from 0 to 8, plus an empty ITEM_ID class.
 */
namespace Night
{
	public class ITEM_TYPE_ID
	{
		public const int QUEST = 0;
		public const int FOOD = 1;
		public const int MAIN_WEAPON = 2;
		public const int RING = 3;
		public const int HELM  = 4;
		public const int ARMOR = 5;
		public const int BOOT = 6;
		public const int SUB_WEAPON = 7;
		public const int NECKLACE = 8;
	};

	public class ITEM_ID
	{

	};
}
