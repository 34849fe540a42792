namespace Night
{
	public partial class AIAirChase
	{
		// 追擊的階段, 以 RPGCore 的名字看
		new protected RPGCore.EnumAIAttackMode mode
		{
			// Casts the base mode to the RPGCore enum, so both enums' numeric values must line up.
			get { return (RPGCore.EnumAIAttackMode)base.mode; }
		}
	}
}
