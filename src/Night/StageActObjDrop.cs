/*
 * Grants a slain non-boss unit's rewards to the stage's main Hero. Experience goes into the hero's
 * soul effect at the unit's center, while money and rolled items spawn as ItemBox objects at that
 * point. dropDeathReward decides what is granted from unitAttr and the three opt-out flags, and
 * dropItemBox creates each box.
 */
using Talribex.Item;

namespace Night
{
    // 怪物倒下的獎勵: 飛向主角的靈魂 (經驗值), 金錢與掉落的道具
    public partial class StageActObj
    {
        // 道具 ID 9999 的掉落物是金錢 (ItemBox.bePickHero)
        public const int MONEY_ITEM_ID = 9999;

        // 召喚或分裂出來的怪物不給
        public bool bNoDropItem;
        public bool bNoDropMoney;
        public bool bNoExp;

        // BOSS 的掉落由各自的死亡處理 (ItemDropTable.doDrop)
        protected void dropDeathReward()
        {
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // Nothing is granted when the main object is not a Hero, when the dying unit is itself
            // a Hero, or when it has no unitAttr.
            if (hero == null || this is Hero || unitAttr == null || bBoss)
                return;
            if (!bNoExp && unitAttr.EXP > 0)
                hero.soulEffect.add(centerPos, unitAttr.EXP);
            if (!bNoDropMoney && unitAttr.money > 0)
                dropItemBox(MONEY_ITEM_ID, (int)(unitAttr.money * hero.getTotalDropMoneyRate()));
            if (!bNoDropItem)
            {
                // One random value in [0, 100) is rolled with this unit's SID, and each returned
                // item ID becomes its own box of count 1.
                foreach (int itemID in ItemDropTable.theOne.rollDrop(getSID(), UnityEngine.Random.Range(0f, 100f)))
                    dropItemBox(itemID, 1);
            }
        }

        void dropItemBox(int itemID, int count)
        {
            // Counts of zero or less, such as money truncated to 0, and IDs unknown to ItemTable
            // create no box.
            if (count <= 0 || ItemTable.theOne.getBaseItem(itemID) == null)
                return;
            ItemBox itemBox = (ItemBox)Game.theOne.curStage.createObj(SID.ITEM_BOX);
            itemBox.gravityScale = 1f;
            itemBox.setDropItem(itemID, count);
            itemBox.setPos(centerPos);
        }
    }
}
