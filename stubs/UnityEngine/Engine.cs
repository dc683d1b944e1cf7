// Stand-in for the Unity engine: the player loop. It orders the MonoBehaviour life cycle as Unity
// does (Awake/OnEnable when added or activated, Start before the first Update, Update, LateUpdate,
// OnDisable/OnDestroy), runs coroutines and Invoke, and supplies, plainly, what a scene would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step adds exactly this, 1/30 s, to unscaled time, and this times Time.timeScale to
        /// deltaTime and time, whatever real time passes. For example, at timeScale 0.5 deltaTime
        /// is 1/60. Unity measures frame time by the clock.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int fillDepth;

        /// <summary>Builds a scene's objects: the player's scene table.</summary>
        public static Action<string> SceneLoader;
        /// <summary>Shapes a prefab template that Resources.Load made, by its path: what the prefab holds (the player's prefab table).</summary>
        public static Action<string, GameObject> PrefabBuilder;
        /// <summary>How many live objects an inspector array or list of objects holds, by "Type.field"; default 10.</summary>
        public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>();
        /// <summary>Inspector fields of a project component type that hold an item template (a prefab, open), not a closed panel, by "Type.field".</summary>
        public static readonly HashSet<string> OpenTemplates = new HashSet<string>();
        /// <summary>The names of the objects an inspector array holds, by "Type.field", where the scripts read them; default field name + index.</summary>
        public static readonly Dictionary<string, string[]> ArrayNames = new Dictionary<string, string[]>();
        /// <summary>An inspector array that holds the objects of other fields of the same component, or of paths under it, by "Type.field": those names.</summary>
        public static readonly Dictionary<string, string[]> ArrayFields = new Dictionary<string, string[]>();
        /// <summary>Run once a frame after Update (tweens, physics hook in here).</summary>
        public static event Action OnUpdate;
        public static event Action OnFixedUpdate;
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOp;

        public static bool QuitRequested;
        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        // ---------- frames ----------
        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live) if (!mb.started && Runs(mb)) { mb.started = true; CallLife(mb, "Start"); }
            // FixedUpdate runs exactly once per Step, ahead of Update, even at Time.timeScale 0.
            // Unity instead runs it on a fixed timestep, zero or several times a frame, and not at
            // all while timeScale is 0.
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) CallLife(mb, "FixedUpdate");
            Safe(OnFixedUpdate);
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) CallLife(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            Safe(OnUpdate);
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) CallLife(mb, "LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
        }
        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try { d(); } catch (Exception e) { LogException(e); }
            }
        }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabledValue && mb.go != null && mb.go.activeInHierarchy; }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in Walk(r.transform, false))
                    foreach (Component c in g.components) if (c is MonoBehaviour mb && !mb.destroyed) l.Add(mb);
            return l;
        }

        static void EndOfFrame()
        {
            float now = Time.time;
            foreach (var kv in toDestroy.ToArray())
                if (kv.Value <= now) { toDestroy.Remove(kv); DestroyNow(kv.Key); }
            // A scene requested during the frame is swapped in here, after the destroys due this
            // frame. The roots then present are destroyed, SceneLoader builds the new scene, and a
            // pending AsyncOperation jumps straight to isDone with progress 1. Unity's
            // asynchronous loads advance progress over frames instead.
            if (pendingScene != null)
            {
                string name = pendingScene; pendingScene = null;
                foreach (GameObject r in roots.ToArray()) DestroyNow(r);
                SceneManagement.SceneManager.active = new SceneManagement.Scene(name);
                Debug.Log("[scene] " + name);
                SceneLoader?.Invoke(name);
                if (pendingSceneOp != null) { pendingSceneOp.isDone = true; pendingSceneOp.progress = 1; pendingSceneOp = null; }
            }
        }

        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---------- life cycle ----------
        internal static MethodInfo FindMethod(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
            {
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name).OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        internal static void CallLife(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length > 0) return;
            try
            {
                object r = m.Invoke(mb, null);
                // Any life-cycle method that returns an IEnumerator is started as a coroutine,
                // Awake included. Unity accepts a coroutine for Start but refuses one for Awake.
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e); }
        }

        internal static void CallByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e); }
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t != typeof(Transform) && t != typeof(RectTransform);
        }

        internal static Component AddComponent(GameObject go, Type t, bool fill)
        {
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = go;
            go.components.Add(c);
            if (fill) { if (deferred != null) deferred.Add(c); else Fill(c); }
            if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; CallLife(mb, "Awake"); }
            if (mb.enabledValue && !mb.onEnabledCalled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabledCalled = true; CallLife(mb, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (GameObject g in Walk(go.transform, true).ToArray())
            {
                if (g != go && !ActiveBelow(g, go)) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active) Wake(mb);
                    else
                    {
                        StopAllCoroutines(mb);
                        if (mb.onEnabledCalled) { mb.onEnabledCalled = false; CallLife(mb, "OnDisable"); }
                    }
                }
            }
        }

        /// <summary>Whether g and its parents up to (not including) top are active themselves: a child of a closed object stays asleep.</summary>
        static bool ActiveBelow(GameObject g, GameObject top)
        {
            for (Transform t = g.transform; t != null && t.go != top; t = t.parentValue) if (!t.go.activeSelfValue) return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (enabled) Wake(mb);
            else if (mb.onEnabledCalled) { mb.onEnabledCalled = false; CallLife(mb, "OnDisable"); }
        }

        // ---------- inspector references ----------
        static List<Component> deferred;
        /// <summary>A scene load: the components added until EndScene get their references together at its end, so scene objects find each other whatever their order.</summary>
        public static void BeginScene() { deferred = new List<Component>(); }
        public static void EndScene() { List<Component> l = deferred; deferred = null; foreach (Component c in l) Fill(c); }

        /// <summary>A game component that an object above already carries: a placeholder asked for it is a part of that panel, not another one.</summary>
        internal static bool HeldAbove(GameObject g, Type t)
        {
            if (!IsProject(t)) return false;
            for (Transform p = g.transform.parent; p != null; p = p.parent)
                if (p.gameObject.components.Any(c => !c.destroyed && t.IsInstanceOfType(c))) return true;
            return false;
        }
        static bool IsProject(Type t) { return t.Assembly != typeof(Engine).Assembly && typeof(MonoBehaviour).IsAssignableFrom(t); }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (Type x = t; x != null && x.Assembly != typeof(Engine).Assembly; x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        /// <summary>
        /// Unity loads serialized fields from scene or prefab data; with none here, Fill invents
        /// values for each serialized field left null, or for an empty list that ArraySizes names.
        /// A string gets "". An Object reference gets an existing or placeholder object. An array
        /// or list of Objects gets slots: the declared length, else the ArraySizes count, else 10.
        /// Any other array or list is made empty. Unity would leave unset references null. Calls
        /// nested more than five deep return at once.
        /// </summary>
        internal static void Fill(Component c)
        {
            if (fillDepth > 5) return;
            fillDepth++;
            try
            {
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    string key = c.GetType().Name + "." + f.Name;
                    // an array the code sized in its declaration (new Image[3]) is still empty of objects: the scene fills each place
                    int declared = 0;
                    if (Serialized(f) && f.GetValue(c) is Array held && held.Length > 0 && typeof(Object).IsAssignableFrom(ft.GetElementType())
                        && held.Cast<object>().All(x => x == null)) { declared = held.Length; f.SetValue(c, null); }
                    object cur = f.GetValue(c);
                    // a list the code starts empty is still the inspector's when ArraySizes names it
                    bool emptyList = cur is IList el && ft.IsGenericType && el.Count == 0 && ArraySizes.ContainsKey(key);
                    if (!Serialized(f) || (cur != null && !emptyList)) continue;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (typeof(Object).IsAssignableFrom(ft)) v = Live(ft, f.Name, c);
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        int n = declared > 0 && !ArraySizes.ContainsKey(key) ? declared : Size(key);
                        Array a;
                        if (ArrayFields.TryGetValue(key, out string[] names))
                        {
                            a = Array.CreateInstance(ft.GetElementType(), names.Length);
                            for (int i = 0; i < names.Length; i++)   // another field's object, else the one at that path under the component
                                a.SetValue(Fields(c.GetType()).FirstOrDefault(x => x.Name == names[i])?.GetValue(c) ?? c.transform.Find(names[i]).GetComponent(ft.GetElementType()), i);
                        }
                        else
                        {
                            a = Array.CreateInstance(ft.GetElementType(), n);
                            ArrayNames.TryGetValue(key, out string[] an);
                            for (int i = 0; i < n; i++) a.SetValue(Live(ft.GetElementType(), an != null && i < an.Length ? an[i] : f.Name + i, c, false), i);
                        }
                        v = a;
                    }
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var l = (IList)Activator.CreateInstance(ft);
                        Type et = ft.GetGenericArguments()[0];
                        if (typeof(Object).IsAssignableFrom(et))
                            for (int i = 0, n = Size(key); i < n; i++) l.Add(Live(et, f.Name + i, c, false));
                        v = l;
                    }
                    if (v != null) f.SetValue(c, v);
                }
            }
            finally { fillDepth--; }
        }

        static int Size(string key)
        {
            return ArraySizes.TryGetValue(key, out int n) ? n : 10;
        }

        // reuse: a single field takes the scene's one; the slots of an array or list are objects of their own
        static object Live(Type t, string name, Component owner, bool reuse = true)
        {
            Transform own = owner.transform.children.FirstOrDefault(ch => ch.go.name == name && !ch.go.destroyed);   // a child the scene holds under that name (a slot's too)
            if (t == typeof(GameObject)) return (own ?? Place(name, owner)).gameObject;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (own != null && (CanAdd(t) || typeof(Transform).IsAssignableFrom(t))) return own.gameObject.GetComponent(t) ?? own.gameObject.AddComponent(t);
                if (IsProject(t) && reuse)
                {
                    for (Transform p = owner.transform; p != null; p = p.parent)   // one the object or a parent holds (a prefab's own, outside the scene)
                    {
                        Component held = p.gameObject.components.FirstOrDefault(k => t.IsInstanceOfType(k) && !k.destroyed);
                        if (held != null) return held;
                    }
                    // one a child of the object holds that no other field of it holds (a panel's own template), else one anywhere in the scene
                    var taken = Fields(owner.GetType()).Select(x => x.GetValue(owner)).OfType<Object>().ToList();
                    Object[] all = owner.transform.children.SelectMany(ch => ch.go.components).Where(k => t.IsInstanceOfType(k) && !k.destroyed && !taken.Contains(k)).ToArray();
                    if (all.Length == 0) all = FindObjectsOfType(t, true).ToArray();
                    Object found = all.FirstOrDefault(o => o.name == name) ?? all.FirstOrDefault();   // the one named after the field, else the first
                    if (found != null) return found;
                }
                if (!CanAdd(t) && t != typeof(Transform) && t != typeof(RectTransform)) return null;
                Transform child = Place(name, owner);
                // a panel of the game's: closed until opened; an array's or list's slot, or an item template, is open
                if (IsProject(t) && reuse && !OpenTemplates.Contains(owner.GetType().Name + "." + name)) child.gameObject.activeSelfValue = false;
                return child.gameObject.GetComponent(t);
            }
            if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }

        /// <summary>Where a field's object sits under its component's object, by "Type.field", when the code reads its parents: a path like "dg/buLuoInfo/buLuoInfoTxt".</summary>
        public static readonly Dictionary<string, string> FieldPaths = new Dictionary<string, string>();
        static Transform Place(string name, Component owner)
        {
            return FieldPaths.TryGetValue(owner.GetType().Name + "." + name, out string path) ? FindChild(owner.transform, path, true) : MakePlaceholder(name, owner.transform);
        }

        public static Transform MakePlaceholder(string name, Transform parent)
        {
            var g = new GameObject(name, false);
            g.placeholder = true;
            if (parent == null) roots.Add(g);
            else { g.transform.parentValue = parent; parent.children.Add(g.transform); g.asset = parent.gameObject.asset; }
            return g.transform;
        }

        // ---------- lookups ----------
        public static IEnumerable<GameObject> Walk(Transform t, bool includeInactive)
        {
            if (t == null || t.go.destroyed || (!includeInactive && !t.go.activeSelfValue)) yield break;
            yield return t.go;
            foreach (Transform c in t.children.ToArray())
                foreach (GameObject g in Walk(c, includeInactive)) yield return g;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type t) { return FindObjectsOfType(t, false); }
        static IEnumerable<Object> FindObjectsOfType(Type t, bool includeInactive)
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in Walk(r.transform, includeInactive))
                {
                    if (t == typeof(GameObject)) { yield return g; continue; }
                    foreach (Component c in g.components) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
                }
        }

        internal static GameObject FindByPath(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            // an existing object (active or not) on that path
            IEnumerable<GameObject> starts = roots.Where(r => r.name == parts[0] && !r.destroyed);
            if (!path.StartsWith("/") && parts.Length == 1)
                starts = starts.Concat(roots.ToArray().SelectMany(r => Walk(r.transform, true)).Where(g => g.name == parts[0]));
            foreach (GameObject s in starts.ToList())
            {
                Transform t = s.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = FindChild(t, parts[i], false);
                if (t != null) return t.go.activeInHierarchy ? t.go : null;
            }
            // Unlike Unity's GameObject.Find, which gives null for a name or path it cannot find,
            // a miss here builds placeholder objects along the path and returns the last one if it
            // is active. That may start a new root. Null comes only from a part ending in
            // "(Clone)" or a path under an inactive object.
            if (parts[parts.Length - 1].EndsWith("(Clone)")) return null;
            GameObject root = roots.FirstOrDefault(r => r.name == parts[0] && !r.destroyed);
            Transform cur = root != null ? root.transform : MakePlaceholder(parts[0], null);
            if (!cur.go.activeInHierarchy) return null;
            for (int i = 1; i < parts.Length && cur != null; i++) cur = FindChild(cur, parts[i], true);
            return cur != null && cur.go.activeInHierarchy ? cur.go : null;
        }

        internal static Transform FindChild(Transform t, string path, bool create)
        {
            if (string.IsNullOrEmpty(path)) return t;
            foreach (string part in path.Split('/'))
            {
                if (part == "") continue;
                Transform next = part == ".." ? t.parent : t.children.FirstOrDefault(c => c.go.name == part && !c.go.destroyed);
                if (next == null)
                {
                    if (!create || part.EndsWith("(Clone)")) return null;
                    next = MakePlaceholder(part, t);
                }
                t = next;
            }
            return t;
        }

        // ---------- destroy ----------
        internal static void Destroy(Object o, float t)
        {
            if (o == null) return;
            toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        public static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (GameObject g in Walk(go.transform, true).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                    g.destroyed = true;
                }
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Transform tr) DestroyNow(tr.go);
            else if (o is Component c) DestroyComponent(c, true);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool remove)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (remove && mb.onEnabledCalled) { mb.onEnabledCalled = false; CallLife(mb, "OnDisable"); }
                if (mb.awoken) CallLife(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (remove) c.go.components.Remove(c);
        }

        // ---------- instantiate ----------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            // Unity's clone keeps the source's activeSelf; here the copy of a closed placeholder
            // is opened instead.
            if (src.placeholder && !src.activeSelfValue) root.activeSelfValue = true;   // an inspector field's prefab, not a closed panel
            foreach (Component c in map.Values.OfType<Component>().ToList()) Remap(c, map);
            if (parent != null) root.transform.SetParent(parent, worldStays);
            else roots.Add(root);
            if (root.activeInHierarchy)
                foreach (GameObject g in Walk(root.transform, false).ToArray())
                    foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && mb.go.activeInHierarchy) Wake(mb);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, false);
            g.tag = src.tag; g.layer = src.layer; g.activeSelfValue = src.activeSelfValue; g.placeholder = src.placeholder;
            map[src] = g;
            Transform st = src.transform, gt = g.transform;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            if (st is RectTransform sr && gt is RectTransform gr)
            { gr.sizeDelta = sr.sizeDelta; gr.anchorMin = sr.anchorMin; gr.anchorMax = sr.anchorMax; gr.pivot = sr.pivot; }
            map[st] = gt;
            foreach (Component c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)c.ShallowCopy();
                copy.go = g;
                if (copy is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnabledCalled = false; }
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform ch in st.children.ToArray())
            {
                if (ch.go.destroyed) continue;
                GameObject cg = CopyTree(ch.go, map);
                cg.transform.parentValue = gt;
                gt.children.Add(cg.transform);
            }
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type x = c.GetType(); x != null && x != typeof(Component); x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "go") continue;
                    object v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object o) { if (map.TryGetValue(o, out Object m)) f.SetValue(c, m); }
                    else if (v is Array a && !f.IsInitOnly)
                    {
                        Array b = (Array)a.Clone();
                        for (int i = 0; i < b.Length; i++)
                            if (b.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) b.SetValue(m, i);
                        f.SetValue(c, b);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>) && !f.IsInitOnly)
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) n.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(c, n);
                    }
                    else if (IsEvent(f.FieldType) && !f.IsInitOnly)   // a copy keeps the scene's persistent calls only
                    {
                        object n = Activator.CreateInstance(v.GetType());
                        if (v is Events.UnityEvent ue)
                            foreach (var p in ue.persistent)
                                ((Events.UnityEvent)n).persistent.Add(new KeyValuePair<Object, Action<Object>>(p.Key != null && map.TryGetValue(p.Key, out Object t) ? t : p.Key, p.Value));
                        f.SetValue(c, n);
                    }
                }
        }
        static bool IsEvent(Type t) { for (; t != null; t = t.BaseType) if (t.Name == "UnityEventBase") return true; return false; }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitUntil = -1; co.waitObj = null; co.endOfFrame = false;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator ie) { co.stack.Push(ie); continue; }
                // WaitForSecondsRealtime waits on scaled Time.time here, so timeScale stretches it
                // and at 0 it never ends; Unity's waits on unscaled real time. WaitForFixedUpdate
                // is treated like yield null and resumes in the next frame's pass after Update,
                // not after FixedUpdate as in Unity.
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) co.waitUntil = Time.time + wr.seconds;
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y != null && !(y is WaitForFixedUpdate)) co.waitObj = y;
                co.frame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Waiting(object o)
        {
            if (o is Coroutine c) return !c.done;
            if (o is CustomYieldInstruction cy) return cy.keepWaiting;
            if (o is AsyncOperation ao) return !ao.isDone;
            if (o is WWW w) return !w.isDone;
            return false;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || co.owner.destroyed || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && co.frame == Time.frameCount) continue;
                if (co.waitUntil >= 0 && Time.time < co.waitUntil - 1e-4f) continue;
                if (co.waitObj != null && Waiting(co.waitObj)) continue;
                Advance(co);
            }
        }

        /// <summary>
        /// A string stops every coroutine of mb whose enumerator type name contains that name in
        /// angle brackets, however it was started. Unity's string form stops only coroutines
        /// started by name.
        /// </summary>
        internal static void StopCoroutine(MonoBehaviour mb, object which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == mb && (co == which || co.routine == which || (which is string s && co.routine.GetType().Name.Contains("<" + s + ">"))))
                    Finish(co);
        }
        internal static void StopAllCoroutines(MonoBehaviour mb) { foreach (Coroutine co in coroutines.ToArray()) if (co.owner == mb) Finish(co); }

        // ---------- invoke ----------
        class InvokeEntry { public MonoBehaviour mb; public string name; public float at, repeat; }

        internal static void Invoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == mb && (name == null || i.name == name)); }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at - 1e-4f) continue;
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (i.mb.go.activeInHierarchy) CallByName(i.mb, i.name, null);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal float waitUntil = -1;
        internal object waitObj;
        internal int frame;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// EndOfFrame completes a pending scene operation without reading this flag. Unity holds
        /// such a load at progress 0.9 while the flag is false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
