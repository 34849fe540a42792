/*
 * Sets the crawling skeleton's AI graph target rules and adds no work of its own.
 */
using UnityEngine;

using Talribex.AI;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;



namespace Night
{
	class RedCrawlingSkeletonAI:AIGraph
	{
		public RedCrawlingSkeletonAI():base(SID.RED_CRAWLING_SKELETON)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
		}
	}
}
