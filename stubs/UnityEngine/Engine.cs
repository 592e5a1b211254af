// Stand-in for the Unity engine: the scene, the frame loop and the player's hooks (Engine), Time, Application, Debug.
//
// What a player (a console program, a test) uses:
//   Engine.scenes          scene name -> builder (null: no such scene). The builder makes the scene's objects;
//                          while it runs, AddComponent does not call Awake; afterwards Awake runs on every
//                          component of active objects, in creation order.
//   Engine.LoadLevel(name) destroys the old scene's objects and builds the named one, now.
//                          (Application.LoadLevel only asks for it; the switch happens at the end of the frame.)
//   Engine.Frame()         one frame: Time += 1/30 s; this frame's queued input; Start; physics (Physics.Step:
//                          trigger and collision messages); Update; animations and
//                          sounds advance (animation events); LateUpdate; each enabled camera's scripts get
//                          OnPreRender then OnPostRender; OnGUI once per GUI event (Layout, each
//                          input event, Repaint); deferred Destroy; the pending level switch.
//   Input queue            Engine.Click(x, y) (button down this frame, up the next), MouseDown(x, y),
//                          MouseMove(x, y) (a drag while the button is held), MouseUp(), Key(KeyCode) (down this
//                          frame, up the next), Type(text) (a KeyDown event whose text the focused text field gets).
//                          Points are GUI coordinates: top-left origin, 1024x768. Each call queues after the previous.
//   Engine.lastRepaint     the controls drawn in the last Repaint pass (GUIRecord: kind, rect, text, ...).
//   Engine.InputWindow(p)  the window id a click at p would go to (-1: none), from the current window order.
//   Engine.output          every report of the engine, one line each: "log: ", "warning: ", "error: " (Debug and
//                          exceptions of the game's scripts, which are reported once and do not stop the frame),
//                          "sound: CLIP" (AudioSource), "anim: OBJECT CLIP" (Animation).
//   Engine.quit            set by Application.Quit.
//   Elsewhere: PlayerPrefs.folder (where the prefs file lives), Resources.root (the Resources folder), Random.seed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Func<string, Action> scenes;
        public static TextWriter output = Console.Out;
        public static List<GUIRecord> lastRepaint = new List<GUIRecord>();
        public static bool quit;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static string loadedLevel = "", pendingLevel;
        static bool building;
        static List<Object> toDestroy = new List<Object>();
        static List<List<InputStep>> queue = new List<List<InputStep>>();
        static HashSet<string> reported = new HashSet<string>();

        internal class InputStep { public EventType type; public Vector2 point; public KeyCode key; public string text; }

        // ---- scene ----
        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void AddComponent(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.components.Add(c);
            components.Add(c);
            if (!building && go.active) Awake(c);
        }

        internal static void Activated(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToArray()) if (!c.awoken) Awake(c);
        }

        static void Awake(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
        }

        public static void LoadLevel(string name)
        {
            Action builder = scenes != null ? scenes(name) : null;
            pendingLevel = null;
            if (builder == null)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (Component c in components) c.destroyed = true;
            foreach (GameObject go in objects) go.destroyed = true;
            components.Clear();
            objects.Clear();
            toDestroy.Clear();
            GUI.Reset();
            Physics.Reset();
            loadedLevel = name;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (Component c in components.ToArray())
                if (!c.awoken && !c.destroyed && c.gameObject.active) Awake(c);
        }

        internal static bool CanLoad(string name) { return scenes != null && scenes(name) != null; }

        // ---- frame ----
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<Event> events = ApplyInput();

            Component[] all = components.ToArray();
            foreach (Component c in all)
            {
                if (c.started || c.destroyed || !c.awoken || !c.gameObject.active) continue;
                if (c is Behaviour && !((Behaviour)c).enabled) continue;
                c.started = true;
                c.EngineStart();
                Call(c, "Start");
            }
            Physics.Step(Time.deltaTime);
            all = components.ToArray();
            foreach (Component c in all) if (Runs(c)) Call(c, "Update");
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.active && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.EngineAdvance(Time.deltaTime);
            foreach (Component c in all) if (Runs(c)) Call(c, "LateUpdate");
            foreach (Component c in components.ToArray())
                if (c is Camera && !c.destroyed && c.gameObject.active && ((Camera)c).enabled)
                    foreach (string message in new[] { "OnPreRender", "OnPostRender" })
                        foreach (Component s in c.gameObject.components.ToArray()) if (Runs(s)) Call(s, message);

            GuiPass(new Event(EventType.Layout));
            foreach (Event e in events) GuiPass(e);
            GuiPass(new Event(EventType.Repaint));

            Object[] dying = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object o in dying) DestroyNow(o);
            if (pendingLevel != null) LoadLevel(pendingLevel);
        }

        static bool Runs(Component c)
        {
            return c is MonoBehaviour && c.started && !c.destroyed && c.gameObject.active && ((MonoBehaviour)c).enabled;
        }

        static void GuiPass(Event e)
        {
            EventType type = e.type;
            Event.current = e;
            GUI.BeginPass(e);
            foreach (Component c in components.ToArray())
            {
                if (!Runs(c) || Method(c.GetType(), "OnGUI") == null) continue;
                GUI.BeginOnGUI();
                Call(c, "OnGUI");
            }
            GUI.EndPass(type);
        }

        // ---- destroy ----
        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
                foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
                objects.Remove(go);
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                comp.gameObject.components.Remove(comp);
                components.Remove(comp);
            }
            obj.destroyed = true;
        }

        // An array of the type asked for, as Unity's (so that a cast to it works).
        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject)) { foreach (GameObject go in objects) if (go.active) found.Add(go); }
            else foreach (Component c in components) if (!c.destroyed && c.gameObject.active && type.IsInstanceOfType(c)) found.Add(c);
            Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }

        // ---- instantiate: the hierarchy is cloned, components by MemberwiseClone, and their fields that
        // point into the original hierarchy are pointed at the clone ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject srcGo = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (srcGo == null)
            {
                Object copy = original.Clone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> made = new List<Component>();
            GameObject clone = CloneTree(srcGo, map, made);
            clone.name = srcGo.name + "(Clone)";
            clone.transform.m_Parent = null;
            if (position.HasValue) clone.transform.localPosition = position.Value;
            if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
            foreach (Component c in made) Remap(c, map);
            if (!building) foreach (Component c in made) if (c.gameObject.active) Awake(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject go = (GameObject)src.Clone();
            go.components = new List<Component>();
            map[src] = go;
            Register(go);
            foreach (Component c in src.components)
            {
                Component cc = (Component)c.Clone();
                cc.m_GameObject = go;
                cc.awoken = cc.started = false;
                cc.EngineClone();
                go.components.Add(cc);
                components.Add(cc);
                made.Add(cc);
                map[c] = cc;
            }
            go.transform = (Transform)map[src.transform];
            foreach (Transform child in src.transform)
            {
                GameObject cg = CloneTree(child.gameObject, map, made);
                cg.transform.m_Parent = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "m_GameObject" || f.Name == "m_Parent" || f.Name == "children") continue;
                    Object v = f.GetValue(c) as Object;
                    Object to;
                    if ((object)v != null && map.TryGetValue(v, out to)) f.SetValue(c, to);
                }
        }

        // ---- reflection: Unity messages, SendMessage ----
        static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // The method of that name with the fewest parameters (0 or 1), private ones and those of base classes included.
        internal static MethodInfo Method(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (byName.TryGetValue(name, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
            byName[name] = m;
            return m;
        }

        static void Call(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Method(c.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { ReportException(e.InnerException); }
        }

        internal static void ReportException(Exception e)
        {
            string s = e.ToString();
            if (reported.Add(s)) Debug.LogError(s);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool broadcast)
        {
            if (!SendTo(go, name, value, broadcast) && !broadcast)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool SendTo(GameObject go, string name, object value, bool broadcast)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Method(c.GetType(), name);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object arg = value;
                if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
                Invoke(c, m, ps.Length == 0 ? null : new object[] { arg });
            }
            if (broadcast)
                foreach (Transform child in go.transform)
                    if (child.gameObject.active && SendTo(child.gameObject, name, value, true)) received = true;
            return received;
        }

        // A message that may have no receiver (physics).
        internal static void Notify(GameObject go, string name, object value)
        {
            if (!go.destroyed && go.active) SendTo(go, name, value, false);
        }

        internal static void CallOnAll(string name)
        {
            foreach (Component c in components.ToArray()) if (!c.destroyed) Call(c, name);
        }

        // ---- input ----
        public static void Click(float x, float y)
        {
            Queue(new InputStep { type = EventType.MouseDown, point = new Vector2(x, y) });
            Queue(new InputStep { type = EventType.MouseUp, point = new Vector2(x, y) });
        }
        public static void MouseDown(float x, float y) { Queue(new InputStep { type = EventType.MouseDown, point = new Vector2(x, y) }); }
        public static void MouseMove(float x, float y) { Queue(new InputStep { type = EventType.MouseDrag, point = new Vector2(x, y) }); }
        public static void MouseUp() { Queue(new InputStep { type = EventType.MouseUp, point = new Vector2(float.NaN, 0) }); }
        public static void Key(KeyCode key)
        {
            Queue(new InputStep { type = EventType.KeyDown, key = key });
            Queue(new InputStep { type = EventType.KeyUp, key = key });
        }
        public static void Type(string text) { Queue(new InputStep { type = EventType.KeyDown, text = text }); }
        public static bool inputPending { get { return queue.Count > 0; } }

        static void Queue(InputStep step) { queue.Add(new List<InputStep> { step }); }

        static List<Event> ApplyInput()
        {
            Input.NewFrame();
            List<Event> events = new List<Event>();
            if (queue.Count == 0) return events;
            foreach (InputStep s in queue[0])
            {
                if (s.type == EventType.MouseDown || s.type == EventType.MouseUp || s.type == EventType.MouseDrag)
                    Input.mouse = float.IsNaN(s.point.x) ? Input.mouse : s.point;
                Event e = new Event(s.type) { keyCode = s.key, typed = s.text };
                switch (s.type)
                {
                    case EventType.MouseDown: Input.SetButton(0, true); break;
                    case EventType.MouseUp: Input.SetButton(0, false); break;
                    case EventType.MouseDrag: if (!Input.GetMouseButton(0)) e = null; break;
                    case EventType.KeyUp: Input.KeyUp(s.key); break;
                }
                if (e != null) events.Add(e);
            }
            queue.RemoveAt(0);
            return events;
        }

        public static int InputWindow(Vector2 point) { return GUI.WindowAt(point); }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.CanLoad(levelName); }
        public static float GetStreamProgressForLevel(string levelName) { return Engine.CanLoad(levelName) ? 1f : 0f; }
        public static void Quit()
        {
            Engine.quit = true;
            Engine.CallOnAll("OnApplicationQuit");
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild;                    // false, as in a release player; the player may set it
        public static void Log(object message) { Engine.output.WriteLine("log: " + message); }
        public static void LogWarning(object message) { Engine.output.WriteLine("warning: " + message); }
        public static void LogError(object message) { Engine.output.WriteLine("error: " + message); }
    }
}
