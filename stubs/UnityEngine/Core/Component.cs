// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's GetComponentInParent, CompareTag and SendMessage.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool bAwoken;
        internal bool bStarted;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        internal override Object nameHolder()
        {
            return ReferenceEquals(go, null) ? this : go;
        }

        internal virtual bool isEnabled()
        {
            return true;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

    }

    public class Behaviour : Component
    {
        bool bEnabled = true;

        public bool enabled
        {
            get { return bEnabled; }
            set
            {
                if (bEnabled == value)
                {
                    return;
                }
                bEnabled = value;
                // Sends OnEnable or OnDisable only on a change, and only while active in the
                // hierarchy and awoken.
                if (!ReferenceEquals(go, null) && go.activeInHierarchy && bAwoken)
                {
                    UnityLoop.send(this, value ? UnityLoop.MSG_ON_ENABLE : UnityLoop.MSG_ON_DISABLE);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return bEnabled && !ReferenceEquals(go, null) && go.activeInHierarchy; }
        }

        internal override bool isEnabled()
        {
            return bEnabled;
        }
    }

    /// <summary>
    /// Only StartCoroutine(IEnumerator); Unity's StopCoroutine, Invoke and string overloads are
    /// absent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return UnityLoop.startCoroutine(this, routine);
        }
    }
}
