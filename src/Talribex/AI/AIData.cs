namespace Talribex.AI
{
	public partial class AIData
	{
		// setTargetInfo 的距離: 不用固定距離, 橫向依路徑追
		public const float AUTO_PATH_X = -1.0f;
	}
}
