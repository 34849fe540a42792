/*
 * Implements spell 429: each cast charges MP and queues a SpawnGroup, which preWork ticks on every
 * frame. A group lays a row of PoisonExplode effects along the ground, one every 0.4 seconds,
 * stepping 4 units in the facing direction. It stops when its level-based ball count runs out, and
 * preWork then drops it. Each PoisonExplode only places its effect and leaves the damage to the
 * effect's DamageCom.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.AI;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    public class PoisonExplode : ExtObj
    {
        EffectInfo      explodeEffectInfo;
        Rect            hurtRect;
        int             dmg = 20;
        public PoisonExplode( int _dmg, Point initPos, EffectInfo preloadExplodeInfo )
        {
            dmg = _dmg;
            ExtObjMan.theOne.add(this);

            preloadExplodeInfo.setPosition( initPos );
            // This writes localZ on the shared preload, so every later explosion made from it uses
            // -2 as well.
            preloadExplodeInfo.localZ = -2f;
            explodeEffectInfo = EffectMan.AddEffectInternal(preloadExplodeInfo);

            explodeEffectInfo.maxEmitTime = 1f;
            explodeEffectInfo.maxLeftTime = 2f;

            DamageCom damageCom = explodeEffectInfo.goEffect.GetComponentInChildren<DamageCom>();
            // Without a DamageCom on the effect, the explosion deals no damage, because work does
            // nothing.
            if (damageCom != null)
            {
                damageCom.target = DamageCom.TARGET.MONSTER;
                damageCom.damage = _dmg;
                Hero hero = Game.theOne.curStage.getMainObj() as Hero;
                damageCom.setInitDir( hero, hero.bFaceRight );
            }

            BoxCollider2D box2D = explodeEffectInfo.goEffect.GetComponent<BoxCollider2D>();
            hurtRect = new Rect(box2D);
       }

        public override bool isEnd()
        {
            // The explosion lives exactly as long as its effect instance.
            return explodeEffectInfo.bEnd;
        }

        public override void work( float timePass )
        {
            // 改由 DamageCom 傷害
        }
        public override void release()
        {
            explodeEffectInfo.beginFade();
        }
    }
    public class SpawnGroup
    {
        ItemSpell429    itemSpell429;
        Clock           spawnClock = new Clock(0.4f);
        int             leftBallCount;
        Point           spawnPos;
        bool            bToRight;

        public bool bEnd = false;

        public SpawnGroup( ItemSpell429 _itemSpell429, Hero hero )
        {
            this.itemSpell429 = _itemSpell429;

            // The row starts 4 units below the hero's spell-hand position, and its direction is
            // fixed at cast time.
            spawnPos = hero.getSpellHandPos();
            spawnPos.y -= 4f;
            bToRight = hero.bFaceRight;
            leftBallCount = ItemSpell.getLevelTableInt(FormulaTable.theOne.vSpell429_LevelPower, FormulaTable.theOne.vSpell429_BallCount);
            // Set to ended from the start, so the first explosion appears on the group's first
            // work call.
            spawnClock.setEnd();
        }

        public void work()
        {
            // The group is flagged ended on the call after its last spawn, and preWork removes it
            // in that same pass.
            if (leftBallCount <= 0)
            {
                bEnd = true;
                return;
            }

            // Ticked with Unity's frame time, not a stage time value.
            spawnClock.work(Time.deltaTime);
            if (spawnClock.bEnd)
            {
                // Damage is recomputed for each explosion from the spell's current power. With 3
                // balls cast facing right at x = 10, explosions land at x = 10, 14 and 18, 0.4
                // seconds apart.
                new PoisonExplode(itemSpell429.calcDmgPower(FormulaTable.theOne.spell429_BaseDmg), spawnPos, itemSpell429.castPreloadEffectInfo);
                if (bToRight)
                    spawnPos.x += 4f;
                else
                    spawnPos.x -= 4f;
                spawnClock.restart();
                leftBallCount--;
            }
        }
    }
    public class ItemSpell429 : ItemSpell
    {
        public EffectInfo       castPreloadEffectInfo;
        public EffectInfo       effectInfo;
        List<SpawnGroup>        vSpawnGroup = new List<SpawnGroup>();
        public ItemSpell429() :
            base(429)
        {
            castPreloadEffectInfo = new EffectInfo();
            castPreloadEffectInfo.effectPathName = "Character/TheTombKeeper/Effect/TKEffect_Explosion_429";
            castPreloadEffectInfo.maxEmitTime = 99999.0f;
            castPreloadEffectInfo.maxLeftTime = 0.1f;
            castPreloadEffectInfo.preCreateFreeGameObject();
        }
        public override int getCostMP()
        {
            return FormulaTable.theOne.spell429_CostMP;
        }
        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell429_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }
        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false) return false;

            Hero hero = ItemSpell.hero;

            hero.unitAttr.MP.add(-getCostMP());

            vSpawnGroup.Add(new SpawnGroup(this, ItemSpell.hero));

            return true;
        }

        public override void preWork()
        {
            for (int i = 0; i < vSpawnGroup.Count; i++)
            {
                vSpawnGroup[i].work();
                if (vSpawnGroup[i].bEnd)
                {
                    // Removing at i and then stepping back keeps the next group from being
                    // skipped.
                    vSpawnGroup.RemoveAt(i);
                    i--;
                }
            }
        }

        public override void afterWork()
        {
        }

        public override void onChangeStage()
        {
        }
    }
}
