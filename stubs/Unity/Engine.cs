// Stand-in for the Unity engine's player loop (no Unity counterpart): the entry the host and tests use to build scenes,
// feed input and run frames; also the message dispatch, coroutines, Instantiate, destroys and triggers behind UnityEngine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static HashSet<KeyValuePair<Collider, Collider>> overlaps = new HashSet<KeyValuePair<Collider, Collider>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string pendingScene, sceneName = "";
        internal static int frame;
        static bool inFrame;
        static int building;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> prevHeld = new HashSet<KeyCode>();
        internal static bool mouseDown;
        static bool prevMouse;
        static Vector2? click;
        static string lastWindow;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        public static HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static bool MouseHeld;
        public static Vector2 MouseDelta;
        public static readonly List<GuiControl> Controls = new List<GuiControl>();
        public static readonly List<string> PageCalls = new List<string>();

        public static void Reset()
        {
            foreach (GameObject g in objects) Kill(g);
            foreach (GameObject g in prefabs) Kill(g);
            objects.Clear();
            prefabs.Clear();
            scenes.Clear();
            resources.Clear();
            pendingAwake.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            invokes.Clear();
            overlaps.Clear();
            pendingScene = null;
            sceneName = "";
            frame = 0;
            inFrame = false;
            building = 0;
            HeldKeys.Clear();
            prevHeld.Clear();
            keysDown.Clear();
            MouseHeld = mouseDown = prevMouse = false;
            MouseDelta = Vector2.zero;
            click = null;
            lastWindow = null;
            Controls.Clear();
            PageCalls.Clear();
            GUI.typed.Clear();
            GUIUtility.keyboardControl = 0;
            GUI.ResetState();
            Event.current = new Event { type = EventType.Repaint };
            PlayerPrefs.data.Clear();
            Time.timeD = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Screen.fullScreen = false;
            Playtomic.Reset();
            IdnetServer.Reset();
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
            foreach (Transform t in g.transform.children) Kill(t.gameObject);
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterResource(string path, Object prefab) { resources[path] = prefab; }

        public static GameObject MakePrefab(GameObject root)
        {
            Unscene(root);
            prefabs.Add(root);
            return root;
        }

        internal static void Unscene(GameObject g)
        {
            g.inScene = false;
            objects.Remove(g);
            pendingAwake.RemoveAll(c => c.go == g);
            foreach (Transform t in g.transform.children) Unscene(t.gameObject);
        }

        public static void LoadScene(string name) { DoLoad(name); }

        static void DoLoad(string name)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.dontDestroy) DestroyNow(g);
            sceneName = name;
            Action build;
            if (scenes.TryGetValue(name, out build))
            {
                building++;
                try { build(); }
                finally { building--; }
            }
            Flush();
        }

        public static bool Click(string caption)
        {
            GuiControl c = Controls.Find(x => x.Kind == "Button" && x.Text == caption) ?? Controls.Find(x => x.Text == caption);
            if (c == null) return false;
            click = c.Rect.center;
            return true;
        }

        public static bool Type(string label, string text)
        {
            for (int i = 0; i + 1 < Controls.Count; i++)
            {
                string k = Controls[i + 1].Kind;
                if (Controls[i].Kind == "Label" && Controls[i].Text == label && (k == "TextField" || k == "PasswordField" || k == "TextArea"))
                {
                    GUI.typed[label] = text;
                    GUIUtility.keyboardControl = i + 2;
                    return true;
                }
            }
            return false;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Live()) Send(b, "OnApplicationQuit", null);
        }

        /// <summary>
        /// Each Step sends Start and then Update, moves NavMeshAgents, and starts behaviours added
        /// during Update. It then fires triggers, resumes coroutines and Invokes, runs one OnGUI
        /// pass, and applies due destroys and a queued scene load. Unlike Unity, it never sends
        /// FixedUpdate or LateUpdate, and triggers come after Update rather than in a physics step
        /// before it.
        /// </summary>
        public static void Step(float seconds)
        {
            if (inFrame) throw new InvalidOperationException("Engine.Step called inside a frame");
            inFrame = true;
            frame++;
            try
            {
                Flush();
                Time.deltaTime = seconds * Time.timeScale;
                Time.timeD += Time.deltaTime;
                keysDown = new HashSet<KeyCode>(HeldKeys);
                keysDown.ExceptWith(prevHeld);
                prevHeld = new HashSet<KeyCode>(HeldKeys);
                mouseDown = MouseHeld && !prevMouse;
                prevMouse = MouseHeld;

                Starts();
                foreach (MonoBehaviour b in Live())
                    if (b.started && Runs(b)) Send(b, "Update", null);

                foreach (GameObject g in objects.ToArray())
                {
                    if (g.destroyed || !g.activeInHierarchy) continue;
                    foreach (Component c in g.comps.ToArray())
                    {
                        var a = c as NavMeshAgent;
                        if (a != null && a.enabled && !a.destroyed) a.Tick(Time.deltaTime);
                    }
                }
                Starts();
                Triggers();
                RunRoutines();
                RunGui();
                EndOfFrame();
            }
            finally
            {
                inFrame = false;
                MouseDelta = Vector2.zero;
            }
        }

        static void Starts()
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.started || !b.awoken || !Runs(b)) continue;
                b.started = true;
                Send(b, "Start", null);
            }
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy && !b.go.destroyed; }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps)
                {
                    var b = c as MonoBehaviour;
                    if (b != null && !b.destroyed) list.Add(b);
                }
            }
            return list;
        }

        internal static IEnumerable<Collider> AllColliders()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps.ToArray())
                {
                    var col = c as Collider;
                    if (col != null && col.Live) yield return col;
                }
            }
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static void Send(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, arg == null ? null : new[] { arg });
                var e = r as IEnumerator;
                var b = c as MonoBehaviour;
                // Any message whose method returns an IEnumerator becomes a coroutine here,
                // including Update and OnGUI. Unity refuses to run Update as a coroutine.
                if (e != null && b != null) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }

        // ---- awake / destroy ----

        internal static void Register(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
        }

        internal static void Added(Component c)
        {
            if (building > 0) pendingAwake.Add(c);
            else TryAwake(c);
        }

        static void Flush()
        {
            Component[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in list) TryAwake(c);
        }

        static void TryAwake(Component c)
        {
            if (c.awoken || c.destroyed || !c.go.inScene || c.go.destroyed || !c.go.activeInHierarchy) return;
            c.awoken = true;
            if (c is MonoBehaviour) Send(c, "Awake", null);
        }

        internal static void AwakeTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (building > 0) pendingAwake.Add(c);
                else TryAwake(c);
            }
            foreach (Transform t in g.transform.children.ToArray()) AwakeTree(t.gameObject);
        }

        internal static void QueueDestroy(Object obj, float t) { pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t)); }

        /// <summary>
        /// Destroying here sends no OnDisable or OnDestroy message, unlike Unity. Destroying a
        /// Transform is silently ignored.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var g = o as GameObject;
            if (g != null)
            {
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in g.comps) c.destroyed = true;
                g.destroyed = true;
                if (g.transform.m_Parent != null) g.transform.m_Parent.children.Remove(g.transform);
                objects.Remove(g);
                return;
            }
            var comp = o as Component;
            if (comp is Transform) return;
            o.destroyed = true;
            if (comp != null) comp.go.comps.Remove(comp);
        }

        static void EndOfFrame()
        {
            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.Value > Time.timeD + 1e-6) continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                DoLoad(s);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate: unsupported object " + original);
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = CopyTree(src, null, map, made);
            root.m_Name = src.m_Name + "(Clone)";
            root.transform.localPosition = position ?? src.transform.position;
            root.transform.localRotation = rotation ?? src.transform.rotation;
            foreach (var pair in map)
            {
                var c = pair.Key as Component;
                if (c != null && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            foreach (GameObject g in made) Register(g);
            AwakeTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var g = new GameObject(src.m_Name, false);
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            made.Add(g);
            if (parent != null)
            {
                g.transform.m_Parent = parent;
                parent.children.Add(g.transform);
                g.transform.localPosition = src.transform.localPosition;
                g.transform.localRotation = src.transform.localRotation;
            }
            g.transform.localScale = src.transform.localScale;
            foreach (Component c in src.comps)
                if (!(c is Transform) && !c.destroyed) map[c] = g.Attach(c.GetType());
            foreach (Transform t in src.transform.children) CopyTree(t.gameObject, g.transform, map, made);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v;
                    if (TryCopy(f.FieldType, f.GetValue(src), map, out v)) f.SetValue(dst, v);
                }
            }
        }

        static bool Plain(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || SerializableClass(t);
        }

        static bool SerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object, n;
            return o != null && map.TryGetValue(o, out n) ? n : v;
        }

        static bool TryCopy(Type ft, object v, Dictionary<Object, Object> map, out object copy)
        {
            copy = null;
            // A field of a [Serializable] class is copied by reference, so the clone shares that
            // object with its source. Unity's Instantiate gives the clone its own copy. Here only
            // UnityEngine.Object references that point inside the copied tree are remapped to the
            // new objects.
            if (Plain(ft))
            {
                copy = Remap(v, map);
                return true;
            }
            Type et = ft.IsArray ? ft.GetElementType()
                : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            if (et == null || !Plain(et)) return false;
            if (v == null) return true;
            var src = (IList)v;
            IList list = ft.IsArray ? Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(ft);
            for (int i = 0; i < src.Count; i++)
            {
                if (ft.IsArray) list[i] = Remap(src[i], map);
                else list.Add(Remap(src[i], map));
            }
            copy = list;
            return true;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(e);
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // Only WaitForSeconds, WWW and Coroutine are actually waited on. Any other yielded
                // value, including a WaitUntil or WaitForEndOfFrame, just resumes on the next
                // Step. Unity instead polls a WaitUntil's condition and resumes WaitForEndOfFrame
                // in the same frame.
                co.wait = y;
                co.lastFrame = frame;
                var w = y as WaitForSeconds;
                if (w != null) co.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForSeconds) return Time.timeD >= co.resumeAt - 1e-6;
            if (co.wait is WWW) return ((WWW)co.wait).isDone;
            if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
            return true;
        }

        internal static void StopRoutinesTree(GameObject g)
        {
            foreach (Coroutine co in routines) if (!co.owner.go.activeInHierarchy) co.done = true;
        }

        internal static void QueueInvoke(MonoBehaviour owner, string method, float t)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.timeD + t });
        }

        static void RunRoutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || co.owner.go.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
                else if (co.lastFrame < frame && Ready(co)) Advance(co);
            }
            routines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) invokes.Remove(i);
                else if (Time.timeD >= i.at - 1e-6)
                {
                    invokes.Remove(i);
                    Send(i.owner, i.method, null);
                }
            }
        }

        // ---- triggers ----

        static void Triggers()
        {
            // Pairs are tested only between a trigger and a CharacterController, or a non-trigger
            // collider whose object has a Rigidbody, on another object, and OnTriggerStay is never
            // sent. Unity also reports a trigger that has a Rigidbody touching a plain collider,
            // and it sends OnTriggerStay every physics step.
            var movers = new List<Collider>();
            var triggers = new List<Collider>();
            foreach (Collider c in AllColliders())
            {
                if (c.isTrigger) triggers.Add(c);
                else if (c is CharacterController || c.go.GetComponent<Rigidbody>() != null) movers.Add(c);
            }
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider m in movers)
                foreach (Collider t in triggers)
                    if (m.go != t.go && Physics.Overlap(m, t)) now.Add(new KeyValuePair<Collider, Collider>(m, t));
            HashSet<KeyValuePair<Collider, Collider>> before = overlaps;
            overlaps = now;
            foreach (var p in now)
                if (!before.Contains(p)) Contact(p, "OnTriggerEnter");
            foreach (var p in before)
                if (!now.Contains(p)) Contact(p, "OnTriggerExit");
        }

        static void Contact(KeyValuePair<Collider, Collider> p, string message)
        {
            Collider mover = p.Key, trigger = p.Value;
            if (mover.destroyed || trigger.destroyed || mover.go.destroyed || trigger.go.destroyed) return;
            SendAll(trigger.go, message, mover);
            SendAll(mover.go, message, trigger);
        }

        static void SendAll(GameObject g, string message, Collider other)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed && g.activeInHierarchy) Send(c, message, other);
        }

        // ---- GUI ----

        static bool Modifier(KeyCode k) { return k >= KeyCode.RightShift && k <= KeyCode.LeftCommand; }

        /// <summary>
        /// Behaviours get one OnGUI pass per Step with a single event. A newly pressed key beats a
        /// click, a non-modifier key beats a modifier, and the lower KeyCode wins among equals.
        /// Other keys pressed in the same Step are never delivered, and a click waits for a Step
        /// with no new key. Unity sends Layout and Repaint events plus one event per input.
        /// </summary>
        static void RunGui()
        {
            Controls.Clear();
            var e = new Event
            {
                shift = HeldKeys.Contains(KeyCode.LeftShift) || HeldKeys.Contains(KeyCode.RightShift),
                control = HeldKeys.Contains(KeyCode.LeftControl) || HeldKeys.Contains(KeyCode.RightControl),
                alt = HeldKeys.Contains(KeyCode.LeftAlt) || HeldKeys.Contains(KeyCode.RightAlt),
                command = HeldKeys.Contains(KeyCode.LeftCommand) || HeldKeys.Contains(KeyCode.RightCommand),
                type = EventType.Repaint
            };
            KeyCode key = KeyCode.None;
            foreach (KeyCode k in keysDown)
                if (key == KeyCode.None || (Modifier(key) && !Modifier(k)) || (Modifier(key) == Modifier(k) && k < key)) key = k;
            if (key != KeyCode.None)
            {
                e.type = EventType.KeyDown;
                e.keyCode = key;
            }
            else if (click != null)
            {
                e.type = EventType.MouseDown;
                e.mousePosition = click.Value;
                click = null;
            }
            Event.current = e;
            foreach (MonoBehaviour b in Live())
            {
                if (!b.awoken || !Runs(b)) continue;
                GUI.ResetState();
                Send(b, "OnGUI", null);
            }
            GUI.ResetState();
            GuiControl box = Controls.Find(c => c.Kind == "Box");
            string window = box == null ? null : box.Text;
            if (window != lastWindow)
            {
                GUI.typed.Clear();
                GUIUtility.keyboardControl = 0;
            }
            lastWindow = window;
        }
    }
}
