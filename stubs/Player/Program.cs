// The start: stands in for the Unity player. It loads the first scene ("loading"), runs frames and reads
// typed commands, one a line, from standard input (see README), printing what the game logs and shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static readonly Assembly Game = typeof(VersionUpdate).Assembly;

    /// <summary>The scene table: only the objects that no script creates or looks up itself.</summary>
    static readonly Dictionary<string, string[][]> Scenes = new Dictionary<string, string[][]>
    {
        { "loading", new[] { new[] { "loading", "VersionUpdate" } } },
        { "main", new[] {
            new[] { "MainCameraUM", "UIUtilManager" },
            new[] { "MainCameraUM/PC" },   // the fight panel (UIUtilManager.PC) is open in the scene; its pkView opens for a fight
            new[] { "AssetManager", "AssetManager" },
            new[] { "Window", "InitJhData" },
            new[] { "Window/ScenceWinowMain!", "InitScenceWindowMain" },
        } },
    };

    /// <summary>Components that a prefab carries and that no script adds or looks up itself.</summary>
    /// Also "Type.field=value", a value the prefab holds in the inspector ("@path": another prefab, as an item template),
    /// and "child/path[:Type]", a child the prefab holds (with its component).
    static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        { "dialog/login", new[] { "LoginInit", "Login" } },
        { "dialog/ExploreChooseUI", new[] { "ExploreChooseUI", "ExploreChooseUI.sumZhangJie=1" } },
        { "dialog/selectMo", new[] { "CoMonSelectUI", "CoMonSelectUI.seleItem=@dialog/selectMoItem" } },
        { "dialog/ExploreScence", new[] { "UILayer/UIPropCtrl:UIMZGPropCtrl", "UILayer/UIPropCtrl/grid/slot0:PropItem",
            "UILayer/UIPropCtrl/grid/slot1:PropItem", "UILayer/UIPropCtrl/grid/slot2:PropItem", "UILayer/UIPropCtrl/grid/slot3:PropItem", "Explore",
            "Explore.atkFwCtrlPre=@dialog/AttackfwCtrl", "Explore.gambling=@dialog/GamBling",
            "UILayer/Settlement:SettleMent", "SettleMent.rewardItem=@dialog/RewardItem" } },
        { "map/map", new[] { "MapInfo", "EXTouchLayer", "Maps", "gameLayer/clickPos/press", "gameLayer/clickPos/go", "gameLayer/clickPos/pressBlocked", "gameLayer/clickPos/blocked" } },
        { "player/player", new[] { "playerMzgMove", "Fire/fire:ParticleSystem" } },
        { "tile/floor", new[] { "mapTile" } },
        { "tile/wall", new[] { "mapTile" } },
        { "tile/prop", new[] { "PropEvent" } },
        { "tile/spring", new[] { "SpringEvent" } },
        { "tile/mon", new[] { "MonEvent" } },
        { "tile/Box", new[] { "LockBoxEvent" } },
        { "tile/BoxOpen", new[] { "UnusedBox" } },
        { "tile/Cans", new[] { "LockBoxEvent", "LockBoxEvent.isCans=True" } },
        { "tile/trap", new[] { "InTrapEvent" } },
        { "tile/SendDiff", new[] { "mapLayerEvent" } },
        { "tile/stone", new[] { "StoneFallEvent" } },
        { "tile/medicine", new[] { "MedicineEvent" } },
        { "tile/transfer", new[] { "TransferEvent" } },
        { "tile/npc", new[] { "TaskNPC" } },
        { "tile/trigger", new[] { "TriggerTile" } },
        { "tile/desStone", new[] { "DesStone" } },
        { "tile/altar", new[] { "AltarEvent" } },
        { "dialog/dialogOkLayer", new[] { "EXDialogLayer", "bgObj/close:Button", "btnPre/Text:Text" } },
        { "tile/agency", new[] { "AgencyEvent" } },
        { "tile/gambler", new[] { "MonEvent" } },
    };

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Engine.ProjectType = n => Game.GetType(n);
        foreach (var kv in Prefabs) Engine.PrefabComponents[kv.Key] = kv.Value;
        Engine.SceneLoader = BuildScene;
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "loading");
        Engine.Step();
        TextReader input = Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            var before = Texts();
            try { if (!Run(line)) break; }
            catch (Exception e) { Engine.LogException(e); }
            foreach (var kv in Texts()) if (!before.TryGetValue(kv.Key, out string old) || old != kv.Value) Console.WriteLine("[screen] " + kv.Key + ": " + kv.Value);
        }
        return 0;
    }

    /// <summary>Makes the scene's objects, then wakes them together as a scene load does; "!" marks an object that starts inactive.</summary>
    static void BuildScene(string name)
    {
        if (!Scenes.TryGetValue(name, out string[][] objs)) return;
        var roots = new List<GameObject>();
        foreach (string[] o in objs)
        {
            GameObject g = MakePath(o[0].TrimEnd('!'));
            GameObject root = g.transform.root.gameObject;
            if (!roots.Contains(root)) { roots.Add(root); root.SetActive(false); }
            if (o[0].EndsWith("!")) g.SetActive(false);
            else if (g.transform.parent != null) g.SetActive(true);
            foreach (string t in o.Skip(1)) g.AddComponent(Type(t));
        }
        foreach (GameObject r in roots) r.SetActive(true);
    }

    static Type Type(string name)
    {
        return Game.GetType(name) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name)
            ?? throw new ArgumentException("no type " + name);
    }

    static GameObject MakePath(string path)
    {
        string[] parts = path.Split('/');
        Transform t = Engine.Roots.FirstOrDefault(r => r.name == parts[0])?.transform ?? Engine.MakePlaceholder(parts[0], null);
        return t.Find(string.Join("/", parts.Skip(1))).gameObject;
    }

    /// <summary>The object at PATH among the objects that exist (the first match, active ones first).</summary>
    static GameObject Find(string path, bool activeOnly = true)
    {
        string[] parts = path.Split('/');
        foreach (GameObject r in Engine.Roots.OrderBy(r => r.activeInHierarchy ? 0 : 1))
        {
            if (r.name != parts[0]) continue;
            Transform t = r.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                // "name[k]" is the k-th (from 0) of the children so named
                string part = parts[i];
                int k = 0, b = part.LastIndexOf('[');
                if (b > 0 && part.EndsWith("]")) { k = int.Parse(part.Substring(b + 1, part.Length - b - 2)); part = part.Substring(0, b); }
                Transform next = null;
                foreach (Transform c in t) if (c.name == part && (c.gameObject.activeInHierarchy || !activeOnly) && k-- == 0) { next = c; break; }
                t = next;
            }
            if (t != null && (!activeOnly || t.gameObject.activeInHierarchy)) return t.gameObject;
        }
        return null;
    }

    static GameObject Need(string path)
    {
        return Find(path) ?? throw new ArgumentException("no active object at " + path);
    }

    static bool Run(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = w[0];
        switch (cmd)
        {
            case "wait": Frames(int.Parse(w[1])); break;
            case "click": Click(Need(w[1])); Frames(1); break;
            case "tap": Tap(Need(w[1])); break;
            case "drag":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Drag(Need(a[1]), float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
                    break;
                }
            case "key":
                {
                    var k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    int n = w.Length > 2 ? int.Parse(w[2]) : 1;
                    Input.Hold(k, n);
                    Frames(n);
                    break;
                }
            case "type":
                {
                    InputField f = Need(w[1]).GetComponent<InputField>() ?? throw new ArgumentException("no InputField at " + w[1]);
                    f.text = w.Length > 2 ? w[2] : "";
                    break;
                }
            case "call": Call(w[1], w.Length > 2 ? w[2] : ""); Frames(1); break;
            case "add":
                {
                    GameObject g = Find(w[1], false) ?? MakePath(w[1]);
                    g.AddComponent(Type(w[2]));
                    Frames(1);
                    break;
                }
            case "show": Show(w.Length > 1 ? Need(w[1]).transform : null); break;
            case "scene": SceneManager.LoadScene(w[1]); Frames(1); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command " + cmd); break;
        }
        return true;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
    }

    static void Click(GameObject g)
    {
        var data = new PointerEventData(null) { position = Screen(g) };
        Button b = g.GetComponents<Button>().FirstOrDefault();
        Toggle t = g.GetComponents<Toggle>().FirstOrDefault();
        if (b != null) b.Press();
        else if (t != null) t.Press();
        foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in g.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
    }

    /// <summary>A finger (mouse button 0) down on the middle of the object's rect for a frame, then up: a tap read from Input.</summary>
    static void Tap(GameObject g)
    {
        var rt = g.transform as RectTransform;
        Vector3 p = rt != null ? rt.TransformPoint(new Vector3((0.5f - rt.pivot.x) * rt.sizeDelta.x, (0.5f - rt.pivot.y) * rt.sizeDelta.y, 0)) : g.transform.position;
        var s = new Vector2(p.x + UnityEngine.Screen.width / 2f, p.y + UnityEngine.Screen.height / 2f);
        Input.SetTouch(s, TouchPhase.Began);
        Frames(1);
        Input.SetTouch(s, TouchPhase.Ended);
        Frames(1);
    }

    static Vector2 Screen(GameObject g)
    {
        Vector3 p = g.transform.position;
        return new Vector2(p.x + UnityEngine.Screen.width / 2f, p.y + UnityEngine.Screen.height / 2f);
    }

    static void Drag(GameObject g, float dx, float dy)
    {
        const int steps = 5;
        Vector2 start = Screen(g);
        var data = new PointerEventData(null) { position = start, pressPosition = start };
        foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        for (int i = 1; i <= steps; i++)
        {
            data.delta = new Vector2(dx / steps, dy / steps);
            data.position = start + new Vector2(dx * i / steps, dy * i / steps);
            foreach (var h in g.GetComponents<IDragHandler>()) h.OnDrag(data);
            Frames(1);
        }
        foreach (var h in g.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        Frames(1);
    }

    static void Call(string path, string rest)
    {
        string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int dot = a[0].LastIndexOf('.');
        Type type = Type(a[0].Substring(0, dot));
        string method = a[0].Substring(dot + 1);
        GameObject g = Need(path);
        Component target = g.GetComponent(type) ?? throw new ArgumentException("no " + type.Name + " at " + path);
        string[] args = a.Skip(1).ToArray();
        MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no " + type.Name + "." + method + " with " + args.Length + " arguments");
        object[] values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        object r = m.Invoke(m.IsStatic ? null : target, values);
        if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
    }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(GameObject)) return Need(s);
        if (t == typeof(Transform)) return Need(s).transform;
        if (typeof(Component).IsAssignableFrom(t)) return Need(s).GetComponent(t);
        if (t.IsEnum) return Enum.Parse(t, s);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    static IEnumerable<Transform> Active(Transform t)
    {
        if (!t.gameObject.activeSelf) yield break;
        yield return t;
        foreach (Transform c in t) foreach (Transform x in Active(c)) yield return x;
    }

    static Dictionary<string, string> Texts()
    {
        var d = new Dictionary<string, string>();
        foreach (GameObject r in Engine.Roots)
            foreach (Transform t in Active(r.transform))
            {
                string s = Describe(t);
                if (s != null) d[PathOf(t)] = s;
            }
        return d;
    }

    static string Describe(Transform t)
    {
        Text x = t.GetComponents<Text>().FirstOrDefault(c => c.enabled);
        InputField f = t.GetComponents<InputField>().FirstOrDefault();
        if (f != null) return "[input] " + f.text;
        if (x != null && !string.IsNullOrEmpty(x.text)) return x.text.Replace("\n", "\\n");
        return null;
    }

    static void Show(Transform under)
    {
        foreach (GameObject r in under != null ? new[] { under.gameObject } : Engine.Roots.ToArray())
            foreach (Transform t in Active(r.transform))
            {
                string s = Describe(t);
                string kind = t.GetComponents<Button>().Any() ? " [button]" : t.GetComponents<Toggle>().Any() ? " [toggle " + t.GetComponent<Toggle>().isOn + "]" : "";
                if (s != null || kind != "") Console.WriteLine(PathOf(t) + kind + (s != null ? ": " + s : ""));
            }
    }
}
