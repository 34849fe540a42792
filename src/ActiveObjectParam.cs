// 活動物件的參數表: SID 資訊的參數種類
public class ActiveObjectParam
{
	public enum SID_INFO_PARAM_ENUM
	{
	}
}
