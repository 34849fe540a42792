/*
 * Controls the Crowking's entrance. While in MOVE_IN it holds the boss at its default position
 * until battle begins, waits a few calls and plays "出場". Only after that does it hand over to the
 * base AIGraph and its single AICrowKingFly work. The boss faces left throughout the entrance.
 */
using UnityEngine;
using Talribex.AI;
using Talribex.Script;
using Talribex.ActSystem;
using Talribex.Time;
using Talribex.Sound;
namespace Night
{
    class CrowkingAI : AIGraph
    {
        enum MODE
        {
            MOVE_IN,
            WORK,
        }
        MODE mode;
        Crowking crowKing;
        Hero hero;
        public CrowkingAI(Crowking _crowKing, Hero _hero) : base(SID.CROW_KING)
        {
            crowKing = _crowKing;
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, AIData.AUTO_PATH_X);
            clearAI();
            hero = _hero;
            AICrowKingFly work = new AICrowKingFly(crowKing);

            addAIWork(work);
        }
        /// <summary>
        /// Counted down once per work call after battle begins. The first four calls return early,
        /// the fifth starts "出場", and later calls only wait for that act to end.
        /// </summary>
        int introCounter = 5;
        private void workMoveIn(AIData info)
        {
            if (!crowKing.bBeginBattle)
            {
                crowKing.resetToDefPos();
                return;
            }
            introCounter--;
            if (introCounter > 0)
            {
                return;
            }
            else if (introCounter == 0)
            {
                crowKing.actSys.startAct("出場");
            }
            if (!crowKing.actSys.checkAct("出場"))
            {
                mode = MODE.WORK;
            }
            crowKing.bFaceRight = (false);
        }
        private void workRoar(AIData info)
        {
            if (!crowKing.actSys.checkAct("出場"))
            {
                mode = MODE.WORK;
            }
            crowKing.bFaceRight = (false);
        }

        public override void work(AIData info)
        {
            // base.work is skipped for the whole entrance, so AICrowKingFly does not run until
            // mode is WORK.
            if (mode == MODE.MOVE_IN)
            {
                workMoveIn(info);
                return;
            }
            base.work(info);
        }
    }
}
