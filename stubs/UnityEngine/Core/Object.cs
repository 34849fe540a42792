// Stand-in for UnityEngine.Object: the base of every object the engine owns, null when destroyed
using System;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's GetInstanceID, DestroyImmediate, DontDestroyOnLoad and FindObjectOfType.
    /// </summary>
    public class Object
    {
        static int nextId = 1;
        int instanceId = nextId++;
        internal bool bDestroyed;
        internal bool bDestroyPending;

        internal string objName = "";

        public string name
        {
            get { return nameHolder().objName; }
            set { nameHolder().objName = value; }
        }
        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !alive(this);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        static bool alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.bDestroyed;
        }

        public static implicit operator bool(Object o)
        {
            return alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(b, null))
            {
                return !alive(a);
            }
            if (ReferenceEquals(a, null))
            {
                return !alive(b);
            }
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        internal virtual Object nameHolder()
        {
            return this;
        }

        // a copy of a non-GameObject asset; components and GameObjects are copied by UnityLoop.cloneTree
        internal virtual Object cloneSelf()
        {
            // A shallow copy, so reference-type fields such as lists stay shared with the
            // original, whereas Unity's Instantiate copies an asset's serialized data into new
            // objects.
            Object o = (Object)MemberwiseClone();
            o.instanceId = nextId++;
            o.bDestroyPending = false;
            return o;
        }

        public static Object Instantiate(Object original)
        {
            return cloneOf(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return cloneOf(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return cloneOf(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return cloneOf(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return cloneOf(original, parent, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)cloneOf(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)cloneOf(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)cloneOf(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)cloneOf(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)cloneOf(original, parent, false, position, rotation);
        }

        static Object cloneOf(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.cloneSelf();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = go != null ? go : comp.gameObject;
            GameObject dst = UnityLoop.cloneTree(src, parent, worldStays, position, rotation);
            if (go != null)
            {
                return dst;
            }
            return dst.componentAt(src.indexOfComponent(comp));
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!alive(obj))
            {
                return;
            }
            UnityLoop.destroyLater(obj, t);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

    }
}
