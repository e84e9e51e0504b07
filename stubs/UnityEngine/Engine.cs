// Stand-in only: the engine's object registry and frame loop, driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> fixedUpdaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static bool needsCompact;

        internal static int frame;
        internal static double time;
        internal static double fixedTime;
        internal static double realTime;
        internal static float deltaTime = 1f / 60f;
        internal static float unscaledDeltaTime = 1f / 60f;
        internal static bool inFixedStep;
        static double fixedAccumulator;

        const double Epsilon = 1e-6;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        struct PendingDestroy
        {
            public Object target;
            public double due;
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frame++;
            // Every frame advances unscaled time by exactly 1/60 s and scaled time by that times
            // timeScale, with no cap, whereas Unity measures the real time elapsed and limits
            // deltaTime to Time.maximumDeltaTime.
            unscaledDeltaTime = 1f / 60f;
            deltaTime = unscaledDeltaTime * Time.timeScale;
            realTime += 1.0 / 60.0;
            time += deltaTime;
            Input.BeginFrame();

            RunPendingStarts();
            fixedAccumulator += deltaTime;
            float step = Time.fixedDeltaTime;
            while (fixedAccumulator + Epsilon * step >= step)
            {
                fixedAccumulator -= step;
                fixedTime += step;
                FixedStep(step);
                RunPendingStarts();
                step = Time.fixedDeltaTime;
            }

            RunPendingStarts();
            int n = updaters.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = updaters[i];
                if (b.live && b.started) Guard(b.updateCall);
            }
            RunCoroutines();
            RunInvokes();
            n = lateUpdaters.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = lateUpdaters[i];
                if (b.live && b.started) Guard(b.lateUpdateCall);
            }
            RunDestroys();
        }

        static void FixedStep(float step)
        {
            inFixedStep = true;
            try
            {
                int n = fixedUpdaters.Count;
                for (int i = 0; i < n; i++)
                {
                    MonoBehaviour b = fixedUpdaters[i];
                    if (b.live && b.started) Guard(b.fixedUpdateCall);
                }
                Physics.Step(step);
                n = coroutines.Count;
                for (int i = 0; i < n; i++)
                {
                    Coroutine c = coroutines[i];
                    if (!c.done && c.wait == Coroutine.Wait.FixedUpdate) Step(c);
                }
            }
            finally
            {
                inFixedStep = false;
            }
        }

        static void RunPendingStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.startQueued = false;
                    if (!b.live || b.started) continue;
                    b.started = true;
                    Call(Info(b.GetType()).start, b);
                }
            }
        }

        internal static void Reset()
        {
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    b.live = false;
                    StopCoroutines(b);
                }
            }
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            components.Clear();
            byType.Clear();
            updaters.Clear();
            lateUpdaters.Clear();
            fixedUpdaters.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            needsCompact = false;
            frame = 0;
            time = fixedTime = realTime = fixedAccumulator = 0;
            deltaTime = unscaledDeltaTime = 1f / 60f;
            inFixedStep = false;
            Time.Reset();
        }

        // ---- components and lifecycle ----

        sealed class ScriptInfo
        {
            public MethodInfo awake, onEnable, start, update, lateUpdate, fixedUpdate, onDisable, onDestroy;
        }

        static readonly Dictionary<Type, ScriptInfo> scriptInfos = new Dictionary<Type, ScriptInfo>();

        static ScriptInfo Info(Type type)
        {
            if (scriptInfos.TryGetValue(type, out ScriptInfo info)) return info;
            info = new ScriptInfo
            {
                awake = Lifecycle(type, "Awake"),
                onEnable = Lifecycle(type, "OnEnable"),
                start = Lifecycle(type, "Start"),
                update = Lifecycle(type, "Update"),
                lateUpdate = Lifecycle(type, "LateUpdate"),
                fixedUpdate = Lifecycle(type, "FixedUpdate"),
                onDisable = Lifecycle(type, "OnDisable"),
                onDestroy = Lifecycle(type, "OnDestroy"),
            };
            scriptInfos[type] = info;
            return info;
        }

        static MethodInfo Lifecycle(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Members, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        static void Call(MethodInfo method, MonoBehaviour target)
        {
            if (method == null) return;
            object result = null;
            Guard(() => result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null));
            if (result is IEnumerator routine) target.StartCoroutine(routine);
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        static void Guard(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        static Action Bind(MethodInfo method, MonoBehaviour target)
        {
            if (method == null) return null;
            if (method.ReturnType == typeof(void)) return (Action)method.CreateDelegate(typeof(Action), target);
            // An Update, LateUpdate or FixedUpdate that returns IEnumerator starts a fresh
            // coroutine on every call here, whereas Unity logs an error that Update() can not be a
            // coroutine.
            return () => Call(method, target);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (c is Transform t) go.transformComponent = t;
            InitSerializedFields(c);
            Register(c);
            if (c is MonoBehaviour b && go.activeInHierarchyFlag) Refresh(b);
        }

        // The components of a type (base types and interfaces too), in creation order.
        internal static List<Component> OfType(Type type)
        {
            if (!byType.TryGetValue(type, out List<Component> list))
            {
                list = components.FindAll(type.IsInstanceOfType);
                byType[type] = list;
            }
            return list;
        }

        static void Register(Component c)
        {
            components.Add(c);
            foreach (var pair in byType)
            {
                if (pair.Key.IsInstanceOfType(c)) pair.Value.Add(c);
            }
            if (c is not MonoBehaviour b) return;
            ScriptInfo info = Info(b.GetType());
            b.updateCall = Bind(info.update, b);
            b.lateUpdateCall = Bind(info.lateUpdate, b);
            b.fixedUpdateCall = Bind(info.fixedUpdate, b);
            if (b.updateCall != null) updaters.Add(b);
            if (b.lateUpdateCall != null) lateUpdaters.Add(b);
            if (b.fixedUpdateCall != null) fixedUpdaters.Add(b);
        }

        // Brings a script's Awake / OnEnable / OnDisable calls in line with its object's state.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed) return;
            GameObject go = b.owner;
            ScriptInfo info = Info(b.GetType());
            if (go.activeInHierarchyFlag && !b.awoken)
            {
                b.awoken = true;
                Call(info.awake, b);
                if (b.destroyed) return;
            }
            bool want = go.activeInHierarchyFlag && b.enabled;
            if (want && !b.live)
            {
                b.live = true;
                if (!b.started && !b.startQueued)
                {
                    b.startQueued = true;
                    pendingStarts.Add(b);
                }
                Call(info.onEnable, b);
            }
            else if (!want && b.live)
            {
                b.live = false;
                Call(info.onDisable, b);
            }
            if (!go.activeInHierarchyFlag) StopCoroutines(b);
        }

        internal static void UpdateActivity(GameObject go)
        {
            Transform parent = go.transformComponent.parentTransform;
            bool now = go.activeSelfFlag && (parent == null || parent.owner.activeInHierarchyFlag);
            if (now == go.activeInHierarchyFlag) return;
            var changed = new List<MonoBehaviour>();
            SetActivity(go, now, changed);
            foreach (MonoBehaviour b in changed) Refresh(b);
        }

        static void SetActivity(GameObject go, bool value, List<MonoBehaviour> changed)
        {
            go.activeInHierarchyFlag = value;
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b) changed.Add(b);
            }
            foreach (Transform child in go.transformComponent.children)
            {
                bool v = value && child.owner.activeSelfFlag;
                if (v != child.owner.activeInHierarchyFlag) SetActivity(child.owner, v, changed);
            }
        }

        // ---- serialized fields ----

        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        // As Unity's serializer does: public and [SerializeField] arrays, lists and strings start empty.
        static void InitSerializedFields(Component c)
        {
            Type type = c.GetType();
            if (!serializedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Members))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                        Type ft = f.FieldType;
                        // Unity's serializer also fills null public and [SerializeField] fields of
                        // [Serializable] class types with new instances; here only strings, arrays
                        // and List<T> fields are given empty values.
                        if (ft == typeof(string) || ft.IsArray || IsList(ft)) list.Add(f);
                    }
                }
                fields = list.ToArray();
                serializedFields[type] = fields;
            }
            foreach (FieldInfo f in fields)
            {
                if (f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? ((Component)original).owner;
            var sources = new List<GameObject>();
            CollectTree(sourceRoot, sources);

            var map = new Dictionary<Object, Object>();
            foreach (GameObject source in sources) map[source] = new GameObject(source);
            var copies = new List<Component>();
            foreach (GameObject source in sources)
            {
                var copy = (GameObject)map[source];
                foreach (Component c in source.components)
                {
                    var cc = (Component)c.ShallowCopy();
                    cc.owner = copy;
                    copy.components.Add(cc);
                    map[c] = cc;
                    copies.Add(cc);
                    if (cc is Transform t)
                    {
                        copy.transformComponent = t;
                        t.parentTransform = null;
                        t.children = new List<Transform>();
                    }
                    else if (cc is MonoBehaviour b)
                    {
                        b.awoken = b.live = b.started = b.startQueued = false;
                        b.running = new List<Coroutine>();
                    }
                }
            }
            foreach (GameObject source in sources)
            {
                Transform copyTransform = ((GameObject)map[source]).transformComponent;
                foreach (Transform child in source.transformComponent.children)
                {
                    var childCopy = (Transform)map[child];
                    childCopy.parentTransform = copyTransform;
                    copyTransform.children.Add(childCopy);
                }
            }

            var root = (GameObject)map[sourceRoot];
            root.name = sourceRoot.name + "(Clone)";
            Transform rootTransform = root.transformComponent;
            if (setPose)
            {
                rootTransform.localPosition = position;
                rootTransform.localRotation = rotation;
            }
            if (parent != null)
            {
                rootTransform.parentTransform = parent;
                parent.children.Add(rootTransform);
            }

            foreach (Component cc in copies)
            {
                if (cc is not Transform) Remap(cc, map);
            }
            foreach (Component cc in copies) Register(cc);
            UpdateActivity(root);
            return map[original];
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transformComponent.children) CollectTree(child.owner, into);
        }

        static readonly Dictionary<Type, FieldInfo[]> referenceFields = new Dictionary<Type, FieldInfo[]>();

        static bool HoldsObject(Type t) => t == typeof(object) || typeof(Object).IsAssignableFrom(t);

        // A [Serializable] class of the scripts' own (such as NGUI's EventDelegate), which Unity copies by value.
        static bool IsPlain(Type t) => t.IsClass && t != typeof(string) && !HoldsObject(t) && t.IsDefined(typeof(SerializableAttribute), false);

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Points every field that refers into the original tree at the copy's counterpart; a list of
        // plain serialized objects gets copies of them, remapped the same way.
        static void Remap(object copy, Dictionary<Object, Object> map)
        {
            Type type = copy.GetType();
            if (!referenceFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Members))
                    {
                        Type ft = f.FieldType;
                        if (f.IsLiteral) continue;
                        if (HoldsObject(ft) || (ft.IsArray && HoldsObject(ft.GetElementType())) || (IsList(ft) && (HoldsObject(ft.GetGenericArguments()[0]) || IsPlain(ft.GetGenericArguments()[0]))))
                            list.Add(f);
                    }
                }
                fields = list.ToArray();
                referenceFields[type] = fields;
            }
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(copy);
                if (value == null) continue;
                if (value is Object o)
                {
                    if (map.TryGetValue(o, out Object m)) f.SetValue(copy, m);
                }
                else if (value is Array array)
                {
                    Array copied = null;
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                        {
                            copied ??= (Array)array.Clone();
                            copied.SetValue(m, i);
                        }
                    }
                    if (copied != null) f.SetValue(copy, copied);
                }
                else if (value is IList items && IsList(value.GetType()))
                {
                    IList copied = null;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] is Object e && map.TryGetValue(e, out Object m))
                        {
                            copied ??= (IList)Activator.CreateInstance(value.GetType(), value);
                            copied[i] = m;
                        }
                        else if (items[i] != null && items[i] is not Object)
                        {
                            copied ??= (IList)Activator.CreateInstance(value.GetType(), value);
                            copied[i] = memberwiseClone.Invoke(items[i], null);
                            Remap(copied[i], map);
                        }
                    }
                    if (copied != null) f.SetValue(copy, copied);
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (!target) return;
            destroys.Add(new PendingDestroy { target = target, due = time + delay });
        }

        static void RunDestroys()
        {
            if (destroys.Count > 0)
            {
                var due = new List<Object>();
                destroys.RemoveAll(d =>
                {
                    if (time + Epsilon < d.due) return false;
                    due.Add(d.target);
                    return true;
                });
                foreach (Object target in due)
                {
                    if (target is GameObject go) DestroyObject(go);
                    else if (target is Component c) DestroyComponent(c);
                    else target.destroyed = true;
                }
            }
            if (!needsCompact) return;
            needsCompact = false;
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            foreach (List<Component> list in byType.Values) list.RemoveAll(c => c.destroyed);
            updaters.RemoveAll(c => c.destroyed);
            lateUpdaters.RemoveAll(c => c.destroyed);
            fixedUpdaters.RemoveAll(c => c.destroyed);
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour b) scripts.Add(b);
                }
            }
            foreach (MonoBehaviour b in scripts)
            {
                if (!b.live) continue;
                b.live = false;
                Call(Info(b.GetType()).onDisable, b);
            }
            foreach (MonoBehaviour b in scripts)
            {
                if (b.awoken && !b.destroyed) Call(Info(b.GetType()).onDestroy, b);
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b) StopCoroutines(b);
                }
            }
            Transform t = go.transformComponent;
            t.parentTransform?.children.Remove(t);
            t.parentTransform = null;
            needsCompact = true;
        }

        static void DestroyComponent(Component c)
        {
            // Destroying a Transform is silently ignored here, while Unity logs an error saying
            // the game object should be destroyed instead.
            if (c.destroyed || c is Transform) return;
            if (c is MonoBehaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Call(Info(b.GetType()).onDisable, b);
                }
                if (b.awoken) Call(Info(b.GetType()).onDestroy, b);
                StopCoroutines(b);
            }
            c.destroyed = true;
            c.owner.components.Remove(c);
            needsCompact = true;
        }

        // ---- messages and Invoke ----

        sealed class Message
        {
            public MethodInfo method;
            public bool takesArgument;
        }

        static readonly Dictionary<(Type, string, bool), Message> messages = new Dictionary<(Type, string, bool), Message>();

        // The named method, private ones and base classes' included; one taking the argument is preferred.
        static Message FindMessage(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (messages.TryGetValue(key, out Message found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                Message noArgument = null;
                foreach (MethodInfo m in t.GetMethods(Members))
                {
                    if (m.Name != name) continue;
                    int count = m.GetParameters().Length;
                    if (count == 1 && withArgument) found = new Message { method = m, takesArgument = true };
                    else if (count == 0) noArgument = new Message { method = m };
                }
                found ??= noArgument;
            }
            messages[key] = found;
            return found;
        }

        internal static void SendMessage(GameObject go, string method, bool withArgument, object value)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                Message m = FindMessage(c.GetType(), method, withArgument);
                // When no component has the method, nothing is logged here, while Unity's default
                // RequireReceiver option reports an error for a message with no receiver.
                if (m == null) continue;
                Guard(() => m.method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.takesArgument ? new[] { value } : null, null));
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = time + delay });
        }

        static void RunInvokes()
        {
            if (invokes.Count == 0) return;
            var due = new List<PendingInvoke>();
            invokes.RemoveAll(p =>
            {
                if (p.owner.destroyed) return true;
                if (time + Epsilon < p.due) return false;
                due.Add(p);
                return true;
            });
            foreach (PendingInvoke p in due)
            {
                if (p.owner.destroyed) continue;
                Message m = FindMessage(p.owner.GetType(), p.method, false);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
                    continue;
                }
                Guard(() => m.method.Invoke(p.owner, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.owner.activeInHierarchyFlag)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine };
            if (owner.running.Count > 16) owner.running.RemoveAll(r => r.done);
            owner.running.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            if (owner.running.Count == 0) return;
            foreach (Coroutine c in owner.running) c.done = true;
            owner.running.Clear();
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = frame;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                return;
            }
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    c.wait = Coroutine.Wait.ScaledTime;
                    c.until = (inFixedStep ? fixedTime : time) + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    c.wait = Coroutine.Wait.RealTime;
                    c.until = realTime + w.seconds;
                    break;
                case WaitForFixedUpdate:
                    c.wait = Coroutine.Wait.FixedUpdate;
                    break;
                // Any other yielded value, such as a Coroutine, a nested IEnumerator or
                // WaitForEndOfFrame, just resumes on the next frame here, whereas Unity waits for
                // a yielded coroutine or enumerator to finish and resumes WaitForEndOfFrame later
                // in the same frame.
                default:
                    c.wait = Coroutine.Wait.NextFrame;
                    break;
            }
        }

        static void RunCoroutines()
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done || c.lastFrame >= frame) continue;
                bool ready = c.wait switch
                {
                    Coroutine.Wait.ScaledTime => time + Epsilon >= c.until,
                    Coroutine.Wait.RealTime => realTime + Epsilon >= c.until,
                    Coroutine.Wait.FixedUpdate => false,
                    _ => true,
                };
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
