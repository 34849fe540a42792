/*
 * Defines a ground melee monster whose AI graph, unless read from file, is built in code. It holds
 * a patrol, a chase, a rush, and hurt, execution and death works; the patrol, rush, hurt and
 * execution works all name 地面追擊 as their follow-up. The chase carries six box actions, each with
 * its act sequence and three tuning numbers. Each frame afterWork soft-blocks x against hero and
 * heavy knight objects, then sets the front damage rate from whether the current act is 防禦.
 */
using UnityEngine;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Effect;
using Talribex.Time;
using Talribex.AI;


namespace Night
{
    // Monster  HeavyKnight
    class HeavyKnightAI : AIGraph
    {
        public HeavyKnightAI()
            : base(SID.HEAVY_KNIGHT)
        {

            // 锁定目标
            this.setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);

            // Target locking above applies either way; the code-built works below are added only
            // when the graph was not read from file.
            if (_bReadFile)
                return;

            // 清除AI
            this.clearAI();

            // 巡邏 地面追擊 
            AIGroundPatrol ground_patrol = new AIGroundPatrol("地面追擊");
            ground_patrol.setWaitTime(3, 6);
            this.addAIWork(ground_patrol);

            // 地面追擊
            // AIGroundChase(最后是否走回 0-否 1-走回原位)
            AIGroundChase2 ground_chase = new AIGroundChase2(true);
            this.addAIWork(ground_chase);
            // Each box action lists the acts it plays in order. 攻擊兩段 runs 攻擊/第一段 then 攻擊/第二段,
            // while 近身重擊 and 騙招重擊 share the 攻擊/重擊 act with different numbers.
            ground_chase.addBoxAction(null, "攻擊一段", null, new string[] { "攻擊/第一段" }, 1.5f, 2.5f, 2.5f);
            ground_chase.addBoxAction(null, "攻擊兩段", null, new string[] { "攻擊/第一段", "攻擊/第二段" }, 3f, 4f, 7f);
            ground_chase.addBoxAction(null, "近身肘擊", null, new string[] { "攻擊/近身" }, 2f, 3f, 2.5f);
            ground_chase.addBoxAction(null, "近身重擊", null, new string[] { "攻擊/重擊" }, 2f, 4f, 4.5f);
            ground_chase.addBoxAction(null, "騙招重擊", null, new string[] { "攻擊/重擊" }, 0.5f, 1f, 7.5f);
            // 衝撞 is the only box action with a non-null third argument, and its act list is a
            // single empty string. The AIRush added next plays the 衝撞/起始, 衝撞/循環 and 衝撞/結束 acts.
            ground_chase.addBoxAction(null, "衝撞", "衝撞", new string[] { "" }, 0.5f, 3f, 6.5f);
            this.addAIWork(new AIRush("地面追擊", new string[] { "衝撞/起始", "衝撞/循環", "衝撞/結束" }, 2.2f));
            this.addAIWork(new AIHurt("地面追擊"));

            // 處刑
            AIExecution execute = new AIExecution("地面追擊");
            this.addAIWork(execute);

            // 死亡
            this.addAIWork(new AIDeath(null));

        }
    }

    public class HeavyKnight : StageActObj
    {
        // 巨石 座標修正
        private static int[] vBlockObjID = { SID.HERO, SID.HEAVY_KNIGHT };

        //========================================================
        //========================================================
        public HeavyKnight()
            : base()
        {
            this.defZ = 0.5f;
            this.filePathName = "Character/HeavyKnight";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;

            // 沒有輸入控制
            this.bUseInput = false;



            // 可用於編輯
            this.bNoWriteEditor = false;

            // 可自動釋放
            this.bNoAutoRelease = false;

            // 井字星
            this.mRecordMode = RecordMode.NORMAL;


            // 自己屬於Hero攻擊
            this.selfCollideBit = HIT_MAP_BIT.HERO_OBJ_A_BIT;
            this.targetCollideBit = HIT_MAP_BIT.HERO_OBJ_B_BIT | HIT_MAP_BIT.BLUE_OBJ_A_BIT;
            this.attackTargetFlag = STAGE_OBJ_TAG.MONSTER;



            // 單位屬性
            this.queryUnitAttr(false);


            // 主動攻擊群組
            this.queryActiveOverlapGroup();

            // 被動防守群組
            this.queryPassiveOverlap(4);



            // AI
            this.addAIGraph(new HeavyKnightAI());

            // 生命條
            this.queryLifeBar();

        }
        public override void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront)
        {

            base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);


        }
        //-----------------------------------------------------------
        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            KeyMan keyMan = (KeyMan)info.keyMan;



        }

        //========================================================
        //========================================================
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // 不會動的座標修正
            this.doSoftBlockX(vBlockObjID, info);

            // 防禦傷害減0.15
            if (actSys.curAct.name == "防禦")
                unitAttr.frontDamageRate = 0.15f;
            else
                unitAttr.frontDamageRate = 1;
        }

    } // CLASS END
}
