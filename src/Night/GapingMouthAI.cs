/*
 * Builds and runs the GapingMouth's AI: a patrol, a ground chase with box actions, two rush
 * variants, hurt and death. The chase's bLowLifeFrenzy follows whether the owner's HP is below
 * half, and forceRush lets the owner start the fast rush directly.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.AI;

namespace Night
{
    class GapingMouthAI: AIGraph
    {
        AIGroundChase2 aiGroundChase2;
        GapingMouth gapingMouth;
        public GapingMouthAI(GapingMouth gm): base(SID.GAPING_MOUTH)
        {
            bRetreatIfBossFight = false;
            gapingMouth = gm;
            setTargetInfo(vTargetOfMonster, TARGET.FIRST);

            // When _bReadFile is set, the default works below are not built and the graph is kept
            // as it stands.
            if (_bReadFile == true)
            {
                return;
            }

            clearAI();

            AIGroundPatrol ai1 = new AIGroundPatrol("地面追擊");
            ai1.setWaitTime(3, 6);
            addAIWork(ai1);

            aiGroundChase2 = new AIGroundChase2(false);
            addAIWork(aiGroundChase2);

            aiGroundChase2.addBoxAction(null, "後退", null, new string[] { "後退" }, 1, 5, 3);
            aiGroundChase2.addBoxAction(null, "吼叫", null, new string[] { "吼叫" }, 1, 3, 3);
            aiGroundChase2.addBoxAction(null, "地板重擊", null, new string[] { "地板重擊" }, 0, 1, 2);
            aiGroundChase2.addBoxAction(null, "後跳", null, new string[] { "後跳" }, 0, 2, 1);
            aiGroundChase2.addBoxAction(null, "跳壓", null, new string[] { "跳壓/原地" }, 1, 2, 1);
            aiGroundChase2.addBoxAction(null, "跳壓", null, new string[] { "跳壓/前" }, 1, 2, 1);
            aiGroundChase2.addBoxAction(null, "跳壓", null, new string[] { "跳壓/後" }, 1, 2, 1);

            aiGroundChase2.addBoxAction(null, "重踏爪擊", null, new string[] { "重踏爪擊" }, 1, 2, 1);
            aiGroundChase2.addBoxAction(null, "咬擊", null, new string[] { "咬擊" }, 0.5f, 1, 1.5f);
            aiGroundChase2.addBoxAction(null, "獠牙刺擊", null, new string[] { "獠牙刺擊" }, 0.5f, 1, 1);
            // The box actions "突進_快" and "突進_慢" name the AIRush works added right after them. Each
            // rush has three act stages and stops early when close to the target.
            aiGroundChase2.addBoxAction(null, "突進_快", "突進_快", null, 0, 1, 2);
            AIRush airush = new AIRush("地面追擊", new string[] { "突進_快/預備", "突進_快/移動", "突進_快/頂起" },
                6);
            airush.name = "突進_快";
            airush.setStopIfNear(5.0f, 2);
            addAIWork(airush);

            aiGroundChase2.addBoxAction(null, "突進_慢", "突進_慢", null, 0, 1, 2);
            airush = new AIRush("地面追擊", new string[] { "突進_慢/預備", "突進_慢/移動", "突進_慢/頂起" },
                6);
            airush.name = "突進_慢";
            airush.setStopIfNear(5.0f, 2);
            addAIWork(airush);

            addAIWork(new AIHurt("地面追擊"));
            addAIWork(new AIDeath());
        }

        /// <summary>
        /// Starts the fast rush work by name with the owner's AI data, bypassing the chase's own
        /// choice.
        /// </summary>
        public void forceRush()
        {
            start("突進_快", gapingMouth.aiData);
        }

        #region work
        public override void work(Talribex.AI.AIData info)
        {
            base.work(info);

            // Looks the chase up by name when the constructor did not build it, as after
            // _bReadFile. The flag is refreshed after every base update: an HP rate of 0.4 sets it
            // and 0.5 clears it.
            if (aiGroundChase2 == null)
                aiGroundChase2 = (AIGroundChase2)getAIWork("地面追擊");
            if (aiGroundChase2 != null)
                aiGroundChase2.bLowLifeFrenzy = gapingMouth.unitAttr.HP.rate < 0.5f;
        }
        #endregion

        public void onDamage(int dmg, bool bHurt)
        {

        }
    
    }
}
