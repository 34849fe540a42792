/*
 * Tells AI works whether an object has left an action. With actName "A", a current act "A/2" still
 * counts as inside but "AB" counts as left, and having no current act counts as left.
 */
using Talribex.AI;

namespace Night
{
	// AI 工作對自己動作的共用查詢
	public static class AIAct
	{
		// 目前的動作已不在 actName (含其子動作 actName/...) 之中
		public static bool isLeft(AIData info, string actName)
		{
			StageActObj obj = info.selfObj as StageActObj;
			if (obj == null || obj.actSys.curAct == null)
			{
				return true;
			}
			string cur = obj.actSys.curAct.name;
			return cur != actName && !cur.StartsWith(actName + "/");
		}
	}
}
