// Stand-in for Unity's engine: the world of objects, the message loop, cloning, destroying and
// scene loading. Players and tests drive it through Engine; the scripts never see it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public string path;
    }

    public static class Engine
    {
        sealed class SceneDef { public string name; public int index; public Action build; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        internal static readonly List<Transform> RootList = new List<Transform>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> pendingStarts = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> loadOps = new List<AsyncOperation>();
        static readonly List<SceneDef> scenes = new List<SceneDef>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly SceneData keptScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, path = "" };
        static SceneDef pendingLoad;
        static bool building;
        static int cloning;

        internal static SceneData ActiveScene;
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; set; }
        /// <summary>Exceptions thrown by scripts and errors they logged, since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(s => s.index == buildIndex);
            scenes.Add(new SceneDef { name = name, index = buildIndex, build = build });
        }

        /// <summary>Makes Resources.Load find the asset under path.</summary>
        public static void RegisterResource(string path, Object asset) => Assets[path] = asset;

        /// <summary>Every object gone, no sceneLoaded subscriber, time back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear(); components.Clear(); RootList.Clear(); destroyQueue.Clear();
            pendingStarts.Clear(); coroutines.Clear(); loadOps.Clear(); Errors.Clear();
            pendingLoad = null; building = false; cloning = 0;
            ActiveScene = null; FrameCount = 0; QuitRequested = false;
            SceneManager.ClearListeners();
            Input.Clear();
        }

        /// <summary>Marks a root made outside any scene as a prefab asset: no messages, kept across loads.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            return go;
        }

        /// <summary>Calls a method by name on every script of the object, as an animation event does.</summary>
        public static bool SendMessage(GameObject go, string method)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && FindMethod(c.GetType(), method) != null)
                {
                    any = true;
                    Send(c, method);
                }
            return any;
        }

        public static void SetFocus(bool focus)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && m.isActiveAndEnabled && !IsDormant(m.gameObject))
                    Send(m, "OnApplicationFocus", focus);
        }

        public static void Frame()
        {
            FrameCount++;
            Input.BeginFrame();
            // Load progress here climbs by a fixed 0.3 each frame and stops at 0.9 (0.3, 0.6,
            // 0.9). An allowed async load therefore activates at the end of the third Frame after
            // the request, whatever the scene holds, while Unity's timing depends on the real
            // load.
            foreach (AsyncOperation op in loadOps)
                op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);

            RunPendingStarts();
            // Only Update is sent during the frame. This stub never sends LateUpdate or
            // FixedUpdate, which Unity calls every frame and at each physics step.
            foreach (Component c in components.ToArray())
                if (c.started && !c.destroyed && c is MonoBehaviour m && m.isActiveAndEnabled)
                    Send(c, "Update");
            RunCoroutines();
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is Behaviour b) || !b.isActiveAndEnabled || IsDormant(c.gameObject))
                    continue;
                if (c is Animator a) a.Step(Time.deltaTime);
                else if (c is AudioSource s) s.Step(Time.deltaTime);
            }
            foreach (AsyncOperation op in loadOps.ToArray())
                if (op.progressValue >= 0.9f && op.allowSceneActivation && pendingLoad == null)
                    pendingLoad = new SceneDef { name = op.target.name };
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Calls Start on the scripts enabled since the last frame, as Unity does before input and Update.</summary>
        public static void RunPendingStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (Component c in batch)
                    if (!c.destroyed && !c.started && c is MonoBehaviour m && m.isActiveAndEnabled)
                    {
                        c.started = true;
                        Send(c, "Start");
                    }
            }
        }

        static void EndOfFrame()
        {
            while (true)
            {
                if (destroyQueue.Count > 0)
                {
                    var batch = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (Object o in batch)
                        DestroyNow(o);
                    continue;
                }
                if (pendingLoad != null)
                {
                    SceneDef def = scenes.First(s => s.name == pendingLoad.name);
                    pendingLoad = null;
                    Load(def);
                    foreach (AsyncOperation op in loadOps.Where(o => o.target.name == def.name && o.allowSceneActivation).ToArray())
                    {
                        op.progressValue = 1f;
                        op.doneValue = true;
                        loadOps.Remove(op);
                    }
                    continue;
                }
                break;
            }
        }

        static void Load(SceneDef def)
        {
            foreach (Transform root in RootList.ToArray())
                if (!root.gameObject.kept && !root.gameObject.isAsset)
                    DestroyNow(root.gameObject);
            // The path is always built as Assets/Scenes/<name>.unity rather than taken from the
            // build settings as in Unity.
            ActiveScene = new SceneData { name = def.name, buildIndex = def.index, path = "Assets/Scenes/" + def.name + ".unity" };
            int mark = components.Count;
            building = true;
            try { def.build(); }
            finally { building = false; }
            foreach (Component c in components.Skip(mark).ToArray())
            {
                if (c.destroyed || IsDormant(c.gameObject) || !c.gameObject.activeInHierarchy)
                    continue;
                Wake(c);
                if (c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled && !c.enabledCalled)
                    EnableComponent(c);
            }
            SceneManager.RaiseLoaded(new Scene(ActiveScene));
        }

        internal static void RequestLoad(string name, int index)
        {
            // A name matches only a registered scene's name exactly, where Unity also accepts a
            // scene path. A scene that is not found throws here, while Unity logs an error and
            // loads nothing.
            SceneDef def = scenes.FirstOrDefault(s => name != null ? s.name == name : s.index == index);
            if (def == null)
                throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' is not in the build");
            pendingLoad = def;
        }

        internal static AsyncOperation RequestLoadAsync(string name)
        {
            SceneDef def = scenes.FirstOrDefault(s => s.name == name);
            if (def == null)
                throw new ArgumentException("Scene '" + name + "' is not in the build");
            var op = new AsyncOperation { target = new SceneData { name = def.name } };
            loadOps.Add(op);
            return op;
        }

        internal static List<GameObject> SceneRoots(SceneData scene) =>
            RootList.Where(t => !t.destroyed && !t.gameObject.isAsset && t.gameObject.sceneData == scene).Select(t => t.gameObject).ToList();

        /// <summary>Roots of the active scene, then the roots kept across loads.</summary>
        public static List<GameObject> Roots() =>
            SceneRoots(ActiveScene).Concat(RootList.Where(t => !t.destroyed && t.gameObject.kept).Select(t => t.gameObject)).ToList();

        internal static List<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToList();

        internal static bool IsDormant(GameObject go) => building || cloning > 0 || go.transform.root.gameObject.isAsset;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            RootList.Add(go.transform);
            go.sceneData = ActiveScene;
        }

        internal static Component NewComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            components.Add(c);
            return c;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (IsDormant(c.gameObject) || !c.gameObject.activeInHierarchy)
                return;
            Wake(c);
            if (c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled)
                EnableComponent(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            Send(c, "Awake");
        }

        internal static void Activate(GameObject go)
        {
            if (IsDormant(go) || go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed)
                    continue;
                Wake(c);
                if (!go.activeInHierarchy)
                    return;
                if (c is Behaviour b && b.enabled && !c.enabledCalled)
                    EnableComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (IsDormant(go))
                return;
            foreach (Component c in go.components.ToArray())
                if (c.enabledCalled)
                    DisableComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        internal static void EnableComponent(Component c)
        {
            c.enabledCalled = true;
            c.EngineEnable();
            Send(c, "OnEnable");
            if (c is MonoBehaviour && !c.started && !pendingStarts.Contains(c))
                pendingStarts.Add(c);
        }

        internal static void DisableComponent(Component c)
        {
            c.enabledCalled = false;
            c.EngineDisable();
            Send(c, "OnDisable");
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            SceneData scene = t.root.gameObject.sceneData;
            if (t.parentTransform is null) RootList.Remove(t);
            else t.parentTransform.children.Remove(t);
            t.parentTransform = newParent;
            if (newParent is null)
            {
                RootList.Add(t);
                t.gameObject.sceneData = scene;
            }
            else
                newParent.children.Add(t);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null || go.transform.parent is not null)
                return;
            go.kept = true;
            go.sceneData = keptScene;
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Trim('/').Split('/', 2);
                foreach (Transform root in RootList.ToArray())
                {
                    if (root.destroyed || root.gameObject.isAsset || root.name != parts[0])
                        continue;
                    Transform t = parts.Length > 1 ? root.Find(parts[1]) : root;
                    if (t is not null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            return objects.FirstOrDefault(o => !o.destroyed && !o.transform.root.gameObject.isAsset && o.activeInHierarchy && o.name == name);
        }

        /// <summary>
        /// There is no Transform check here: a Transform passed in is queued and later removed like
        /// any other component, while Unity refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || destroyQueue.Contains(obj))
                return;
            destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component c)
            {
                if (c.enabledCalled) DisableComponent(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy)
                Deactivate(go);
            DestroyTree(go);
            Transform t = go.transform;
            if (t.parentTransform is null) RootList.Remove(t);
            else t.parentTransform.children.Remove(t);
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                c.destroyed = true;
                components.Remove(c);
            }
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
        }

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
                throw new ArgumentException("Instantiate needs a GameObject or a component");
            var map = new Dictionary<Object, Object>();
            cloning++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from)
                        CopyFields(from, (Component)pair.Value, map);
                if (parent is not null)
                    Reparent(clone.transform, parent);
            }
            finally { cloning--; }
            if (clone.activeInHierarchy)
                Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = NewComponent(go, c.GetType());
            foreach (Transform child in source.transform.children)
                if (!child.destroyed)
                    Reparent(CloneTree(child.gameObject, map).transform, go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        /// <summary>
        /// Only primitives, enums, strings, engine objects, value types from the UnityEngine
        /// namespace, and arrays or Lists of these are copied. A field of a user [Serializable]
        /// class or struct keeps its default in the clone, while Unity's Instantiate copies it.
        /// </summary>
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsValueType && t.Namespace == "UnityEngine")
                return true;
            if (t.IsArray)
                return Serializable(t.GetElementType());
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            co.stepFrame = FrameCount;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.waiting = co.routine.Current;
            if (co.waiting is WaitForSeconds w)
                co.resumeAt = FrameCount * (double)Time.deltaTime + w.seconds - 1e-6;
            else if (co.waiting is IEnumerator nested)
                co.waiting = StartCoroutine(co.owner, nested);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.stepFrame == FrameCount)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                // Any value not matched here, null included, resumes on the next frame. Yield
                // instructions that Unity times differently, such as waiting for the end of the
                // frame, get no special timing.
                bool ready = co.waiting switch
                {
                    WaitForSeconds _ => FrameCount * (double)Time.deltaTime >= co.resumeAt,
                    AsyncOperation op => op.isDone,
                    Coroutine inner => inner.done,
                    _ => true,
                };
                if (ready)
                    Advance(co);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            if (!(typeof(MonoBehaviour).IsAssignableFrom(type)))
                m = null;
            methods[(type, name)] = m;
            return m;
        }

        static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }
    }
}
