/*
 * Plain record of one box line from the AI table, passed to the ground chase when boxes are added.
 */
namespace Talribex.AI
{
	// AI 表裡的一個動作框: BoxInfo 由它建立
	public class BOX_INFO
	{
		public enum TYPE
		{
			SERIAL,
			RANDOM,
		}

		public TYPE type;
		public string idName = "";
		public string aiBoxName = "";
		public string aiName;
		public string[] vActName;
		public float initTimeMin;
		public float initTimeMax;
		public float coolDown;
		public int nextGroupID = -1;
	}
}
