using Talribex.Geometry;
using UnityEngine;

namespace Night
{
	// 魔法連線 (預製物上的元件): 線長 1, 沿 x 軸; 拉成 from 到 to 的一條線
	public class MagicLineCom : MonoBehaviour
	{
		public void setLine(Point from, Point to)
		{
			Point d = new Point(from, to);
			float z = transform.position.z;
			transform.position = new Vector3((from.x + to.x) / 2, (from.y + to.y) / 2, z);
			transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
			Vector3 scale = transform.localScale;
			scale.x = from.getDistance(to);
			transform.localScale = scale;
		}
	}
}
