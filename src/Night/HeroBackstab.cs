namespace Night
{
    public partial class Hero
    {
        // 從背後攻擊的額外傷害倍率
        public const float HURT_BACK_EXT_DAMAGE_RATE = 0.25f;
    }
}
