// Stand-in for the Unity engine (a host program, not rebuilt here): the engine's inner workings that the
// other files share: the objects of the world, messages by reflection, coroutines, invokes, destroying,
// instantiating, the frame and scene loading. Nothing here is public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal class SceneEntry
    {
        public string name;
        public Action build;
    }

    internal class InvokeEntry
    {
        public MonoBehaviour owner;
        public string methodName;
        public MethodInfo method;
        public double due;
        public float rate;
        public bool repeating;
        public bool cancelled;
    }

    internal class InputFrame
    {
        public bool mouseSet;
        public Vector3 mousePosition;
        public bool mouseDown;
        public bool mouseUp;
        public Touch[] touches = new Touch[0];
        public List<KeyCode> keys = new List<KeyCode>();
    }

    internal static class World
    {
        public const float deltaTime = 1f / 60f;
        public const int randomSeed = 12345;

        public static int frame;
        public static double time;
        public static bool building;

        public static List<GameObject> objects = new List<GameObject>();
        public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public static List<Coroutine> coroutines = new List<Coroutine>();
        public static List<InvokeEntry> invokes = new List<InvokeEntry>();
        public static List<Object> pendingDestroy = new List<Object>();
        public static List<SceneEntry> scenes = new List<SceneEntry>();
        public static string pendingLoad;
        public static int loadedLevel;
        /// <summary>
        /// Seeded with the same fixed value at start and at every Reset, so each run draws the same
        /// numbers; Unity seeds its generator differently on each launch.
        /// </summary>
        public static System.Random random = new System.Random(randomSeed);

        public static List<InputFrame> inputFrames = new List<InputFrame>();
        public static InputFrame input = new InputFrame();
        public static Vector3 mousePosition;

        static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // Removes that very item (List.Remove would use Object.Equals, under which destroyed objects are all null).
        public static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        // ---- state of objects ----

        public static bool InScene(GameObject go)
        {
            Transform t = go.transformField;
            while (t.parentField != null)
            {
                t = t.parentField;
            }
            return !t.ownerObject.isPrefab;
        }

        public static bool IsLive(GameObject go)
        {
            return go != null && !go.destroyed && go.ActiveInHierarchy() && InScene(go);
        }

        public static List<GameObject> SceneRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject g in objects)
            {
                if (!g.destroyed && g.transformField.parentField == null && !g.isPrefab)
                {
                    roots.Add(g);
                }
            }
            return roots;
        }

        public static void Attach(GameObject go, Component c)
        {
            c.ownerObject = go;
            go.components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                behaviours.Add(b);
            }
        }

        public static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transformField;
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.requiredType != null && go.GetComponentInternal(required.requiredType) == null)
                {
                    AddComponent(go, required.requiredType);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !building && IsLive(go))
            {
                Wake(b);
            }
            return c;
        }

        // ---- messages ----

        public static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        // Calls a script's method; an exception is reported (as the engine logs it) and the frame goes on.
        public static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                ReportException(e);
                return null;
            }
        }

        public static void ReportException(Exception e)
        {
            string where = "";
            if (e.StackTrace != null)
            {
                string[] lines = e.StackTrace.Split('\n');
                if (lines.Length > 0)
                {
                    where = " (" + lines[0].Trim() + ")";
                }
            }
            // Only the first line of the stack trace is kept; Unity's console shows the whole
            // trace.
            EngineHost.Emit("exception: " + e.GetType().Name + ": " + e.Message + where);
        }

        public static void CallMessage(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null)
            {
                return;
            }
            object result = Call(b, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && name == "Start")
            {
                StartCoroutine(b, routine, null);
            }
        }

        public static void SendMessage(GameObject go, string methodName, object value)
        {
            bool received = false;
            if (IsLive(go))
            {
                foreach (Component c in new List<Component>(go.components))
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b.destroyed)
                    {
                        continue;
                    }
                    MethodInfo m = FindMethod(b.GetType(), methodName, 1);
                    if (m != null)
                    {
                        Type parameterType = m.GetParameters()[0].ParameterType;
                        if ((value == null && !parameterType.IsValueType) || (value != null && parameterType.IsInstanceOfType(value)))
                        {
                            received = true;
                            Call(b, m, new object[] { value });
                            continue;
                        }
                    }
                    m = FindMethod(b.GetType(), methodName, 0);
                    if (m != null)
                    {
                        received = true;
                        Call(b, m, null);
                    }
                }
            }
            if (!received)
            {
                EngineHost.Emit("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- waking, activation, enabling ----

        public static void Wake(MonoBehaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
            }
            if (b.destroyed || !IsLive(b.ownerObject))
            {
                return;
            }
            if (b.enabledField && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                CallMessage(b, "OnEnable");
            }
        }

        // The object has just become live (active in the scene): its scripts and its active children's wake.
        public static void Activate(GameObject go)
        {
            if (building || !IsLive(go))
            {
                return;
            }
            foreach (Component c in new List<Component>(go.components))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.destroyed && IsLive(go))
                {
                    Wake(b);
                }
            }
            foreach (Transform child in new List<Transform>(go.transformField.children))
            {
                if (!child.ownerObject.destroyed && child.ownerObject.activeSelfField)
                {
                    Activate(child.ownerObject);
                }
            }
        }

        // The object has just stopped being live: OnDisable for its enabled scripts, their coroutines stop.
        public static void Deactivate(GameObject go)
        {
            foreach (Component c in new List<Component>(go.components))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    CallMessage(b, "OnDisable");
                }
                StopCoroutines(b);
            }
            foreach (Transform child in new List<Transform>(go.transformField.children))
            {
                if (!child.ownerObject.destroyed)
                {
                    Deactivate(child.ownerObject);
                }
            }
        }

        public static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value)
            {
                return;
            }
            bool wasLive = IsLive(go);
            go.activeSelfField = value;
            bool nowLive = IsLive(go);
            if (wasLive && !nowLive)
            {
                Deactivate(go);
            }
            else if (!wasLive && nowLive)
            {
                Activate(go);
            }
        }

        public static void SetEnabled(Behaviour behaviour, bool value)
        {
            if (behaviour.enabledField == value)
            {
                return;
            }
            behaviour.enabledField = value;
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.destroyed || building)
            {
                return;
            }
            if (value)
            {
                if (b.awoken && !b.onEnableCalled && IsLive(b.ownerObject))
                {
                    b.onEnableCalled = true;
                    CallMessage(b, "OnEnable");
                }
            }
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                CallMessage(b, "OnDisable");
            }
        }

        // ---- coroutines and invokes ----

        public static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                EngineHost.Emit("Coroutine couldn't be started: the routine is null");
                return null;
            }
            if (b.destroyed || !IsLive(b.ownerObject))
            {
                EngineHost.Emit("Coroutine couldn't be started because the the game object '" + b.ownerObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.behaviour = b;
            c.routine = routine;
            c.methodName = methodName;
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        public static Coroutine StartCoroutineByName(MonoBehaviour b, string methodName)
        {
            MethodInfo m = FindMethod(b.GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                EngineHost.Emit("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (b.destroyed || !IsLive(b.ownerObject))
            {
                EngineHost.Emit("Coroutine couldn't be started because the the game object '" + b.ownerObject.name + "' is inactive!");
                return null;
            }
            IEnumerator routine = (IEnumerator)Call(b, m, null);
            return StartCoroutine(b, routine, methodName);
        }

        static void Advance(Coroutine c)
        {
            object current;
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                current = c.routine.Current;
            }
            catch (Exception e)
            {
                ReportException(e);
                Finish(c);
                return;
            }
            if (c.finished)
            {
                return;
            }
            c.yieldFrame = frame;
            c.waitUntil = 0;
            c.waitFor = null;
            // Any other yielded value, null included, resumes the coroutine in the next frame;
            // Unity gives yield instructions such as WaitForEndOfFrame or WaitForFixedUpdate their
            // own timing.
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null)
            {
                c.waitUntil = time + wait.seconds;
            }
            else if (current is Coroutine)
            {
                c.waitFor = (Coroutine)current;
            }
            else if (current is IEnumerator)
            {
                c.waitFor = StartCoroutine(c.behaviour, (IEnumerator)current, null);
            }
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
        }

        public static void StopCoroutine(MonoBehaviour b, string methodName)
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (ReferenceEquals(c.behaviour, b) && c.methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        public static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (ReferenceEquals(c.behaviour, b))
                {
                    Finish(c);
                }
            }
        }

        public static void Invoke(MonoBehaviour b, string methodName, float delay, float rate, bool repeating)
        {
            if (repeating && rate <= 0.00001f)
            {
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            }
            MethodInfo m = FindMethod(b.GetType(), methodName, 0);
            if (m == null)
            {
                EngineHost.Emit("Trying to Invoke method: " + b.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.owner = b;
            e.methodName = methodName;
            e.method = m;
            e.due = time + delay;
            e.rate = rate;
            e.repeating = repeating;
            invokes.Add(e);
        }

        public static void CancelInvoke(MonoBehaviour b, string methodName)
        {
            foreach (InvokeEntry e in new List<InvokeEntry>(invokes))
            {
                if (ReferenceEquals(e.owner, b) && (methodName == null || e.methodName == methodName))
                {
                    e.cancelled = true;
                    invokes.Remove(e);
                }
            }
        }

        // ---- destroying ----

        public static void Destroy(Object o)
        {
            if (!Object.IsAlive(o))
            {
                return;
            }
            foreach (Object p in pendingDestroy)
            {
                if (ReferenceEquals(p, o))
                {
                    return;
                }
            }
            pendingDestroy.Add(o);
        }

        public static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        public static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o))
            {
                return;
            }
            GameObject go = o as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = o as Component;
            if (c is Transform)
            {
                EngineHost.Emit("Destroying the transform component of GameObject is not permitted. Instead, Destroy the GameObject.");
                return;
            }
            if (c != null)
            {
                DestroyComponent(c);
                return;
            }
            o.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transformField.children)
            {
                CollectTree(child.ownerObject, tree);
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.dying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.dying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in new List<Component>(g.components))
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        CallMessage(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in new List<Component>(g.components))
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.awoken)
                    {
                        CallMessage(b, "OnDestroy");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                MarkDestroyed(g);
            }
            Transform parent = go.transformField.parentField;
            if (parent != null)
            {
                RemoveRef(parent.children, go.transformField);
                go.transformField.parentField = null;
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Forget(b);
                }
            }
            RemoveRef(objects, g);
        }

        static void Forget(MonoBehaviour b)
        {
            RemoveRef(behaviours, b);
            StopCoroutines(b);
            CancelInvoke(b, null);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    CallMessage(b, "OnDisable");
                }
                if (b.awoken && !b.destroyed)
                {
                    CallMessage(b, "OnDestroy");
                }
            }
            if (c.destroyed)
            {
                return;
            }
            c.destroyed = true;
            RemoveRef(c.ownerObject.components, c);
            if (b != null)
            {
                Forget(b);
            }
        }

        // ---- instantiating ----

        public static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).ownerObject;
            }
            if (source == null)
            {
                throw new ArgumentException("Instantiate: only a GameObject or a Component can be copied here.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = CloneTree(source, null, map, pairs);
            foreach (Component[] pair in pairs)
            {
                CopyFields(pair[0], pair[1], map);
            }
            copy.name = source.name + "(Clone)";
            copy.transformField.localPositionField = place ? position : source.transformField.position;
            copy.transformField.rotationField = place ? rotation : source.transformField.rotationField;
            Activate(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfField = source.activeSelfField;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            RectTransform from = source.transformField;
            RectTransform to = copy.transformField;
            map[from] = to;
            to.localPositionField = from.localPositionField;
            to.localScaleField = from.localScaleField;
            to.rotationField = from.rotationField;
            to.sizeDelta = from.sizeDelta;
            to.offsetMin = from.offsetMin;
            to.offsetMax = from.offsetMax;
            if (parent != null)
            {
                to.parentField = parent;
                parent.children.Add(to);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, clone);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)clone).enabledField = b.enabledField;
                }
                map[c] = clone;
                pairs.Add(new Component[] { c, clone });
            }
            foreach (Transform child in from.children)
            {
                CloneTree(child.ownerObject, to, map, pairs);
            }
            return copy;
        }

        // The engine copies what it serializes: a script's public fields, and an engine component's state.
        // References into the copied tree are re-pointed at the copies.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    // A script's private fields are never copied, even ones Unity would serialize
                    // through SerializeField, so the clone keeps the values its constructor and
                    // field initializers gave it.
                    if (!engineType && !f.IsPublic)
                    {
                        continue;
                    }
                    object value;
                    if (CopyValue(f.GetValue(from), map, engineType, out value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        static bool CopyValue(object value, Dictionary<object, object> map, bool engineType, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    CopyValue(array.GetValue(i), map, engineType, out element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element;
                    CopyValue(item, map, engineType, out element);
                    list.Add(element);
                }
                result = list;
                return true;
            }
            if (engineType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                // An instance of a [Serializable] class is not copied: the clone's field points at
                // the same object as the original's, where Unity gives the clone its own copy.
                return true;
            }
            return false;
        }

        // ---- finding ----

        public static GameObject Find(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("name");
            }
            bool rooted = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject root in SceneRoots())
            {
                GameObject found = FindIn(root, parts, rooted);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool rooted)
        {
            if (!go.activeSelfField)
            {
                return null;
            }
            if (go.name == parts[parts.Length - 1] && MatchesPath(go, parts, rooted))
            {
                return go;
            }
            foreach (Transform child in go.transformField.children)
            {
                GameObject found = FindIn(child.ownerObject, parts, rooted);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static bool MatchesPath(GameObject go, string[] parts, bool rooted)
        {
            Transform t = go.transformField;
            for (int i = parts.Length - 2; i >= 0; i--)
            {
                t = t.parentField;
                if (t == null || t.ownerObject.name != parts[i])
                {
                    return false;
                }
            }
            return !rooted || t.parentField == null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in objects)
            {
                if (!IsLive(g))
                {
                    continue;
                }
                foreach (Component c in g.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // ---- scenes and frames ----

        public static void LoadSceneNow(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                EngineHost.Emit("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in new List<GameObject>(objects))
            {
                if (!g.destroyed && g.transformField.parentField == null && !g.dontDestroyOnLoad)
                {
                    DestroyNow(g);
                }
            }
            loadedLevel = index;
            EngineHost.Emit("scene: " + name);
            building = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building = false;
            }
            // No OnLevelWasLoaded message is sent after the load, unlike Unity.
            foreach (MonoBehaviour b in new List<MonoBehaviour>(behaviours))
            {
                if (!b.destroyed && IsLive(b.ownerObject))
                {
                    Wake(b);
                }
            }
        }

        public static InputFrame FutureFrame(int index)
        {
            while (inputFrames.Count <= index)
            {
                inputFrames.Add(new InputFrame());
            }
            return inputFrames[index];
        }

        static void ApplyInput()
        {
            InputFrame f = new InputFrame();
            if (inputFrames.Count > 0)
            {
                f = inputFrames[0];
                inputFrames.RemoveAt(0);
            }
            if (!f.mouseSet && f.touches.Length > 0)
            {
                // As on a phone, the first finger also drives the mouse.
                f.mouseSet = true;
                f.mousePosition = f.touches[0].position;
                f.mouseDown = f.touches[0].phase == TouchPhase.Began;
                f.mouseUp = f.touches[0].phase == TouchPhase.Ended;
            }
            if (f.mouseSet)
            {
                mousePosition = f.mousePosition;
            }
            input = f;
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.started && b.enabledField && IsLive(b.ownerObject);
        }

        public static void Step()
        {
            frame++;
            // The clock moves exactly 1/60 s per frame whatever real time passes (frame 90 gives
            // time 1.5), where Unity's frame time follows the real frame rate.
            time = frame / 60.0;
            ApplyInput();

            bool anyStarted = true;
            while (anyStarted)
            {
                anyStarted = false;
                foreach (MonoBehaviour b in new List<MonoBehaviour>(behaviours))
                {
                    if (!b.destroyed && b.awoken && !b.started && b.enabledField && IsLive(b.ownerObject))
                    {
                        b.started = true;
                        anyStarted = true;
                        CallMessage(b, "Start");
                    }
                }
            }

            // Only Start, Update and OnGUI are sent each frame here; LateUpdate and FixedUpdate,
            // which Unity also calls, never run.
            foreach (MonoBehaviour b in new List<MonoBehaviour>(behaviours))
            {
                if (Runs(b))
                {
                    CallMessage(b, "Update");
                }
            }

            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (c.finished)
                {
                    continue;
                }
                if (c.behaviour.destroyed || !IsLive(c.behaviour.ownerObject))
                {
                    Finish(c);
                    continue;
                }
                if (c.yieldFrame >= frame || (c.waitFor != null && !c.waitFor.finished) || time + 1e-6 < c.waitUntil)
                {
                    continue;
                }
                Advance(c);
            }

            foreach (InvokeEntry e in new List<InvokeEntry>(invokes))
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    invokes.Remove(e);
                    continue;
                }
                if (time + 1e-6 < e.due)
                {
                    continue;
                }
                if (e.repeating)
                {
                    e.due += e.rate;
                }
                else
                {
                    e.cancelled = true;
                    invokes.Remove(e);
                }
                Call(e.owner, e.method, null);
            }

            foreach (MonoBehaviour b in new List<MonoBehaviour>(behaviours))
            {
                if (Runs(b))
                {
                    // OnGUI runs once per frame here; Unity calls it once per GUI event, at least
                    // for layout and repaint in each frame.
                    CallMessage(b, "OnGUI");
                }
            }

            ProcessDestroys();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadSceneNow(name);
            }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            foreach (Coroutine c in coroutines)
            {
                c.finished = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            pendingLoad = null;
            loadedLevel = 0;
            frame = 0;
            time = 0;
            building = false;
            random = new System.Random(randomSeed);
            inputFrames.Clear();
            input = new InputFrame();
            mousePosition = Vector3.zero;
            Input.multiTouchEnabled = true;
            Screen.SetDefaults();
        }
    }
}
