/*
 * Keeps the crow king flying and facing its target. Each time skillClock ends, it starts one
 * random skill from those its action system has, and it resumes flying once a skill is left.
 */
using System.Collections.Generic;
using Talribex.AI;
using Talribex.Time;

namespace Night
{
	//--------------------------------------
	//烏鴉王飛行: 面向英雄盤旋, 每隔一陣子隨機施放一招

	public class AICrowKingFly : Talribex.AI.AICrowKingFly
	{
		const string FLY_ACT_NAME = "飛行";
		static string[] vSkillActName = { "羽毛噴射", "光點爆炸", "大風吹" };

		Crowking crowKing;
		RangeClock skillClock = new RangeClock(2.0f, 4.0f);
		List<string> vUsableSkill = new List<string>();

		public AICrowKingFly(Crowking _crowKing)
		{
			crowKing = _crowKing;
			name = "烏鴉王飛行";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			skillClock.restart();
			vUsableSkill.Clear();
			// Only skills this crow king actually has are collected, so a missing action is never
			// started.
			foreach (string actName in vSkillActName)
			{
				if (crowKing.actSys.getAction(actName) != null)
				{
					vUsableSkill.Add(actName);
				}
			}
		}

		override public void work(AIData info)
		{
			base.work(info);
			if (info.targetObj == null || crowKing.unitAttr.bDead)
			{
				return;
			}
			// While still flying, or with no action at all, it counts down to the next skill.
			if (!AIAct.isLeft(info, FLY_ACT_NAME) || crowKing.actSys.curAct == null)
			{
				crowKing.faceTo(info.targetObj);
				skillClock.work(info.timeInfo.timePass);
				if (skillClock.bEnd && vUsableSkill.Count > 0)
				{
					skillClock.restart();
					// Random.Range with ints excludes the maximum, so every usable skill can be
					// chosen.
					crowKing.actSys.startAct(vUsableSkill[UnityEngine.Random.Range(0, vUsableSkill.Count)]);
				}
			}
			else if (isSkillLeft(info))
			{
				// A skill has just ended, so flying resumes.
				crowKing.actSys.keepAct(FLY_ACT_NAME);
			}
		}

		bool isSkillLeft(AIData info)
		{
			foreach (string actName in vUsableSkill)
			{
				if (!AIAct.isLeft(info, actName))
				{
					return false;
				}
			}
			return true;
		}
	}
}
