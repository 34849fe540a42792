/*
 * Builds the behaviour graph for the crossbow man monster. The graph holds a ground patrol; a
 * jumping ground chase with melee, shoot and throw actions; and hurt, death and execution
 * handling. Targets come from the monster target list. When the graph was read from a file, only
 * the target setting is applied and the rest of the graph is not rebuilt here.
 */
using Talribex.AI;
using Talribex.SideScroller;
using Talribex.ActSystem;
using Talribex.Editor;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Effect;
using UnityEngine;

namespace Night
{
    class CrossbowManAI : AIGraph
    {
        public CrossbowManAI() :
            base(SID.CROSSBOW_MAN)
        {
            setTargetInfo( vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3.0f );
            if ( _bReadFile ) return;  

            clearAI();

            // AIHurt and AIExecution below are given this same name string.
            AIGroundPatrol groundPatrol = new AIGroundPatrol("地面追擊");
            groundPatrol.setWaitTime(3.0f,6.0f);

            addAIWork( groundPatrol );
            

            //=== chase
            AIGroundChase2 aic = new AIGroundChase2( true); //跳跃追击
            addAIWork(aic);

            aic.addBoxAction(null,"攻擊/近身",null,
                    new string[]{"攻擊/近身"},0.0f,0.0f,0.0001f);

            //時間要與動作長度配合
            aic.addBoxAction(null,"射擊",null,
                new string[]{"射擊"},0.1f,1.2f,3f);

            //時間要與動作長度配合
            aic.addBoxAction(null,"投擲",null,
                new string[]{"投擲"},0.5f,3f,8f);  

            //受傷
            addAIWork(new AIHurt("地面追擊"));

            addAIWork(new AIDeath());

            // Added last, after hurt and death, in the same way as the other works.
            AIExecution execution = new AIExecution("地面追擊");
            addAIWork(execution);
        }
    }

}
