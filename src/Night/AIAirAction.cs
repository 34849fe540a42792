/*
 * Plays a fixed list of named actions one at a time while in the air, then starts the AI work
 * named by endAIName after the last one ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Talribex.AI;
using Talribex.Geometry;

namespace Night
{
	/// <summary>
	/// 在空中的操作流程（主要處理攻擊）
	/// 依序執行招式 當前招式結束後換下一個
	/// 全部結束 代表流程已經完了 換下一個AIWork進行
	/// </summary>
	public class AIAirAction : Talribex.AI.AIAirAction
	{
		private string[] vActName;
		private int curActOffset;
		private StageActObj sao;

		public AIAirAction(string[] _vActname, string _endAIName)
		{
			name = "空中招式";
			endAIName = _endAIName;
			vActName = _vActname;
		}

		public override void onStart(AIData info)
		{
			base.onStart(info);

			curActOffset = 0;
			sao = info.selfObj as StageActObj;
			sao.actSys.keepAct(vActName[curActOffset]);
		}
		
		public override void work(AIData info)
		{
			base.work(info);
			
			// When checkAct reports the current action is no longer running, the offset moves on.
			// For example, with three names, finishing offset 2 makes it 3, which starts the end
			// work.
			if (!sao.actSys.checkAct(vActName[curActOffset]))
			{
				curActOffset++;
				if (curActOffset >= vActName.Length)
				{
					info.aiGraph.start(endAIName, info);
				}
				else
				{
					sao.actSys.keepAct(vActName[curActOffset]);
				}
			}
		}
	}
}
