// Stand-in for UnityEngine.GameObject: a named, taggable, activatable holder of components
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> vComponents = new List<Component>();
        // a blank stand-in for an asset Resources could not find: Find and GetComponent make what is asked
        internal bool bPlaceholder;
        // an asset (a loaded prefab): never in the scene, never active
        internal bool bAsset;
        bool bActiveSelf = true;
        Transform curTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            curTransform = new Transform();
            curTransform.go = this;
            vComponents.Add(curTransform);
            UnityLoop.register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return curTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return bActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!bActiveSelf || bDestroyed || bAsset)
                {
                    return false;
                }
                Transform p = curTransform.parent;
                return ReferenceEquals(p, null) || p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (bActiveSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            bActiveSelf = value;
            if (before != activeInHierarchy)
            {
                UnityLoop.activationChanged(this, !before);
            }
        }

        // a Transform subclass (RectTransform) takes the place of the plain Transform
        internal void replaceTransform(Transform t)
        {
            Transform old = curTransform;
            t.go = this;
            t.copyPlace(old);
            vComponents[vComponents.IndexOf(old)] = t;
            curTransform = t;
            old.bDestroyed = true;
        }

        internal int indexOfComponent(Component c)
        {
            return vComponents.IndexOf(c);
        }

        internal Component componentAt(int i)
        {
            return vComponents[i];
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return UnityLoop.addComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in vComponents)
            {
                if (!c.bDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // Unity's GetComponent gives null when nothing matches; only on a blank placeholder
            // does this stub add any concrete Component type asked for, game scripts included.
            if (bPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return AddComponent(type);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            collect(found, true, true);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length == 0 && bPlaceholder)
            {
                // This fallback makes any type on a blank prefab, game scripts included, where
                // GetComponentsInChildren adds only the engine's own types.
                return GetComponent<T>();
            }
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            collect(found, includeInactive, false);
            // a blank prefab has the engine's component asked for (its colliders...), as in GetComponentInChildren
            if (found.Count == 0 && bPlaceholder && typeof(T).Assembly == typeof(GameObject).Assembly && GetComponent(typeof(T)) is T t)
            {
                found.Add(t);
            }
            return found.ToArray();
        }

        void collect<T>(List<T> found, bool includeInactive, bool selfOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in vComponents)
            {
                if (!c.bDestroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in curTransform.vChildren)
            {
                child.go.collect(found, includeInactive, false);
            }
        }

        public static GameObject Find(string name)
        {
            return UnityLoop.findGameObject(name);
        }

    }
}
