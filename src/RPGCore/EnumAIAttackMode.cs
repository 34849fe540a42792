namespace RPGCore
{
	// AI 追擊的階段, 與 Talribex.AI.AIAirChase.MODE 一一對應
	public enum EnumAIAttackMode
	{
		chase,
		waitAttack,
		waitPreTreat,
	}
}
