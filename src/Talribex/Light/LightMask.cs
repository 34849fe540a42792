/*
 * Wraps one light prefab instantiated from Resources, parented under a shared "LightMask"
 * GameObject and placed on the LightMask layer. work counts lifeTime down and sets bEnd when it
 * runs out, but does not destroy the object. release destroys it, and load calls release first so
 * that loading again replaces the previous instance.
 */
using UnityEngine;
using Talribex.Geometry;

namespace Talribex.Light
{
    // 光照遮罩: 一個光的 prefab, 放在光照層; 有壽命的時間到就結束
    public class LightMask
    {
        static GameObject _goGroup;
        public static GameObject goGroup
        {
            get
            {
                // The group is created again after it has been destroyed, because Unity's null
                // check is true for destroyed objects.
                if (_goGroup == null)
                {
                    _goGroup = new GameObject("LightMask");
                }
                return _goGroup;
            }
        }

        GameObject go;
        public float lifeTime;      // 0: 一直存在
        public bool bEnd;

        public LightMask(string prefabName)
        {
            load(prefabName);
        }

        public void load(string prefabName)
        {
            release();
            bEnd = false;
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            // An unknown prefab name leaves go null; setPos and release then do nothing.
            if (prefab != null)
            {
                go = Object.Instantiate(prefab);
                go.transform.parent = goGroup.transform;
                go.layer = LayerMask.NameToLayer("LightMask");
            }
        }

        public void setPos(Point pos)
        {
            if (go != null)
            {
                go.transform.position = new Vector3(pos.x, pos.y, go.transform.position.z);
            }
        }

        public void work(float timePass)
        {
            if (lifeTime > 0)
            {
                lifeTime -= timePass;
                if (lifeTime <= 0)
                {
                    bEnd = true;
                }
            }
        }

        public void release()
        {
            if (go != null)
            {
                Object.Destroy(go);
                go = null;
            }
        }
    }
}
