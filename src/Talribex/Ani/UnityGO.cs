/*
 * Wraps an optional Unity GameObject so animation code can toggle it and rotate it about the Z
 * axis. Each method first checks the object against null, so a default value or an unresolved
 * handle is silently ignored.
 */
using Talribex.Geometry;
using UnityEngine;

namespace Talribex.Ani
{
    // 動畫裡的一個子 GameObject; 沒找到 (或陣列的預設值) 時什麼都不做
    public struct UnityGO
    {
        private GameObject go;

        public UnityGO(GameObject _go)
        {
            go = _go;
        }

        public void show(bool bShow)
        {
            if (go != null)
            {
                go.SetActive(bShow);
            }
        }

        public void addRotateZ(float degree)
        {
            if (go != null)
            {
                // localEulerAngles is returned as a value, so it is read, changed and assigned
                // back; only z changes, and x and y are kept.
                Vector3 angles = go.transform.localEulerAngles;
                angles.z += degree;
                go.transform.localEulerAngles = angles;
            }
        }

        // 轉向 from 指向 to 的方向, 再加 offsetDegree
        public void setRotateZ(Point from, Point to, float offsetDegree)
        {
            if (go != null)
            {
                // Atan2 gives the angle of the from→to vector in radians. For example, from (0,0)
                // to (0,1) gives 90 degrees before the offset is added.
                float degree = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg + offsetDegree;
                Vector3 angles = go.transform.localEulerAngles;
                angles.z = degree;
                go.transform.localEulerAngles = angles;
            }
        }
    }
}
