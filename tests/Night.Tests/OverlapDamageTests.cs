/*
 * Builds small Fighter objects with attack power and HP, gives targets a 2 by 2 hurt box, and
 * spawns a 2 by 2 attack box in front of the attacker inside its active overlap group. One frame
 * of that group then runs against a passive group made from the targets, and the tests check the
 * HP that remains. The overlap helpers must be called in order: attack creates the active overlap
 * object, and hit then runs it against the targets. Two tests check collide-bit matching between
 * objects, and two apply DamageCom hits directly without any boxes.
 */
using Talribex.ActSystem;
using Talribex.Overlap;
using Talribex.Physic;
using Talribex.SideScroller;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 攻擊框與受傷框: 一個物件的攻擊框碰到另一個物件在攻擊對象群組內的受傷框,
    // 依公式 (攻擊力 * 動作傷害% * 框的傷害倍率) 扣血; 不在群組內或沒碰到就不扣.
    public class OverlapDamageTests
    {
        /// <summary>
        /// attack names the box GameObject with aeop.goBoxName, and makeAttack always sets that
        /// name to this constant, so the two always agree.
        /// </summary>
        const string ATTACK_BOX = "攻擊框";
        /// <summary>
        /// One frame at 30 per second; hit passes it to work as the time step, so lefTime counts
        /// down by this much on each call.
        /// </summary>
        const float FRAME = 1f / 30f;

        // 傷害數字的樣板: 如 host 從 Resources 讀, 如 Hero.initFull 載入; 打中的聲音表如 Game.initMini
        public OverlapDamageTests()
        {
            AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;
            DamageInfo.INIT();
            new DamageSound();
        }

        /// <summary>
        /// Boxes are created as children of go, so their world position follows the fighter's x.
        /// </summary>
        class Fighter : StageActObj
        {
            public GameObject go;

            public Fighter(string name, int atk, int hp, float x)
            {
                // The formula tests treat STR.initial as the attack power, e.g. 40 here gives 40
                // damage at atkRate 1.
                unitAttr = new Talribex.UnitAttrib.UnitAttrib();
                unitAttr.STR.initial = atk;
                unitAttr.HP.max = hp;
                // Filling HP after setting max makes cur start equal to max, e.g. 300, which every
                // assertion subtracts from.
                unitAttr.HP.full();
                go = new GameObject(name);
                go.transform.position = new Vector3(x, 0, 0);
            }

            public void setCollide(int self, int target)
            {
                selfCollideBit = self;
                targetCollideBit = target;
            }

            // 受傷框: 寬 2 高 2, 在物件位置
            public void setHurtBox(int passiveFlag)
            {
                // The passive overlap object must exist before matchPassiveBox runs; passiveFlag
                // is the group the hurt box belongs to, which an attacker's mask must contain for
                // a hit.
                queryPassiveOverlap(passiveFlag);
                GameObject goHurt = new GameObject("HurtBox");
                goHurt.transform.parent = go.transform;
                goHurt.transform.localPosition = Vector3.zero;
                goHurt.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                // This runs after HurtBox is parented under go, so the box is already there when
                // it is matched.
                passiveOverlapObj.matchPassiveBox(go);
            }

            // 攻擊框: 寬 2 高 2, 在物件前方 dx
            public OverlapObj attack(AE_Overlap aeop, float dx, float boxDmgRate)
            {
                GameObject goBox = new GameObject(aeop.goBoxName);
                goBox.transform.parent = go.transform;
                // The box is centred dx along local x. With dx 1.5 it spans x 0.5 to 2.5,
                // overlapping a target at 1.5 (0.5 to 2.5) but not one at 6 (5 to 7).
                goBox.transform.localPosition = new Vector3(dx, 0, 0);
                goBox.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                // The rate component is only added when the rate differs from 1, so a box with no
                // DmgRateCom is the full-damage case.
                if (boxDmgRate != 1)
                {
                    goBox.AddComponent<DmgRateCom>().rate = boxDmgRate;
                }

                // The active group has to be queried into existence before addActive is called on
                // it.
                queryActiveOverlapGroup();
                OverlapObj oo = activeOverlapGroup.addActive(actSys, null, this, bFaceRight, this, aeop);
                // The mask is the attacker's attackTargetFlag, so only hurt boxes whose passive
                // flag falls in this group take damage.
                oo.setMask(attackTargetFlag);
                // 0.2 seconds is 6 frames of FRAME; a test shortens it to 0.01 so that attack ends
                // after one frame.
                oo.lefTime = 0.2f;
                // The map handed to matchActiveBox holds only the fighter's root object, under
                // which the attack box was just parented.
                NameGOMap map = new NameGOMap();
                map.set(go, null);
                oo.matchActiveBox(ref map);
                return oo;
            }
        }

        /// <summary>
        /// atkRate is the action's damage percent in the formula; 1.5 with attack 40 gives (int)60.
        /// </summary>
        static AE_Overlap makeAttack(float atkRate)
        {
            AE_Overlap aeop = new AE_Overlap();
            aeop.goBoxName = ATTACK_BOX;
            aeop.hurt = Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK;
            aeop.atkRate = atkRate;
            return aeop;
        }

        // 攻擊方的 activeOverlapGroup 對場景的被動群組工作一幀
        static void hit(Fighter attacker, params Fighter[] vTarget)
        {
            // A new passive group is built on every call, so only the targets passed in can be hit
            // in that frame.
            OverlapGroup passiveGroup = new OverlapGroup();
            foreach (Fighter t in vTarget)
            {
                passiveGroup.addPassive(t.passiveOverlapObj);
            }
            attacker.activeOverlapGroup.work(passiveGroup, FRAME);
        }

        [Fact]
        public void attackBoxOnHurtBoxInTargetGroupDealsFormulaDamage()
        {
            Fighter hero = new Fighter("attacker", 40, 500, 0);
            hero.attackTargetFlag = AEInfo.TARGET_FLAG_PLAYER;
            Fighter monster = new Fighter("monster", 10, 300, 1.5f);
            // The attacker's mask is TARGET_FLAG_PLAYER and the hurt box flag is 1 shifted by
            // HURT_TYPE; the test expects these two to meet.
            monster.setHurtBox(1 << Talribex.ActSystem.AE_Overlap.HURT_TYPE);

            OverlapObj oo = hero.attack(makeAttack(1.5f), 1.5f, 1);
            hit(hero, monster);

            // 300 - (int)(40 * 1.5) = 240, and the attacker's own HP stays at 500.
            Assert.Equal(300 - (int)(40 * 1.5f), monster.unitAttr.HP.cur);
            Assert.True(oo.bHitSuccess);
            Assert.Equal(500, hero.unitAttr.HP.cur);
        }

        [Fact]
        public void damageRateOfTheAttackBoxScalesTheDamage()
        {
            Fighter attacker = new Fighter("attacker", 50, 500, 0);
            attacker.attackTargetFlag = AEInfo.TARGET_FLAG_PLAYER;
            Fighter monster = new Fighter("monster", 10, 300, 1.5f);
            monster.setHurtBox(AEInfo.TARGET_FLAG_PLAYER);

            attacker.attack(makeAttack(1f), 1.5f, 0.5f);
            hit(attacker, monster);

            // 50 * 1 * 0.5 = 25 from the box's DmgRateCom, so 275 remains.
            Assert.Equal(300 - (int)(50 * 1f * 0.5f), monster.unitAttr.HP.cur);
        }

        [Fact]
        public void hurtBoxOutsideTheTargetGroupsTakesNoDamage()
        {
            // 怪物的攻擊只打主角群組, 不打別的怪物
            Fighter monsterA = new Fighter("monsterA", 40, 300, 0);
            // The MONSTER tag used as a mask does not include the PLAYER flag on monsterB's hurt
            // box, so HP stays 300 and bHitSuccess stays false.
            monsterA.attackTargetFlag = STAGE_OBJ_TAG.MONSTER;
            Fighter monsterB = new Fighter("monsterB", 10, 300, 1.5f);
            monsterB.setHurtBox(AEInfo.TARGET_FLAG_PLAYER);

            OverlapObj oo = monsterA.attack(makeAttack(1f), 1.5f, 1);
            hit(monsterA, monsterB);

            Assert.Equal(300, monsterB.unitAttr.HP.cur);
            Assert.False(oo.bHitSuccess);
        }

        [Fact]
        public void attackBoxNotTouchingTheHurtBoxTakesNoDamage()
        {
            Fighter attacker = new Fighter("attacker", 40, 500, 0);
            attacker.attackTargetFlag = AEInfo.TARGET_FLAG_PLAYER;
            // At x 6 the hurt box spans 5 to 7 and the attack box spans 0.5 to 2.5, so they never
            // touch.
            Fighter monster = new Fighter("monster", 10, 300, 6f);
            monster.setHurtBox(AEInfo.TARGET_FLAG_PLAYER);

            attacker.attack(makeAttack(1f), 1.5f, 1);
            hit(attacker, monster);

            Assert.Equal(300, monster.unitAttr.HP.cur);
        }

        [Fact]
        public void oneAttackHitsATargetOnlyOnce()
        {
            Fighter attacker = new Fighter("attacker", 40, 500, 0);
            attacker.attackTargetFlag = AEInfo.TARGET_FLAG_PLAYER;
            Fighter monster = new Fighter("monster", 10, 300, 1.5f);
            monster.setHurtBox(AEInfo.TARGET_FLAG_PLAYER);

            attacker.attack(makeAttack(1f), 1.5f, 1);
            hit(attacker, monster);
            // A second frame of the same attack leaves HP at 260, so one attack damages a given
            // target only once.
            hit(attacker, monster);

            Assert.Equal(300 - 40, monster.unitAttr.HP.cur);
        }

        [Fact]
        public void anAttackEndingFirstLeavesTheNextAttackItsTime()
        {
            Fighter attacker = new Fighter("attacker", 40, 500, 0);
            attacker.attackTargetFlag = AEInfo.TARGET_FLAG_PLAYER;
            Fighter monster = new Fighter("monster", 10, 300, 6f);
            monster.setHurtBox(AEInfo.TARGET_FLAG_PLAYER);

            // The first attack's 0.01 s life is shorter than one FRAME, so it is removed after the
            // first work call; the second keeps 0.2 s, which is 6 frames.
            attacker.attack(makeAttack(1f), 1.5f, 1).lefTime = 0.01f;
            attacker.attack(makeAttack(1f), 1.5f, 1);
            hit(attacker, monster);
            hit(attacker, monster);     // 第一個攻擊時間到了, 收掉

            // 第二個攻擊還有時間: 怪物走進來就打到
            monster.go.transform.position = new Vector3(1.5f, 0, 0);
            hit(attacker, monster);
            Assert.Equal(300 - 40, monster.unitAttr.HP.cur);
        }

        [Fact]
        public void namesOfTheSameTargetGroupMeet()
        {
            // 怪物用 STAGE_OBJ_TAG / ATK_FLAG / ActObj 設定攻擊, 主角群組用 AEInfo / ActCollideSystem 設定受傷框
            int[] vMonsterAttack = new int[] { STAGE_OBJ_TAG.MONSTER, Talribex.ActSystem.AE_Overlap.ATK_FLAG.HERO, (int)ActObj.ATTACK_TARGET.CHARACTER, (int)Talribex.AI.HIT_TYPE.MONSTER_AI };
            int targetHP = 300;
            foreach (int flag in vMonsterAttack)
            {
                // New fighters are made on each pass so every flag starts from 300 HP and 20
                // damage.
                Fighter monster = new Fighter("monster", 20, 300, 0);
                monster.attackTargetFlag = flag;
                Fighter hero = new Fighter("heroSide", 10, targetHP, 1.5f);
                hero.setHurtBox(AEInfo.TARGET_FLAG_ENEMY);

                monster.attack(makeAttack(1f), 1.5f, 1);
                hit(monster, hero);

                Assert.Equal(targetHP - 20, hero.unitAttr.HP.cur);
            }
        }

        [Fact]
        public void namesOfTheSameCollideGroupMeet()
        {
            Fighter walker = new Fighter("walker", 1, 1, 0);
            // Each fighter's own bits are set first and the bits it collides with second; the
            // assertions below fix which of these names must overlap.
            walker.setCollide((int)GROUP_BIT.MIDDLE, (int)GROUP_BIT.MIDDLE_HEAVY_ENEMY);
            Fighter block = new Fighter("block", 1, 1, 0);
            block.setCollide(HIT_MAP_BIT.BLUE_OBJ_A_BIT, HIT_MAP_BIT.NO_BIT);
            Fighter monster = new Fighter("monster", 1, 1, 0);
            monster.setCollide(COLLIDE_FLAG.MONSTER, ~(COLLIDE_FLAG.MONSTER | COLLIDE_FLAG.REWARD));

            Assert.True(walker.matchCollideType(block));
            Assert.True(monster.matchCollideType(block));
            Assert.False(walker.matchCollideType(monster));
            Assert.False(monster.matchCollideType(walker));
            // walker's MIDDLE group is expected to count as a static collider.
            Assert.True(walker.bCollideStatic);
        }

        [Fact]
        public void damageComHitsItsTargetGroupWithItsDamage()
        {
            Fighter monster = new Fighter("monster", 10, 300, 0);
            DamageCom dc = new GameObject("spell").AddComponent<DamageCom>();
            // The damage is the fixed value 35, not scaled by any attack power, and applyHit is
            // called without any overlap step.
            dc.damage = 35;
            dc.setPreSetTarget(DamageCom.TARGET.MONSTER);

            dc.applyHit(monster);

            Assert.Equal(300 - 35, monster.unitAttr.HP.cur);
        }

        [Fact]
        public void damageComLeavesOthersAndTheExcludedAlone()
        {
            Fighter monster = new Fighter("monster", 10, 300, 0);
            DamageCom forHero = new GameObject("trap").AddComponent<DamageCom>();
            forHero.damage = 35;
            forHero.setPreSetTarget(DamageCom.TARGET.HERO);
            DamageCom refused = new GameObject("sting").AddComponent<DamageCom>();
            refused.damage = 35;
            // A NULL preset target combined with a check that always returns false is expected to
            // leave the monster untouched, as is a trap aimed at HERO.
            refused.setPreSetTarget(DamageCom.TARGET.NULL);
            refused.fnCheckHitTarget = so => false;

            forHero.applyHit(monster);
            refused.applyHit(monster);

            Assert.Equal(300, monster.unitAttr.HP.cur);
        }
    }
}
