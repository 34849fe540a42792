// Stand-in for Unity's player loop: the objects of the scene, their messages, coroutines and frames
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityLoop
    {
        internal const int MSG_AWAKE = 0;
        internal const int MSG_START = 1;
        internal const int MSG_UPDATE = 2;
        internal const int MSG_LATE_UPDATE = 3;
        internal const int MSG_ON_ENABLE = 4;
        internal const int MSG_ON_DISABLE = 5;
        internal const int MSG_ON_DESTROY = 6;
        internal const int MSG_ON_APPLICATION_QUIT = 7;
        internal const int MSG_ON_GUI = 8;
        /// <summary>
        /// Only these nine messages are ever sent. Unity also calls FixedUpdate on its fixed
        /// timestep, along with physics and rendering callbacks, and none of those is called here.
        /// </summary>
        static readonly string[] MSG_NAMES = { "Awake", "Start", "Update", "LateUpdate", "OnEnable", "OnDisable", "OnDestroy", "OnApplicationQuit", "OnGUI" };

        static readonly Dictionary<Type, Func<Component, object>[]> vMessages = new Dictionary<Type, Func<Component, object>[]>();
        static readonly List<GameObject> vObjects = new List<GameObject>();
        static readonly List<Coroutine> vCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> vDestroys = new List<KeyValuePair<Object, float>>();
        static int suspendWake;

        // what the scripts threw during messages and coroutines (Unity logs them and goes on)
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (GameObject go in vObjects.ToArray())
            {
                if (!go.bDestroyed && go.transform.parent == null)
                {
                    destroyNow(go);
                }
            }
            vObjects.Clear();
            vCoroutines.Clear();
            vDestroys.Clear();
            Errors.Clear();
            QuitRequested = false;
            Input.reset();
            Time.reset();
            Random.InitState(0);
            Resources.UnloadUnusedAssets();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            Input.beginFrame();
            startAll();
            foreach (Component c in running())
            {
                if (live(c) && c.bStarted)
                {
                    send(c, MSG_UPDATE);
                }
            }
            stepCoroutines();
            foreach (Component c in running())
            {
                if (live(c) && c.bStarted)
                {
                    send(c, MSG_LATE_UPDATE);
                }
            }
            // the GUI pass after the frame's updates: one a frame, in which the frame's typed keys reach a focused field
            foreach (Component c in running())
            {
                if (live(c) && c.bStarted)
                {
                    // OnGUI runs once a frame here. Unity calls it once for each GUI event, so it
                    // runs several times a frame, with layout and repaint as separate passes.
                    send(c, MSG_ON_GUI);
                }
            }
            runDestroys();
            Time.advance();
            Input.endFrame();
        }

        public static void KeyDown(KeyCode key)
        {
            Input.press(key);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.release(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.setAxis(axisName, value);
        }

        public static void SetMousePosition(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        // ---- objects

        internal static void register(GameObject go)
        {
            vObjects.Add(go);
        }

        internal static void makeAsset(GameObject go)
        {
            vObjects.Remove(go);
            go.bAsset = true;
        }

        static bool live(Component c)
        {
            return !c.bDestroyed && c.bAwoken && c.isEnabled() && c.go.activeInHierarchy;
        }

        static List<Component> running()
        {
            List<Component> v = new List<Component>();
            foreach (GameObject go in vObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.vComponents)
                {
                    if (live(c) && messagesOf(c.GetType()) != null)
                    {
                        v.Add(c);
                    }
                }
            }
            return v;
        }

        static void startAll()
        {
            while (true)
            {
                List<Component> v = running().FindAll(c => !c.bStarted);
                if (v.Count == 0)
                {
                    return;
                }
                foreach (Component c in v)
                {
                    if (live(c) && !c.bStarted)
                    {
                        c.bStarted = true;
                        send(c, MSG_START);
                    }
                }
            }
        }

        static Func<Component, object>[] messagesOf(Type t)
        {
            if (vMessages.TryGetValue(t, out Func<Component, object>[] found))
            {
                return found;
            }
            Func<Component, object>[] v = new Func<Component, object>[MSG_NAMES.Length];
            bool any = false;
            for (int i = 0; i < MSG_NAMES.Length; i++)
            {
                for (Type cur = t; cur != null && cur != typeof(Component); cur = cur.BaseType)
                {
                    MethodInfo m = cur.GetMethod(MSG_NAMES[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m == null)
                    {
                        continue;
                    }
                    ParameterExpression p = Expression.Parameter(typeof(Component), "c");
                    Expression call = Expression.Call(Expression.Convert(p, cur), m);
                    Expression body = m.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
                    v[i] = Expression.Lambda<Func<Component, object>>(body, p).Compile();
                    any = true;
                    break;
                }
            }
            vMessages[t] = any ? v : null;
            return vMessages[t];
        }

        internal static void send(Component c, int msg)
        {
            Func<Component, object>[] v = messagesOf(c.GetType());
            if (v == null || v[msg] == null)
            {
                return;
            }
            try
            {
                object result = v[msg](c);
                // Any message here that returns an IEnumerator is run as a coroutine. Unity does
                // this for Start, but not for Awake or Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    startCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                report(e);
            }
        }

        static void report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        static void awake(Component c)
        {
            if (c.bAwoken)
            {
                return;
            }
            c.bAwoken = true;
            send(c, MSG_AWAKE);
            if (!c.bDestroyed && c.isEnabled() && c.go.activeInHierarchy)
            {
                send(c, MSG_ON_ENABLE);
            }
        }

        internal static Component addComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (go.transform.GetType() != type)
                {
                    go.replaceTransform((Transform)Activator.CreateInstance(type, true));
                }
                return go.transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour)
            {
                initSerialized(c);
            }
            c.go = go;
            go.vComponents.Add(c);
            if (suspendWake == 0 && go.activeInHierarchy)
            {
                awake(c);
            }
            return c;
        }

        // as Unity's serializer leaves them: a script's serialized arrays, lists and strings are empty, never null
        static void initSerialized(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetValue(c) != null || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) || f.FieldType == typeof(string))
                    {
                        f.SetValue(c, f.FieldType == typeof(string) ? "" : Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        static void subtree(GameObject go, List<GameObject> v, bool activeOnly)
        {
            v.Add(go);
            foreach (Transform t in go.transform.vChildren.ToArray())
            {
                if (!activeOnly || t.go.activeSelf)
                {
                    subtree(t.go, v, activeOnly);
                }
            }
        }

        internal static void activationChanged(GameObject go, bool nowActive)
        {
            if (suspendWake > 0)
            {
                return;
            }
            List<GameObject> v = new List<GameObject>();
            subtree(go, v, true);
            foreach (GameObject g in v)
            {
                foreach (Component c in g.vComponents.ToArray())
                {
                    if (c.bDestroyed || g.activeInHierarchy != nowActive)
                    {
                        continue;
                    }
                    if (nowActive)
                    {
                        if (!c.bAwoken)
                        {
                            awake(c);
                        }
                        else if (c.isEnabled())
                        {
                            send(c, MSG_ON_ENABLE);
                        }
                    }
                    else
                    {
                        if (c.bAwoken && c.isEnabled())
                        {
                            send(c, MSG_ON_DISABLE);
                        }
                        stopCoroutines(c);
                    }
                }
            }
        }

        internal static void destroyLater(Object obj, float t)
        {
            if (t <= 0f)
            {
                if (obj.bDestroyPending)
                {
                    return;
                }
                obj.bDestroyPending = true;
            }
            vDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void runDestroys()
        {
            List<KeyValuePair<Object, float>> due = vDestroys.FindAll(d => d.Value <= Time.time + 1E-05f);
            vDestroys.RemoveAll(d => d.Value <= Time.time + 1E-05f);
            foreach (KeyValuePair<Object, float> d in due)
            {
                if (!d.Key.bDestroyed)
                {
                    destroyNow(d.Key);
                }
            }
        }

        internal static void destroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> v = new List<GameObject>();
                subtree(go, v, false);
                foreach (GameObject g in v)
                {
                    bool active = g.activeInHierarchy;
                    foreach (Component c in g.vComponents.ToArray())
                    {
                        farewell(c, active);
                    }
                }
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.vChildren.Remove(go.transform);
                }
                foreach (GameObject g in v)
                {
                    foreach (Component c in g.vComponents)
                    {
                        c.bDestroyed = true;
                    }
                    g.bDestroyed = true;
                    vObjects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                farewell(c, c.go.activeInHierarchy);
                c.go.vComponents.Remove(c);
                c.bDestroyed = true;
            }
            else
            {
                obj.bDestroyed = true;
            }
        }

        static void farewell(Component c, bool active)
        {
            if (c.bDestroyed || !c.bAwoken)
            {
                return;
            }
            if (active && c.isEnabled())
            {
                send(c, MSG_ON_DISABLE);
            }
            send(c, MSG_ON_DESTROY);
            stopCoroutines(c);
        }

        internal static GameObject findGameObject(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject go in vObjects)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1])
                {
                    t = t.parent;
                    i--;
                }
                if (i == 0 && (!path.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        internal static void quit()
        {
            foreach (Component c in running())
            {
                send(c, MSG_ON_APPLICATION_QUIT);
            }
            // Nothing stops after this, and Step still runs further frames. A Unity player quits
            // once OnApplicationQuit has been sent.
            QuitRequested = true;
        }

        // ---- Instantiate

        internal static GameObject cloneTree(GameObject src, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            GameObject dst;
            suspendWake++;
            try
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                List<Component> vSerialized = new List<Component>();
                dst = copyStructure(src, map, vSerialized);
                dst.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> kv in map)
                {
                    if (kv.Value is Component c)
                    {
                        if (vSerialized.Contains((Component)kv.Key))
                        {
                            copySerialized(kv.Key, c, typeof(MonoBehaviour), map, 0);
                        }
                        else if (!(kv.Key is GameObject))
                        {
                            remapAll(c, map);
                        }
                    }
                }
                Transform st = src.transform;
                Transform dt = dst.transform;
                if (position.HasValue)
                {
                    dt.SetParent(parent, false);
                    dt.position = position.Value;
                    dt.rotation = rotation.Value;
                }
                else if (parent == null || worldStays)
                {
                    dt.localPosition = st.position;
                    dt.localRotation = st.rotation;
                    dt.SetParent(parent, true);
                }
                else
                {
                    dt.SetParent(parent, false);
                }
            }
            finally
            {
                suspendWake--;
            }
            if (dst.activeInHierarchy)
            {
                List<GameObject> v = new List<GameObject>();
                subtree(dst, v, true);
                foreach (GameObject g in v)
                {
                    foreach (Component c in g.vComponents.ToArray())
                    {
                        if (!c.bDestroyed && g.activeInHierarchy)
                        {
                            awake(c);
                        }
                    }
                }
            }
            return dst;
        }

        static GameObject copyStructure(GameObject src, Dictionary<Object, Object> map, List<Component> vSerialized)
        {
            GameObject d = new GameObject(src.name);
            d.tag = src.tag;
            d.layer = src.layer;
            d.hideFlags = src.hideFlags;
            d.bPlaceholder = src.bPlaceholder;
            d.SetActive(src.activeSelf);
            map[src] = d;
            foreach (Component c in src.vComponents.ToArray())
            {
                if (c.bDestroyed)
                {
                    continue;
                }
                Component n;
                if (c is Transform t)
                {
                    if (t.GetType() != typeof(Transform))
                    {
                        Transform nt = (Transform)t.cloneSelf();
                        d.replaceTransform(nt);
                    }
                    n = d.transform;
                    d.transform.localPosition = t.localPosition;
                    d.transform.localRotation = t.localRotation;
                    d.transform.localScale = t.localScale;
                }
                else if (c is MonoBehaviour && c.GetType().Assembly != typeof(Component).Assembly)
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    vSerialized.Add(c);
                    d.vComponents.Add(n);
                    ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                }
                else
                {
                    n = (Component)c.cloneSelf();
                    d.vComponents.Add(n);
                }
                n.go = d;
                n.bAwoken = false;
                n.bStarted = false;
                n.bDestroyed = false;
                map[c] = n;
            }
            foreach (Transform child in src.transform.vChildren.ToArray())
            {
                GameObject cd = copyStructure(child.go, map, vSerialized);
                cd.transform.SetParent(d.transform, false);
            }
            return d;
        }

        static readonly object SKIP = new object();

        static void copySerialized(object src, object dst, Type stopAt, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object v = copyValue(f.GetValue(src), map, depth);
                    if (v != SKIP)
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        static object copyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            Type t = v.GetType();
            // Every value type is copied whole, including a custom struct that is not marked
            // Serializable. Unity does not serialize such a struct, so its clone keeps the field's
            // default instead.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType)
            {
                return v;
            }
            if (depth > 10)
            {
                return SKIP;
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = copyValue(a.GetValue(i), map, depth + 1);
                    n.SetValue(e == SKIP ? null : e, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // Nested containers such as a list of lists, or an array of arrays, are copied
                // element by element. Unity does not serialize those, so its clone leaves them as
                // the new instance's own initializers set them.
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object c = copyValue(e, map, depth + 1);
                    n.Add(c == SKIP ? null : c);
                }
                return n;
            }
            // The copy is made of the value's runtime type. Without SerializeReference, Unity
            // serializes a field by its declared type, so a subclass instance held in a base-typed
            // field comes back as the base type.
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object n = Activator.CreateInstance(t, true);
                copySerialized(v, n, typeof(object), map, depth + 1);
                return n;
            }
            return SKIP;
        }

        static void remapAll(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object m))
                    {
                        f.SetValue(c, m);
                    }
                }
            }
        }

        // ---- coroutines

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.vStack.Push(routine);
            co.lastStepFrame = Time.frameCount;
            vCoroutines.Add(co);
            advance(co);
            return co;
        }

        static void stopCoroutines(Component owner)
        {
            foreach (Coroutine co in vCoroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.bDone = true;
                }
            }
        }

        static void advance(Coroutine co)
        {
            while (!co.bDone)
            {
                if (co.vStack.Count == 0)
                {
                    co.bDone = true;
                    return;
                }
                IEnumerator top = co.vStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.bDone = true;
                    report(e);
                    return;
                }
                if (co.bDone)
                {
                    return;
                }
                if (!more)
                {
                    co.vStack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.vStack.Push(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (!other.bDone)
                    {
                        co.waitFor = other;
                        return;
                    }
                    continue;
                }
                // Any other yielded value resumes at the next frame's coroutine step. That covers
                // WaitForSeconds, WaitForEndOfFrame and an AsyncOperation. Unity waits out the
                // seconds, and resumes an end-of-frame wait within the same frame.
                return;
            }
        }

        static void stepCoroutines()
        {
            foreach (Coroutine co in vCoroutines.ToArray())
            {
                if (co.bDone)
                {
                    continue;
                }
                if (co.owner.bDestroyed || !co.owner.go.activeInHierarchy)
                {
                    co.bDone = true;
                    continue;
                }
                if (co.lastStepFrame == Time.frameCount)
                {
                    continue;
                }
                if (co.waitFor != null)
                {
                    if (!co.waitFor.bDone)
                    {
                        continue;
                    }
                    co.waitFor = null;
                }
                co.lastStepFrame = Time.frameCount;
                advance(co);
            }
            vCoroutines.RemoveAll(co => co.bDone);
        }
    }
}
