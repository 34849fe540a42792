/// <summary>
/// Plain holder that pairs an integer level with a float value.
/// </summary>
public class PointValuePair {
	public int level;
	public float value;
	public PointValuePair (int _level,float _value) {
		this.level = _level;
		this.value = _value;
	}
}
