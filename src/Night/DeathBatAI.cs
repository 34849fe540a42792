/*
 * Sets up the DeathBat graph. When _bReadFile is set, it keeps the works already loaded; otherwise
 * it builds a default set: AIHideAir, AIAirChase, AIAirRush, AIHurt, AIAirRetreat and AIDeath.
 */
using UnityEngine;
using Talribex.AI;
using Talribex.Script;
namespace Night
{
    class DeathBatAI : AIGraph
    {
        public DeathBatAI() : base(SID.DEATH_BAT)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, AIData.AUTO_PATH_X);
            if (_bReadFile)
            {
                return;
            }
            // Clearing first stops the default works from stacking on top of any that already
            // exist.
            clearAI();
            AIHideAir workStand = new AIHideAir("休息", "落下", "空中追擊");
            addAIWork(workStand);

            AIAirChase workAirChase = new AIAirChase("空中衝撞");
            addAIWork(workAirChase);

            AIAirRush workAirRush = new AIAirRush("攻擊", "空中追擊", "空中撤退");
            addAIWork(workAirRush);

            AIHurt workHurt = new AIHurt("空中追擊");
            addAIWork(workHurt);


            AIAirRetreat workRetreat = new AIAirRetreat("空中追擊");
            addAIWork(workRetreat);


            AIDeath workDeath = new AIDeath("死亡");
            addAIWork(workDeath);
        }
    }
}
