// The host's commands: turns one typed line into keyboard/mouse input and frames, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Turns one text command at a time into game input and simulated time, and prints the game's
    /// state as text. Key and mouse commands add entries to Engine.HeldKeys or set
    /// Engine.MouseHeld, run frames, then release them and run one more frame so the game sees the
    /// key or button go up. Most frames pass through Step, which first turns the player toward
    /// aimTarget when one is set. aimTarget is the state that aim, turn, go, load and Step share.
    /// Go calls Engine.Step itself so its own steering is not overridden. Screen builds the report
    /// from the Player's components, Scenes.Monsters, the Idnet window and any new Engine.PageCalls
    /// entries, and the caller reads Quit after the quit command.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Length of every simulated frame in seconds; Wait turns seconds into frames with it, so 1
        /// s is 20 frames.
        /// </summary>
        public const float Frame = 0.05f;
        /// <summary>
        /// Limit in simulated seconds for a go walk, and the default limit for wait NAME.
        /// </summary>
        const float WalkTimeout = 60f;

        /// <summary>
        /// Count of Engine.PageCalls entries Screen has already printed, so each page call is
        /// reported once.
        /// </summary>
        int pageCallsShown;
        /// <summary>
        /// The object the view is kept on before each Step; null means no automatic aiming. Turn,
        /// aim off, go and load clear it, and Step clears it when the object becomes inactive.
        /// </summary>
        Transform aimTarget;
        public bool Quit { get; private set; }

        /// <summary>
        /// Numbers are parsed and printed with the invariant culture, so 0.5 reads the same under
        /// any system locale.
        /// </summary>
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>Runs one command; returns a message (empty when all went well).</summary>
        public string Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # count as comments and return the empty success
            // message.
            if (line.Length == 0 || line.StartsWith("#")) return "";
            int space = line.IndexOf(' ');
            // The first word, lower-cased, picks the command; rest keeps the untouched text after
            // it for the commands that take free text (aim, gui, type, idnet, load).
            string cmd = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            // Runs of spaces collapse, so "press  w   a" gives the two arguments w and a.
            string[] args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Any exception, such as float.Parse failing on a bad number or a throw from the
            // game's own scripts, becomes an error message instead of ending the host.
            try
            {
                switch (cmd)
                {
                    case "wait":
                        float ignored;
                        // The first argument picks the form: a number means seconds (wait 2 runs
                        // 40 frames), anything else is an object name with an optional limit that
                        // defaults to WalkTimeout. With no argument it waits 1 s.
                        return args.Length > 0 && !float.TryParse(args[0], NumberStyles.Float, inv, out ignored) ? WaitFor(args[0], Num(args, 1, WalkTimeout)) : Wait(Num(args, 0, 1));
                    case "press": return Press(args);
                    case "hold": return Hold(args);
                    // Holding for Frame seconds is exactly one pressed frame, followed by one
                    // released frame in Mouse.
                    case "click": Mouse(Frame); return "";
                    case "fire": Mouse(Num(args, 0, 1)); return "";
                    // The aim target is dropped first, otherwise the Step that follows would turn
                    // the player straight back toward it.
                    case "turn": aimTarget = null; Turn(Num(args, 0, 0)); Step(); return "";
                    case "aim": return Aim(rest);
                    case "go": return Go(args);
                    case "gui": return Gui(rest);
                    case "type": return TypeText(rest);
                    case "idnet": return IdnetCall(rest);
                    case "load": return Load(rest);
                    case "quit": Quit = true; return "";
                    case "help": return Help;
                }
            }
            catch (Exception e)
            {
                return "error: " + e.Message;
            }
            // Reached only when no case matched the command word.
            return "unknown command: " + cmd;
        }

        /// <summary>
        /// Returned by help; keep it in step with the cases of Run and the names Key accepts.
        /// </summary>
        const string Help =
            "wait S | wait NAME [S] | press K [K..] | hold K[+K] S | click | fire S | turn DEG | aim NAME[/CHILD] | aim off\n" +
            "go NAME [DIST] | gui CAPTION | type LABEL TEXT | idnet login|register|leaderboard|achievements|profile|logout|close\n" +
            "load SCENE | quit   (keys: w a s d shift ctrl alt cmd enter keypadenter esc space tab up down left right, letters, digits)";

        static float Num(string[] args, int i, float fallback)
        {
            // A missing argument gives the fallback; an argument that is not a number throws, and
            // Run reports that as an error.
            return args.Length > i ? float.Parse(args[i], inv) : fallback;
        }

        // ---------------------------------------------------------------- frames and input

        /// <summary>One frame of 0.05 s; keeps the aim on the aimed object.</summary>
        public void Step()
        {
            // An aim target that has become inactive is dropped before it is used.
            if (aimTarget != null && !aimTarget.gameObject.activeInHierarchy) aimTarget = null;
            if (aimTarget != null) LookAt(AimPoint(aimTarget));
            Engine.Step(Frame);
        }

        public string Wait(float seconds)
        {
            // Rounds to the nearest whole frame with at least one: 0.25 s gives 5 frames, 0.07 s
            // gives 1 (1.4 rounds down) and 0 s still gives 1.
            int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
            for (int i = 0; i < frames; i++) Step();
            return "";
        }

        /// <summary>Runs frames until the named object is there (active), at most the given seconds.</summary>
        string WaitFor(string name, float seconds)
        {
            // The object is checked before each frame, so one already present returns at once with
            // no frame run; time counts simulated seconds, not wall time.
            for (float time = 0; FindNamed(name) == null; time += Frame)
            {
                // Gives up once the simulated time reaches the limit, after about 20 frames for a
                // limit of 1 s.
                if (time >= seconds) return "no " + name + " after " + seconds.ToString(inv) + " s";
                Step();
            }
            return "";
        }

        string Press(string[] names)
        {
            var keys = new List<KeyCode>();
            // Each argument may join keys with +, so "press ctrl+s tab" presses three keys
            // together; every name is checked before any key goes down, so a bad name changes
            // nothing.
            foreach (string n in names)
            {
                foreach (string part in n.Split('+'))
                {
                    KeyCode k;
                    if (!Key(part, out k)) return "unknown key: " + part;
                    keys.Add(k);
                }
            }
            // The keys are down for exactly one frame and up for the next, so the game gets one
            // down frame and one up frame.
            foreach (KeyCode k in keys) Engine.HeldKeys.Add(k);
            Step();
            foreach (KeyCode k in keys) Engine.HeldKeys.Remove(k);
            Step();
            return "";
        }

        string Hold(string[] args)
        {
            // With no arguments the usage line is the message.
            if (args.Length == 0) return "hold KEY[+KEY] SECONDS";
            var keys = new List<KeyCode>();
            foreach (string part in args[0].Split('+'))
            {
                KeyCode k;
                if (!Key(part, out k)) return "unknown key: " + part;
                keys.Add(k);
            }
            // Seconds default to 1; Wait keeps the keys down for that many frames, and the Step
            // after the release lets the game see them go up.
            float seconds = Num(args, 1, 1);
            foreach (KeyCode k in keys) Engine.HeldKeys.Add(k);
            Wait(seconds);
            foreach (KeyCode k in keys) Engine.HeldKeys.Remove(k);
            Step();
            return "";
        }

        void Mouse(float seconds)
        {
            // Used by click and fire: the button stays down for the given seconds, then one
            // released frame follows.
            Engine.MouseHeld = true;
            Wait(seconds);
            Engine.MouseHeld = false;
            Step();
        }

        /// <summary>
        /// Names for keys other than single letters and digits; Key lower-cases before the lookup,
        /// so Shift and SHIFT match too.
        /// </summary>
        static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>
        {
            { "shift", KeyCode.LeftShift }, { "ctrl", KeyCode.LeftControl }, { "alt", KeyCode.LeftAlt },
            { "cmd", KeyCode.LeftCommand }, { "enter", KeyCode.Return }, { "return", KeyCode.Return },
            { "keypadenter", KeyCode.KeypadEnter }, { "esc", KeyCode.Escape }, { "escape", KeyCode.Escape },
            { "space", KeyCode.Space }, { "tab", KeyCode.Tab }, { "backspace", KeyCode.Backspace },
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }
        };

        static bool Key(string name, out KeyCode key)
        {
            name = name.ToLowerInvariant();
            if (keyNames.TryGetValue(name, out key)) return true;
            // Letters and digits map by offset from KeyCode.A and KeyCode.Alpha0, whose values run
            // in order: "c" gives KeyCode.A + 2, which is KeyCode.C.
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') { key = KeyCode.A + (name[0] - 'a'); return true; }
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') { key = KeyCode.Alpha0 + (name[0] - '0'); return true; }
            return false;
        }

        // ---------------------------------------------------------------- looking and walking

        static GameObject PlayerObject() { return GameObject.Find("Player"); }

        /// <summary>
        /// Looks the camera object up by name on every call; returns null when the scene has none.
        /// </summary>
        static Transform Camera()
        {
            GameObject cam = GameObject.Find("FirstPersonCharacter");
            return cam != null ? cam.transform : null;
        }

        /// <summary>Turns the player's body by yaw degrees (right positive).</summary>
        static void Turn(float yaw)
        {
            GameObject p = PlayerObject();
            // Only yaw is kept: the new angle is the old y angle plus the argument, and any pitch
            // or roll on the body is dropped.
            if (p != null) p.transform.rotation = Quaternion.Euler(0, p.transform.eulerAngles.y + yaw, 0);
        }

        /// <summary>
        /// The aim is split: the body turns about y toward the point and the camera alone pitches,
        /// with its local yaw and roll set to zero.
        /// </summary>
        static void LookAt(Vector3 point)
        {
            GameObject p = PlayerObject();
            Transform cam = Camera();
            if (p == null || cam == null) return;
            Vector3 d = point - cam.position;
            // Example: a point 3 m ahead and 3 m above the camera gives flat 3, yaw 0 and pitch
            // -45, and a negative x angle in Unity tilts the view up.
            float flat = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, flat) * 180 / Math.PI);
            p.transform.rotation = Quaternion.Euler(0, yaw, 0);
            cam.localRotation = Quaternion.Euler(pitch, 0, 0);
        }

        /// <summary>Finds an active object by name, or "Parent/Child" for a child (e.g. Murloc_1/Head).</summary>
        public static Transform FindNamed(string name)
        {
            // GameObject.Find resolves only the first segment, among active objects; each later
            // segment goes through Transform.Find one level down, and a missing child at any level
            // gives null.
            string[] parts = name.Split('/');
            GameObject go = GameObject.Find(parts[0]);
            if (go == null) return null;
            Transform t = go.transform;
            for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
            return t;
        }

        /// <summary>The centre of the first solid collider on the object or below it (a monster's Body), else its position.</summary>
        static Vector3 AimPoint(Transform t)
        {
            // Breadth-first search from the object through its children, so the solid collider
            // nearest the top of the hierarchy wins; trigger and disabled colliders are passed
            // over.
            var todo = new Queue<Transform>();
            todo.Enqueue(t);
            while (todo.Count > 0)
            {
                Transform x = todo.Dequeue();
                Collider c = x.GetComponent<Collider>();
                if (c != null && !c.isTrigger && c.enabled)
                {
                    BoxCollider box = c as BoxCollider;
                    // Only a BoxCollider's centre offset is used; any other collider type aims at
                    // its object's origin.
                    return x.TransformPoint(box != null ? box.center : Vector3.zero);
                }
                for (int i = 0; i < x.childCount; i++) todo.Enqueue(x.GetChild(i));
            }
            return t.position;
        }

        string Aim(string name)
        {
            // aim with no name or with off clears the target without running a frame.
            if (name == "off" || name.Length == 0) { aimTarget = null; return ""; }
            Transform t = FindNamed(name);
            if (t == null) return "nothing named " + name;
            aimTarget = t;
            // One frame runs so the view has turned before the next command or Screen.
            Step();
            return "";
        }

        /// <summary>Walks (holding W, facing the object) until within reach, stopped (dialog, pause, death) or the object is gone.</summary>
        string Go(string[] args)
        {
            if (args.Length == 0) return "go NAME [DISTANCE]";
            Transform t = FindNamed(args[0]);
            if (t == null) return "nothing named " + args[0];
            GameObject p = PlayerObject();
            if (p == null) return "no player in this scene";
            // The default reach is 1.5 m for objects with a NavMeshAgent (every monster Scenes.Mob
            // builds has one) and 0.3 m otherwise; a second argument overrides it.
            float reach = Num(args, 1, t.GetComponent<NavMeshAgent>() != null ? 1.5f : 0.3f);
            aimTarget = null;
            // Aiming is switched off and the camera levelled, so only the body's rotation steers
            // the walk.
            if (Camera() != null) Camera().localRotation = Quaternion.identity;
            // The scene name is stored so a scene change during the walk can be noticed.
            string result = "", scene = SceneManager.GetActiveScene().name;
            Engine.HeldKeys.Add(KeyCode.W);
            for (float time = 0; ; time += Frame)
            {
                // A target that is destroyed or switched off, such as a pickup taken on arrival,
                // ends the walk with no message.
                if (!t || !t.gameObject.activeInHierarchy) break;
                Vector3 d = t.position - p.transform.position;
                // Only horizontal distance counts, so a target raised above the ground can still
                // be reached.
                d.y = 0;
                if (d.magnitude <= reach) break;
                if (time > WalkTimeout) { result = "still " + d.magnitude.ToString("F1", inv) + " m away"; break; }
                // The body is turned toward the target before every frame, so the player walks
                // straight at it while W is down.
                p.transform.rotation = Quaternion.LookRotation(d);
                Vector3 before = p.transform.position;
                Engine.Step(Frame);
                // A scene change ends the walk with no message and no extra frame, since t and p
                // were found in the old scene.
                if (SceneManager.GetActiveScene().name != scene)
                {
                    Engine.HeldKeys.Remove(KeyCode.W);
                    return "";
                }
                // Moving less than 0.1 mm in one frame (1e-8 is 0.0001 squared) counts as being
                // stopped, for example by a dialog, the pause or death.
                if ((p.transform.position - before).sqrMagnitude < 1e-8f) { result = "stopped"; break; }
            }
            // W is released on every exit that reaches here, followed by one frame so the game
            // sees the key go up.
            Engine.HeldKeys.Remove(KeyCode.W);
            Engine.Step(Frame);
            return result;
        }

        // ---------------------------------------------------------------- the id.net window and scenes

        string Gui(string caption)
        {
            // After a click that Engine.Click reports as done, a quarter second (5 frames) runs so
            // the window can react.
            if (!Engine.Click(caption)) return "no control " + caption;
            Wait(0.25f);
            return "";
        }

        string TypeText(string rest)
        {
            string label, text;
            // A label in double quotes may contain spaces: type "User name" bob gives label User
            // name and text bob. Otherwise the label is the first word and the text is everything
            // after it, inner spaces kept.
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                // A quote that is never closed gives the usage line.
                if (end < 0) return "type LABEL TEXT";
                label = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1).Trim();
            }
            else
            {
                int space = rest.IndexOf(' ');
                label = space < 0 ? rest : rest.Substring(0, space);
                text = space < 0 ? "" : rest.Substring(space + 1);
            }
            if (!Engine.Type(label, text)) return "no field after label " + label;
            Step();
            return "";
        }

        /// <summary>Calls an id.net window the game itself never opens, as a menu button would.</summary>
        string IdnetCall(string what)
        {
            // Matched without regard to case against the Idnet singleton's calls; after each call
            // 5 frames run.
            switch (what.ToLowerInvariant())
            {
                case "login": Idnet.I.Login(); break;
                case "register": Idnet.I.Register(); break;
                case "leaderboard": Idnet.I.Leaderboard(); break;
                case "achievements": Idnet.I.ListAchievements(); break;
                case "profile": Idnet.I.Profile(); break;
                case "logout": Idnet.I.Logout(); break;
                case "close": Idnet.I.CloseGui(); break;
                default: return "idnet login|register|leaderboard|achievements|profile|logout|close";
            }
            Wait(0.25f);
            return "";
        }

        /// <summary>Loads a scene as if the game had started there (time scale back to 1).</summary>
        string Load(string scene)
        {
            // The aim target is cleared because it belongs to the old scene, and the time scale is
            // reset so a scene loaded after time was stopped still runs.
            aimTarget = null;
            Time.timeScale = 1;
            Engine.LoadScene(scene);
            Step();
            return "";
        }

        // ---------------------------------------------------------------- the screen

        static readonly string[] weaponNames = { "none", "knife", "pistol", "shotgun", "machine gun" };

        /// <summary>
        /// Builds the report in order: scene and clock, then the player's line with quest, dialog
        /// and status lines, nearby monsters, the Idnet window and new page calls. Trailing
        /// newlines are trimmed.
        /// </summary>
        public string Screen()
        {
            var s = new StringBuilder();
            s.Append("=== ").Append(SceneManager.GetActiveScene().name).Append("   t=").Append(Time.time.ToString("F1", inv)).Append(" s");
            if (Time.timeScale == 0) s.Append("   (time stopped)");
            s.AppendLine();

            GameObject p = PlayerObject();
            Player player = p != null ? p.GetComponent<Player>() : null;
            if (player != null)
            {
                Vector3 pos = p.transform.position;
                s.Append("HP ").Append(player.hp);
                // numbers_gun indexes weaponNames, 0 none through 4 machine gun; values past the
                // table show ?.
                s.Append(" | weapon ").Append(player.numbers_gun < weaponNames.Length ? weaponNames[player.numbers_gun] : "?");
                // For the three firearms the ammo shows as magazine/spare, such as 8/16.
                if (player.numbers_gun == 2) s.Append(" ").Append(player.magazin_colt_m1911).Append("/").Append(player.spare_cartridges_colt_m1911);
                if (player.numbers_gun == 3) s.Append(" ").Append(player.magazin_shot_gun).Append("/").Append(player.spare_cartridges_shot_gun);
                if (player.numbers_gun == 4) s.Append(" ").Append(player.magazin_machine_gun).Append("/").Append(player.spare_cartridges_machine_gun);
                if (player.change_gun) s.Append(" (busy)");
                // The crosshair's current x scale, with two decimals.
                s.Append(" | crosshair ").Append(player.aim_image.transform.localScale.x.ToString("F2", inv));
                var owned = new List<string>();
                if (player.knife_bool) owned.Add("1 knife");
                if (player.pistol_bool) owned.Add("2 pistol");
                if (player.shotgun_bool) owned.Add("3 shotgun");
                if (player.machine_bool) owned.Add("4 machine gun");
                s.Append(" | owned: ").Append(owned.Count == 0 ? "-" : string.Join(", ", owned));
                s.Append(" | at (").Append(pos.x.ToString("F1", inv)).Append(", ").Append(pos.z.ToString("F1", inv))
                    .Append(") facing ").Append(Math.Round(p.transform.eulerAngles.y)).AppendLine();
                s.Append("Quest: ").AppendLine(player.GetComponent<s_event1>().text_zadanie.text);
                s_event1 ev = player.GetComponent<s_event1>();
                if (ev.go_canvas != null && ev.go_canvas.activeSelf) s.Append("Dialog: ").AppendLine(ev.dialog.text.Replace("\n", " "));
                // The blood overlay is reported only while the player is not dead, so a death
                // shows DEAD on its own.
                if (player.Blood_Canvas != null && player.Blood_Canvas.activeSelf && !player.Die_Canvas.activeSelf) s.AppendLine("(hit: blood on the screen)");
                if (player.Die_Canvas != null && player.Die_Canvas.activeSelf) s.AppendLine("DEAD");
                if (player.canvas_pause != null && player.canvas_pause.pause) s.AppendLine("PAUSED");
                Monsters(s, pos);
            }
            else if (player == null && GameObject.Find("Canvas_Pause") == null)
            {
                // Reached only when there is no Player and no Canvas_Pause; the Menu scene is
                // named, any other scene gets the general message.
                s.AppendLine(SceneManager.GetActiveScene().name == "Menu" ? "(the main menu)" : "(no player in this scene)");
            }
            // The loop after this call advances pageCallsShown, so each Engine.PageCalls entry is
            // printed by a single Screen call.
            IdnetWindow(s);
            while (pageCallsShown < Engine.PageCalls.Count) s.Append("Page call: ").AppendLine(Engine.PageCalls[pageCallsShown++]);
            return s.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// Lists each active monster of Scenes.Monsters within 30 m horizontally of pos, with
        /// distance and state; destroyed and inactive entries are skipped.
        /// </summary>
        static void Monsters(StringBuilder s, Vector3 pos)
        {
            var near = new List<string>();
            foreach (GameObject m in Scenes.Monsters)
            {
                if (!m || !m.activeInHierarchy) continue;
                Vector3 d = m.transform.position - pos;
                d.y = 0;
                if (d.magnitude > 30) continue;
                near.Add(m.name + " " + d.magnitude.ToString("F1", inv) + " m " + MonsterState(m));
            }
            if (near.Count > 0) s.Append("Monsters: ").AppendLine(string.Join("; ", near));
        }

        /// <summary>hp and awake/asleep/dead of a monster, read from its Mob_* script.</summary>
        public static string MonsterState(GameObject m)
        {
            MonoBehaviour mob = null;
            // When several Mob_* scripts are on the object the last in this list wins; with none
            // the monster is reported as dead.
            foreach (MonoBehaviour b in new MonoBehaviour[]
            {
                m.GetComponent<Mob_Murloc>(), m.GetComponent<Mob_close_combat>(), m.GetComponent<Mob_Fire_Shot_Gun>(),
                m.GetComponent<Mob_Iguana>(), m.GetComponent<Mob_Orge_Bita>(), m.GetComponent<Mob_Warrior_Orge>(),
                m.GetComponent<Mob_Ogre_Shaman>(), m.GetComponent<Mob_Succubus>()
            })
            {
                if (b != null) mob = b;
            }
            Animator anim = m.GetComponent<Animator>();
            if (mob == null) return "dead";
            // The fields are read by name through Field, so the chosen Mob_* class must have
            // public instance fields hp, hp_max, Dead, activ and player_is_trigger; a missing one
            // makes Field throw.
            int hp = Convert.ToInt32(Field(mob, "hp"));
            int max = Convert.ToInt32(Field(mob, "hp_max"));
            // Dead comes first: the Dead flag, hp at or below 0, or a disabled Animator. Otherwise
            // activ or player_is_trigger means awake, and anything else is asleep.
            string state = (bool)Field(mob, "Dead") || hp <= 0 || !anim.enabled ? "dead"
                : (bool)Field(mob, "activ") || (bool)Field(mob, "player_is_trigger") ? "awake" : "asleep";
            // A negative hp shows as 0, so an overkilled monster reads hp 0/60 dead.
            return "hp " + Math.Max(hp, 0) + "/" + max + " " + state;
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        static void IdnetWindow(StringBuilder s)
        {
            Idnet idnet = UnityEngine.Object.FindObjectOfType<Idnet>();
            // Nothing is printed when there is no Idnet object, no Gui, no active state, or when
            // the active state is the closed one.
            if (idnet == null || idnet.Gui == null || idnet.Gui.Cfsm.ActiveState == null) return;
            if (idnet.Gui.Cfsm.ActiveState is IdnetGui.ClosedState) return;
            s.Append("id.net window: ").Append(idnet.Gui.Cfsm.ActiveState.Title);
            if (!string.IsNullOrEmpty(idnet.Gui.StatusText)) s.Append(" | status: ").Append(idnet.Gui.StatusText);
            s.AppendLine();
            foreach (GuiControl c in Engine.Controls)
            {
                // DrawTexture controls and boxes without text are left out of the list.
                if (c.Kind == "DrawTexture" || (c.Kind == "Box" && string.IsNullOrEmpty(c.Text))) continue;
                s.Append("  [").Append(c.Kind).Append("] ").Append(c.Text);
                // Password values show one * per character, so secret prints as ******.
                if (c.Value != null) s.Append(" = \"").Append(c.Kind == "PasswordField" ? new string('*', c.Value.Length) : c.Value).Append("\"");
                if (!c.Enabled) s.Append(" (disabled)");
                s.AppendLine();
            }
        }
    }
}
