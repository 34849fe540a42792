/*
 * Graph for SID.CRUTCH_MAN using vTargetOfMonster with TARGET.FIRST and X auto-pathing.
 */
using UnityEngine;
using Talribex.AI;
using Talribex.Script;
namespace Night
{
    class CrutchmanAI : AIGraph
    {
        public CrutchmanAI() : base(SID.CRUTCH_MAN)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, AIData.AUTO_PATH_X);
        }
    }
}
