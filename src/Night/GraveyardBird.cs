/*
 * Defines a flying monster whose AI graph, unless read from file, chains four air works that pass
 * control to one another by name. Its contact damage is dealt by hand in afterWork. While the
 * current work is an AIAirRush in ON_LINE mode and the attackDelay clock has run out, an overlap
 * between the AttackBox collider and the locked target applies defense-scaled damage and a hurt
 * reaction. Any hit on the bird restarts that clock. Gravity and target collide bits are reset
 * every frame from the dead flag, and a dead bird is disabled.
 */
using UnityEngine;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Effect;
using Talribex.Time;
using Talribex.AI;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    // Monster  GraveyardBird
    class GraveyardBirdAI : AIGraph
    {
        /// <summary>
        /// setTargetInfo runs before the _bReadFile check, so target locking is set whether or not
        /// the works come from a file.
        /// </summary>
        public GraveyardBirdAI()
            : base(SID.GRAVEYARD_BIRD)
        {

            // 锁定目标
            this.setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);

            // When the graph was read from file, the clearAI call and the code-built works below
            // are skipped.
            if (_bReadFile)
                return;

            // 清除AI
            this.clearAI();


            // 休息
            AIHideAir air = new AIHideAir("休息", "落下", "空中追擊");
            // Works are linked by the string names passed to their constructors, so renaming a
            // work means updating every constructor argument that refers to it.
            this.addAIWork(air);

            // 空中衝撞
            AIAirChase chase = new AIAirChase("空中衝撞");
            this.addAIWork(chase);

            // 攻擊
            AIAirRush rush = new AIAirRush("攻擊", "空中追擊", "空中撤退");
            this.addAIWork(rush);


            // 空中撤退
            AIAirRetreat retreat = new AIAirRetreat("空中追擊");
            this.addAIWork(retreat);
        }
    }

    public class GraveyardBird : StageActObj
    {
        // 座標修正
        private static int[] vBlockObjID = { };
        /// <summary>
        /// Cooldown for contact damage. It is ended at construction and restarted whenever the bird
        /// is hit. afterWork advances it only while the rush is ON_LINE, so time spent elsewhere
        /// does not count. Example: after a restart, 1.5 s on-line, then 1 s in another work, then
        /// 0.5 s on-line again; damage can land only at the end of that last 0.5 s.
        /// </summary>
        Clock attackDelay = new Clock(2f);

        public GraveyardBird()
            : base()
        {
            this.defZ = 0.5f;
            this.gravityScale = 0;
            this.filePathName = "Character/GraveyardBird";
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
            this.selfCollideBit = 8;
            this.targetCollideBit = HIT_MAP_BIT.NO_BIT;
            this.attackTargetFlag = STAGE_OBJ_TAG.MONSTER;



            // 單位屬性
            this.queryUnitAttr(false);


            // 主動攻擊群組
            this.queryActiveOverlapGroup();

            // 被動防守群組
            this.queryPassiveOverlap(4);


            // AI
            this.addAIGraph(new GraveyardBirdAI());

            // 生命條
            this.queryLifeBar();

            // Starting ended lets the first on-line contact deal damage without waiting the full 2
            // s.
            attackDelay.setEnd();
        }


        // 受到攻擊的時候
        public override void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront)
        {

            AIAirRush work = aiGraph.getAIWork("空中衝撞") as AIAirRush;
            base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);

            // Restarted after the base handler, so each hit on the bird pushes its next contact
            // damage back by the full delay.
            this.attackDelay.restart();
        }


        //-----------------------------------------------------------
        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            KeyMan keyMan = (KeyMan)info.keyMan;
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // 不會動的座標修正
            this.doSoftBlockX(vBlockObjID, info);

            // 死掉的話重力恢復
            // AI要死掉，怪物的重力 = 1
            if (unitAttr.bDead)
            {
                // Runs on every afterWork while dead, not just once; the buffs are released before
                // enable(false).
                this.gravityScale = 1f;
                // 可以被打了，方便玩家看死亡過程
                this.targetCollideBit = HIT_MAP_BIT.HERO_OBJ_ALL_BIT;

                //移除 buff
                this.buffEffectman.release();
                this.enable(false);
            }
            else
            {		// 我還活著，怪物的重力 = 0
                // Rewritten every frame while alive, so gravity stays zero and the target bits
                // stay empty even if something else changed them.
                this.gravityScale = 0f;
                this.targetCollideBit = HIT_MAP_BIT.NO_BIT;
            }


            AIWork work = this.aiGraph.getCurAIWork();
            if (work is AIAirRush)
            {


                AIAirRush air = (AIAirRush)work;

                if (air.mode == AIAirRush.MODE.ON_LINE)
                {
                    this.attackDelay.work(info.timeInfo.timePass);
                    if (this.attackDelay.bEnd == false)
                    {
                        return;
                    }


                    // Rebuilt each frame from the AttackBox child's BoxCollider2D, so the box
                    // follows that collider as the animation moves it.
                    Rect attackBox = new Rect(aniObj.getGO("AttackBox").GetComponent<BoxCollider2D>());


                    // The target comes from the AI data that the graph's target lock fills in.
                    StageObj heroObj = this.aiData.targetObj;


                    if (heroObj == null)
                    {
                        return;
                    }
                    if (attackBox.isOverlap(heroObj.rect) == false)
                    {
                        return;
                    }

                    if (heroObj != null)
                    {

                        // 判断活着
                        if (heroObj.isDead())
                        {
                            return;
                        }

                        // Hero才會被攻擊
                        StageActObj actObj = (StageActObj)heroObj;

                        // 閃避無敵時間
                        // 沒有這個，怪物傷害很麻煩
                        // 當Hero被攻擊的時候，有個短暫閃動。
                        if (actObj.actSys.isDodge() == false)
                        {

                            // 受擊者反轉
                            actObj.bFaceRight = !(this.bFaceRight);

                            // 受攻擊後, 結算傷害
                            float DEF = 0;

                            // 如果是Hero
                            if (actObj is Hero)
                            {
                                // Heroes use getTotalDEFRate(true); any other target takes full
                                // damage with DEF 0.
                                DEF = (actObj as Hero).getTotalDEFRate(true);

                            }
                            // 其他怪物
                            else
                            {
                                DEF = 0;
                            }

                            // Damage is ATK scaled by (1 - DEF), and the int cast truncates it.
                            // Example: ATK 40 with DEF 0.25 gives 30; ATK 40 with DEF 0.33 gives
                            // 26.8, cut to 26.
                            int damage = (int)(this.unitAttr.getMonsterATK() * (1 - DEF));
                            // HP is lowered here directly, before the hurt-reaction calls below.
                            actObj.unitAttr.HP.add(-damage);

                            // 怪物, 逆向後退
                            if (actObj is Hero)
                            {
                                // Heroes get _beHitHero and other targets get _beHitAI; both use
                                // NORMAL_BACK and a force of (1, 0).
                                actObj._beHitHero(this, 0, AE_Overlap.HURT.NORMAL_BACK, new Point(1f, 0), 99.99f, 0, true);

                            }
                            else
                            {
                                actObj._beHitAI(this,
                                    AE_Overlap.HURT.NORMAL_BACK,
                                    new Point(1f, 0),
                                    99.99f,
                                    30,
                                    true);
                            }

                            // 顯示血量
                            actObj.showBloodDefault(this.centerPos, this.bFaceRight);

                            // Reached only when damage was applied; each early return above skips
                            // notifying the rush.
                            air.onBeHitStop();




                        }
                    }



                }

            }




        }








    }
}
