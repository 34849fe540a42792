using Talribex.SideScroller;

namespace Talribex.AI
{
    // 魅惑時的攻擊對象與被動群組 (setHitOverlapType)
    public enum HIT_TYPE
    {
        MONSTER_AI = StageObj.OVERLAP_BIT_PLAYER,   // 一般怪物: 打主角
        BREAK_CORE = StageObj.OVERLAP_BIT_NPC,      // 被魅惑者: 誰都不打它
        CHARM = StageObj.OVERLAP_BIT_MONSTER,       // 怪物群組: 主角與被魅惑者打它
    }
}
