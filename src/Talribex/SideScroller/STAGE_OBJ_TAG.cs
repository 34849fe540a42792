namespace Talribex.SideScroller
{
    // 攻擊對象旗標 (attackTargetFlag)
    public class STAGE_OBJ_TAG
    {
        public const int MONSTER = StageObj.OVERLAP_BIT_PLAYER;  // 怪物的攻擊: 打主角
    }
}
