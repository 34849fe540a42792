/*
 * Lets a CultMage enchant nearby SnakeMen once. work scans a 70 by 40 box around the mage for
 * SnakeMen. Once they have been present long enough, it starts the "強化" box act on the cached
 * ground-chase work and records the snakes. Half a second later it draws one connection line per
 * snake, each kept pointing from above the mage to its snake while the act lasts. The mage's
 * release notification calls createEnchantBall, which sends an EnchantBall to each recorded snake
 * and removes the lines.
 */
using UnityEngine;
using Talribex.AI;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Script;
using Talribex.Time;
using Talribex.SideScroller;
namespace Night
{
    class CultMageAI : AIGraph
    {
        Clock enchantClock = new Clock(3);

        /// <summary>
        /// Shared by all instances and loaded by the first constructor.
        /// </summary>
        static Object preloadPrefab;
        AIGroundChase2 aigc;
        Clock createLineClock = new Clock(0.5f);
        bool bAlreadyEnchant;
        /// <summary>
        /// Admits only enabled objects whose unit attributes are not dead; each object passed in is
        /// cast to StageActObj.
        /// </summary>
        public class OBJ_FILTER : Stage.OBJ_FILTER
        {
            public override bool func(StageObj so)
            {
                if (!so.bEnable)
                {
                    return false;
                }
                if ((so as StageActObj).unitAttr.bDead)
                {
                    return false;
                }
                return true;
            }
        }
        OBJ_FILTER objFilter = new OBJ_FILTER();
        List<StageObj> vEnchantSo;
        List<MagicLineCom> vLine;
        CultMage cultMage;
        public CultMageAI(CultMage _cultMage) : base(SID.CULT_MAGE)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, AIData.AUTO_PATH_X);
            if(preloadPrefab == null)
            preloadPrefab= AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.EFFECT, "Effect/Enemies/CultMage/Connection");
            cultMage = _cultMage;
            // Starts out ended, so no lines are made until the enchant act restarts it.
            createLineClock.setEnd();
        }

        public override bool reloadFromTable()
        {
            bool result = base.reloadFromTable();
            // The box act and its checks go through this cached work, so it is fetched again
            // whenever the table reloads.
            aigc = getAIWork("地面追擊") as AIGroundChase2;
            return result;
        }
        public void createEnchantBall()
        {
            if (vEnchantSo != null)
            {
                for (int i = 0; i < vEnchantSo.Count; i++)
                {
                    // All balls start from the same point, one unit above the mage's top, with
                    // speed 40 and life 5.
                    new EnchantBall(vEnchantSo[i] as SnakeMan, getEnchantFromPos(), 40, 5);
                }
            }
            clearLine();
        }
        Point getEnchantFromPos()
        {
            Point pos = cultMage.topPos;
            pos.y += 1;
            return pos;
        }
        void clearLine()
        {
            if (vLine != null)
            {
                for (int i = 0; i < vLine.Count; i++)
                {
                    Object.Destroy(vLine[i].gameObject);
                }
                vLine.Clear();
                vLine = null;
            }
        }
        /// <summary>
        /// Line i points to snake i, so vLine and vEnchantSo are indexed together.
        /// </summary>
        void updateLine()
        {
            if(vLine == null)
            {
                return;
            }
            if (vLine.Count > 0 )
            {
                Point pos = getEnchantFromPos();
                for (int i = 0; i < vLine.Count; i++)
                {
                    vLine[i].setLine(pos, vEnchantSo[i].centerPos);
                }
                // The lines are removed as soon as the current box act is no longer "強化".
                if(aigc.checkCurBoxInfo("強化") == false)
                {
                    clearLine();
                }
                
            }

        }


        public override void work(AIData info)
        {
            base.work(info);
            if(vEnchantSo != null)
            {
                updateLine();

            }
            createLineClock.work(info.timeInfo.timePass);
            if (createLineClock.bEndNow)
            {
                // Set when the lines are made and never cleared, so each mage enchants only once
                // and every later call returns before the scan.
                bAlreadyEnchant = true;
                vLine = new List<MagicLineCom>();
                for(int i=0;i < vEnchantSo.Count;i++)
                {
                    if (preloadPrefab != null)
                    {
                        GameObject obj = Object.Instantiate(preloadPrefab) as GameObject;
                        vLine.Add(obj.GetComponent<MagicLineCom>());
                    }

                }
                updateLine();
            }
            if (bAlreadyEnchant)
            {
                return;
            }
            if (info.targetObj != null)
            {
                Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect();
                // Search box reaching 35 to either side and 20 above and below the mage, i.e. 70
                // by 40.
                rect.left = cultMage.pos.x - 35;
                rect.right = cultMage.pos.x + 35;
                rect.top = cultMage.pos.y + 20;
                rect.bottom = cultMage.pos.y - 20;
                if (info.stage.getObjCountInRect(new int[] { SID.SNAKE_MAN }, rect, objFilter) > 0)
                {
                    // The 3 s clock only advances on frames when a living SnakeMan is in the box,
                    // so time adds up across separate visits.
                    enchantClock.work(info.timeInfo.timePass);
                    // Also waits until no other box act is running, so the enchant never cuts one
                    // short.
                    if (enchantClock.bEnd && aigc.isInBoxAct()==false)
                    {
                        aigc.startBoxAct_IDName("強化", info);
                        createLineClock.restart();
                        vEnchantSo = info.stage.getObjListInRect(new int[] { SID.SNAKE_MAN }, rect, objFilter);
                    }

                }

            }
        }
    }

}
