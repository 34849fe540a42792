/// <summary>
/// Adds rate times elapsed time to a fractional carry and raises curValue by its whole part, capped
/// at maxValue. For example, 0.4 per second over one second gains 1 on the third call.
/// </summary>
public class Regen 
{
	float remainRegen;
	public int work(int curValue, int maxValue, float regenPerSecond, float timePass)
	{
		remainRegen += regenPerSecond * timePass;
		int delta = (int)remainRegen;
		if (delta > 0) 
		{
			curValue += delta;		
			if (curValue > maxValue) curValue = maxValue;
			remainRegen -= delta;
		}
		return curValue;
	}
}
