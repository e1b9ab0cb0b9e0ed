// The host's part of Unity: the prefabs and the scenes Level1..Level4, Preloader and Menu, built in code
// with the fewest objects that let the game's jobs run, their fields set as the game's scenes set them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

namespace Host
{
    /// <summary>
    /// Builds the game's scenes in code for the host. Register makes every shared prefab first,
    /// then hands one builder per scene name to Engine.RegisterScene. Each level builder begins
    /// with Rig, which clears Monsters, builds the HUD, canvases and player, and stores the player,
    /// blood canvas and quest text in static fields. The level then places quest points, pickups,
    /// doors and monsters; Mob and Pickup read those statics, so Rig must come first. Game scripts
    /// are wired by direct field assignment, or through the reflection helper Set for the eight
    /// Mob_* classes, whose type is chosen at run time by Kind, the index into the parallel
    /// per-monster tables.
    /// </summary>
    public enum Kind { Murloc, CloseCombat, ShotGun, Iguana, OgreBita, OgreWarrior, OgreShaman, Succubus }

    public static class Scenes
    {
        /// <summary>
        /// Assigned to the app_id field of the Dont_destroy prefab.
        /// </summary>
        public const string AppId = "5a0c8d5e6b7a2c0011a1b2c3";

        /// <summary>The monsters of the scene last built (for the screen and the tests).</summary>
        public static readonly List<GameObject> Monsters = new List<GameObject>();

        /// <summary>
        /// mobTypes, partFlags, triggerFlags, mobHp and mobSpeed are parallel tables indexed by
        /// (int)Kind, so their order must follow the enum: index 4 is OgreBita, with Mob_Orge_Bita,
        /// 150 hp and speed 2.
        /// </summary>
        static readonly Type[] mobTypes =
        {
            typeof(Mob_Murloc), typeof(Mob_close_combat), typeof(Mob_Fire_Shot_Gun), typeof(Mob_Iguana),
            typeof(Mob_Orge_Bita), typeof(Mob_Warrior_Orge), typeof(Mob_Ogre_Shaman), typeof(Mob_Succubus)
        };
        static readonly string[] partFlags =
            { "mob_murloc", "mob_close_combat", "mob_shot_gun", "mob_iguana", "mob_orge_bita", "mob_orge_warrior", "mob_orge_shaman", "mob_succubus" };
        /// <summary>
        /// Differs from partFlags only in the Iguana entry's capital I; Set ignores names it cannot
        /// find, so a wrong spelling would leave the flag unset without any error.
        /// </summary>
        static readonly string[] triggerFlags =
            { "mob_murloc", "mob_close_combat", "mob_shot_gun", "mob_Iguana", "mob_orge_bita", "mob_orge_warrior", "mob_orge_shaman", "mob_succubus" };
        /// <summary>
        /// Hit points per Kind; Mob writes each value to both hp and hp_max.
        /// </summary>
        static readonly int[] mobHp = { 60, 80, 100, 100, 150, 150, 120, 120 };
        /// <summary>
        /// Speed per Kind; Mob uses it for the NavMeshAgent and speed_step, and twice the value for
        /// speed_run, so a Succubus runs at 8.
        /// </summary>
        static readonly int[] mobSpeed = { 3, 3, 3, 3, 2, 2, 2, 4 };

        // prefabs, made once by Register
        static Transform dontDestroy, metalHit, playerHit, shotFire, soldierHit, kletkaSound;
        static GameObject pickupSound, bullet;
        static Transform[] bloodHoles, bloodSplatters, particBlood;
        static AudioClip[] mobSounds, playerSounds;

        // the rig of the level being built
        static GameObject player, bloodCanvas;
        /// <summary>
        /// The quest label of the rig being built; Pickup and Level1/Level2 hand it on, so they
        /// must run after Rig.
        /// </summary>
        static Text questText;

        /// <summary>Makes the prefabs and registers the scene builders and the Idnet resource.</summary>
        public static void Register()
        {
            // Prefabs runs first so every prefab field is set before any builder can run.
            Prefabs();
            Engine.RegisterScene("Level1", Level1);
            Engine.RegisterScene("Level2", Level2);
            Engine.RegisterScene("Level3", Level3);
            Engine.RegisterScene("Level4", Level4);
            Engine.RegisterScene("Preloader", PreloaderScene);
            Engine.RegisterScene("Menu", MenuScene);
        }

        static void Prefabs()
        {
            GameObject go = Prefab("Dont_destroy");
            go.AddComponent<Dont_destroy>().app_id = AppId;
            dontDestroy = go.transform;

            // The Idnet prefab carries its IdnetGui, linked through idnet.Gui, which
            // Commands.IdnetWindow reads. Every texture, font, skin and style field of the GUI is
            // given an object here.
            go = Prefab("Idnet");
            Idnet idnet = go.AddComponent<Idnet>();
            IdnetGui gui = go.AddComponent<IdnetGui>();
            idnet.Gui = gui;
            gui.BluePixel = Tex("blue", 1, 1);
            gui.CloseButtonTexture = Tex("close", 24, 24);
            gui.CompanyLogo = Tex("id.net logo", 96, 32);
            gui.GreenPixel = Tex("green", 1, 1);
            gui.GreyPixel = Tex("grey", 1, 1);
            gui.LeftArrow = Tex("<", 16, 16);
            gui.LoadingImage = Tex("loading", 32, 32);
            gui.RightArrow = Tex(">", 16, 16);
            gui.Font = new Font();
            gui.Skin = new GUISkin();
            gui.loginButStyle = new GUIStyle();
            gui.registerButStyle = new GUIStyle();
            gui.linkStyle = new GUIStyle();
            gui.responseStyle = new GUIStyle();
            gui.leaderboardeStyle = new GUIStyle();
            gui.leaderboardelinkStyle = new GUIStyle();
            gui.modeButtonStyle = new GUIStyle();
            // Registered with Engine as the resource named Idnet.
            Engine.RegisterResource("Idnet", go);

            // The blood effects come in pairs of prefabs; Rig gives each array to the Player.
            bloodHoles = new[] { Prefab("BloodHole1").transform, Prefab("BloodHole2").transform };
            bloodSplatters = new[] { Prefab("BloodSplatter1").transform, Prefab("BloodSplatter2").transform };
            particBlood = new[] { Prefab("partic_blood1").transform, Prefab("partic_blood2").transform };
            metalHit = Prefab("metalHit").transform;
            playerHit = Prefab("playerHit").transform;
            pickupSound = SoundPrefab("Audio_weapon_pickup");
            shotFire = SoundPrefab("Audio_shot_gun_fire").transform;
            soldierHit = SoundPrefab("Audio_soldier_hit_02").transform;
            kletkaSound = SoundPrefab("Audio_open_kletka").transform;
            bullet = Prefab("Bullet");

            // mobSounds goes to every monster's sounds field and playerSounds to the player's
            // Audio_Sounds_Manager, each in the order listed here.
            mobSounds = Clips("mob_idle", "mob_kick", "mob_die", "mob_damage", "mob_attack");
            playerSounds = Clips("pistol_shot", "knife_get", "gun_ready", "reload", "weapon_change",
                "empty_click", "knife_swing", "knife_hit", "knife_miss", "shotgun_shot");
        }

        static GameObject Prefab(string name)
        {
            // Each prefab is a new GameObject passed to Engine.MakePrefab.
            var go = new GameObject(name);
            Engine.MakePrefab(go);
            return go;
        }

        static GameObject SoundPrefab(string name)
        {
            GameObject go = Prefab(name);
            go.AddComponent<AudioSource>();
            return go;
        }

        static Texture2D Tex(string name, int w, int h)
        {
            var t = new Texture2D(w, h);
            t.name = name;
            return t;
        }

        static AudioClip[] Clips(params string[] names)
        {
            var clips = new AudioClip[names.Length];
            // One clip per name, in the same order as the names.
            for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip(names[i]);
            return clips;
        }

        // ---------------------------------------------------------------- helpers

        static GameObject Obj(string name, GameObject parent, float x, float y, float z)
        {
            var go = new GameObject(name);
            // With worldPositionStays false, the local position set next is relative to the
            // parent, or a world position when there is no parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            // The box is centred on its object unless the caller moves center, as Mob does for the
            // root.
            box.size = new Vector3(sx, sy, sz);
            box.isTrigger = trigger;
            return box;
        }

        static Text Label(string name, GameObject parent, string text)
        {
            Text t = Obj(name, parent, 0, 0, 0).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static void Set(object target, string field, object value)
        {
            // Sets a public instance field by name, used where the script type is only known at
            // run time. A field the type lacks is ignored without error.
            FieldInfo f = target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
            if (f == null) return;
            // A primitive field gets the value converted, so an int such as mobSpeed[k] can fill a
            // field of another primitive type, such as float: 3 becomes 3f.
            if (value != null && f.FieldType.IsPrimitive && f.FieldType != value.GetType())
                value = Convert.ChangeType(value, f.FieldType);
            f.SetValue(target, value);
        }

        /// <summary>The object every scene has that makes Dont_destroy once (its Awake runs after the scene is built).</summary>
        static void CheckDontDestroy()
        {
            // Every scene gets one such object, pointing at the shared Dont_destroy prefab.
            Obj("Check_obj_dont_destroy", null, 0, 0, 0).AddComponent<Check_obj_dont_destroy>().original_dont_destroy = dontDestroy;
        }

        static GameObject Inactive(GameObject go)
        {
            // Returns the same object, now inactive, so it can be used inline in an assignment.
            go.SetActive(false);
            return go;
        }

        static Take_weapon Pickup(string name, float x, float z, string kind, bool active)
        {
            // A 1x2x1 trigger at height 1; kind names the Take_weapon bool field set to true
            // (knife, pistol, shotgun, machine, patrons_pistol), and a name that is not a field
            // sets nothing.
            GameObject go = Obj(name, null, x, 1, z);
            Box(go, 1, 2, 1, true);
            var take = go.AddComponent<Take_weapon>();
            Set(take, kind, true);
            take.audio_weapon_pickup = pickupSound;
            take.zadanie = questText;
            // The pickup is switched off only after its components are wired.
            if (!active) go.SetActive(false);
            return take;
        }

        static MedicalKit Kit(string name, GameObject parent, float x, float z, bool big)
        {
            // Height 1 for a root kit; under a parent it sits at local height 0, since the parent
            // used here is already at height 1.
            GameObject go = Obj(name, parent, x, parent == null ? 1 : 0, z);
            Box(go, 1, 2, 1, true);
            var kit = go.AddComponent<MedicalKit>();
            // Exactly one of the two flags is true: big sets Madical_kit, otherwise first_aid_set.
            kit.Madical_kit = big;
            kit.first_aid_set = !big;
            kit.audio_weapon_pickup = pickupSound;
            return kit;
        }

        static Point_Zadanie Point(string name, float x, float z, byte number)
        {
            GameObject go = Obj(name, null, x, 1, z);
            // A 2 m trigger cube at height 1; number is stored as given (the levels use 2, 6 and
            // 9).
            Box(go, 2, 2, 2, true);
            var point = go.AddComponent<Point_Zadanie>();
            point.number = number;
            return point;
        }

        static Door_zad3 Door(string name, float x, float z, byte level, bool closed)
        {
            GameObject go = Obj(name, null, x, 1, z);
            // A trigger 4 m wide, 3 m tall and 1 m deep, with its own AudioSource carrying a clip
            // named door_closed.
            Box(go, 4, 3, 1, true);
            var door = go.AddComponent<Door_zad3>();
            door.aud_sourse = go.AddComponent<AudioSource>();
            door.aud_sourse.clip = new AudioClip("door_closed");
            door.this_level = level;
            door.closed = closed;
            return door;
        }

        /// <summary>A monster: root (agent, animator, audio, box, script) with parts Body and Head (tagged Mob),
        /// the trigger zone (TriggerMob), ray_c, part_fire and point_create_bullet.</summary>
        public static GameObject Mob(Kind kind, string name, float x, float z, bool active, float zone)
        {
            int k = (int)kind;
            GameObject root = Obj(name, null, x, 0, z);
            // Yaw 180 makes the monster face -z, toward the player's start for monsters placed
            // north of the origin.
            root.transform.rotation = Quaternion.Euler(0, 180, 0);
            // The root stays inactive while every component and field is added, so no monster
            // script is enabled before it is wired; it is switched on at the end only when active
            // is true.
            root.SetActive(false);
            BoxCollider box = Box(root, 1, 2, 1, true);
            // The root's trigger is lifted by center (0,1,0) so it spans from the ground to 2 m.
            box.center = new Vector3(0, 1, 0);
            var agent = root.AddComponent<NavMeshAgent>();
            agent.speed = mobSpeed[k];
            // 1.5 m is also the reach Commands.Go uses by default for objects with a NavMeshAgent.
            agent.stoppingDistance = 1.5f;
            root.AddComponent<Animator>();
            root.AddComponent<AudioSource>();

            // Body and Head are the solid colliders; Body is the first child, so Commands.AimPoint
            // aims at it, at its centre 1 m up.
            GameObject body = Part(root, "Body", 1f, 0.8f, 1.4f, 0.6f, partFlags[k]);
            GameObject head = Part(root, "Head", 1.9f, 0.4f, 0.4f, 0.4f, partFlags[k]);
            GameObject trigger = Obj("Trigger_mob", root, 0, 1, 0);
            // A square detection zone, zone metres wide and 6 m tall, centred 1 m up: zone 8
            // reaches 4 m each way from the monster.
            Box(trigger, zone, 6, zone, true);
            Set(trigger.AddComponent<TriggerMob>(), triggerFlags[k], true);
            GameObject rayC = Obj("ray_c", root, 0, 1.9f, 0);
            GameObject fire = Inactive(Obj("part_fire", root, 0, 1.2f, 0.5f));
            GameObject bulletPoint = Obj("point_create_bullet", root, 0, 1.2f, 0.6f);

            // The script type comes from mobTypes; every field below is set by name through Set,
            // which skips those a given class lacks.
            Component mob = root.AddComponent(mobTypes[k]);
            Set(mob, "my_trigger", trigger);
            Set(mob, "speed_step", mobSpeed[k]);
            Set(mob, "speed_run", mobSpeed[k] * 2);
            Set(mob, "hp", mobHp[k]);
            Set(mob, "hp_max", mobHp[k]);
            Set(mob, "sounds", mobSounds);
            Set(mob, "part_body", new[] { body, head });
            Set(mob, "coll_look_ray", new GameObject[0]);
            Set(mob, "ray_c", rayC.transform);
            Set(mob, "part_fire", fire);
            Set(mob, "point_create_bullet", bulletPoint.transform);
            Set(mob, "prefab_bullet", bullet);
            Set(mob, "ref_audio_shot_gun_fire", shotFire);
            Set(mob, "ref_audio_soldier_hit_02", soldierHit);
            Set(mob, "blood_canvas", bloodCanvas);
            Set(mob, "Fire", true);
            if (active) root.SetActive(true);
            // Every monster, active or not, goes into Monsters; Rig clears the list first, so a
            // level's list holds the monsters built after it.
            Monsters.Add(root);
            return root;
        }

        static GameObject Part(GameObject root, string name, float y, float sx, float sy, float sz, string flag)
        {
            GameObject go = Obj(name, root, 0, y, 0);
            // Tagged Mob with a solid box; the kinematic Rigidbody without gravity moves only with
            // the root, not under physics.
            go.tag = "Mob";
            Box(go, sx, sy, sz, false);
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            // The Kind's flag field is set on Mob_part_body, named from partFlags.
            Set(go.AddComponent<Mob_part_body>(), flag, true);
            return go;
        }

        // ---------------------------------------------------------------- the player's rig and HUD

        /// <summary>Player (CharacterController, FirstPersonController, Player, s_event1) at the origin facing +z,
        /// its camera and weapons, the HUD texts and canvases, the pause canvas, Check_obj_dont_destroy and Chek_sound.</summary>
        static s_event1 Rig(byte level, bool knife, bool pistol, bool shotgun)
        {
            // Cleared first so Monsters holds only monsters built for this level.
            Monsters.Clear();

            CheckDontDestroy();
            Obj("Chek_sound", null, 0, 0, 0).AddComponent<Chek_sound>();

            // HUD
            GameObject hud = Obj("Canvas_HUD", null, 0, 0, 0);
            Text hpText = Label("Text_hp", hud, "100");
            questText = Label("Text_zadanie", hud, "");
            GameObject aim = Obj("Aim", hud, 0, 0, 0);
            aim.AddComponent<Image>();
            // The crosshair starts at scale 0.12, the same value given to aim_scale below.
            aim.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
            GameObject panelAmmo = Obj("Panel_ammo", hud, 0, 0, 0);
            Text magazine = Label("Ammo_magazin", panelAmmo, "");
            Text spare = Label("Ammo_spare_cartridges", panelAmmo, "");
            GameObject energy = Obj("Pistol_backgraund_energy", panelAmmo, 0, 0, 0);
            // The ammo panel starts hidden.
            panelAmmo.SetActive(false);

            GameObject dialogCanvas = Obj("Canvas_dialog", null, 0, 0, 0);
            Text dialog = Label("Text_dialog", dialogCanvas, "");
            dialogCanvas.SetActive(false);

            bloodCanvas = Obj("Blood_Canvas", null, 0, 0, 0);
            bloodCanvas.AddComponent<Image>();
            bloodCanvas.AddComponent<Blood_canvas>();
            bloodCanvas.SetActive(false);
            GameObject dieCanvas = Obj("Die_Canvas", null, 0, 0, 0);
            Label("Text_die", dieCanvas, "You are dead");
            dieCanvas.SetActive(false);

            GameObject pauseCanvas = Obj("Canvas_Pause", null, 0, 0, 0);
            Pause pause = pauseCanvas.AddComponent<Pause>();
            Inactive(Obj("Panel_Pause", pauseCanvas, 0, 0, 0));

            // the player
            player = Obj("Player", null, 0, 1, 0);
            // A capsule 1.8 m tall and 0.4 m in radius for the player.
            var controller = player.AddComponent<CharacterController>();
            controller.height = 1.8f;
            controller.radius = 0.4f;
            player.AddComponent<AudioSource>();
            player.AddComponent<FirstPersonController>();
            GameObject child = Obj("player_child", player, 0, 0, 0);
            // The camera is named FirstPersonCharacter, the name Commands.Camera looks up, and
            // sits 0.6 m above the player's origin.
            GameObject cam = Obj("FirstPersonCharacter", child, 0, 0.6f, 0);
            Obj("Point_Fire_Player", cam, 0, 0, 0);
            GameObject sounds = Obj("Audio_sound_manager", cam, 0, 0, 0);
            sounds.AddComponent<AudioSource>();
            sounds.AddComponent<Audio_Sounds_Manager>().sounds = playerSounds;

            // Player gets its fields directly; hp starts at 100, matching the Text_hp label.
            Player p = player.AddComponent<Player>();
            p.hp = 100;
            p.hp_text = hpText;
            p.Ammo_magazin = magazine;
            p.Ammo_spare_cartridges = spare;
            p.panel_ammo = panelAmmo;
            p.Blood_Canvas = bloodCanvas;
            p.Die_Canvas = dieCanvas;
            p.BloodHole = bloodHoles;
            p.BloodSplatter = bloodSplatters;
            p.partic_blood = particBlood;
            p.metalHit = metalHit;
            p.playerHit = playerHit;
            p.canvas_pause = pause;
            p.aim_image = aim;
            p.aim_scale = 0.12f;
            p.sounds_manager = sounds;
            p.Visible_Cursor = aim;
            // Weapon makes its fire object the first child, so GetChild(0) below picks the flash
            // of that weapon; the knife gets none.
            p.knife = Weapon("Knife_hands", cam, null);
            p.colt_M1911 = Weapon("Colt_M1911", cam, "Part_fire_pistol");
            p.part_fire_pistol = p.colt_M1911.transform.GetChild(0).gameObject;
            p.pistol_backgraund_energy = energy;
            p.shot_gun = Weapon("Shot_gun", cam, "Part_fire_shot_gun");
            p.part_fire_shot_gun = p.shot_gun.transform.GetChild(0).gameObject;
            p.machine_gun = Weapon("Machine_gun", cam, "Part_fire_machine_gun");
            p.part_fire_machine_gun = p.machine_gun.transform.GetChild(0).gameObject;
            // Four shotgun shot origins, 0.05 m up or down and left or right of the camera's
            // centre.
            p.place_shoot_shot_gun1 = Obj("Place_shoot_1", cam, -0.05f, 0.05f, 0).transform;
            p.place_shoot_shot_gun2 = Obj("Place_shoot_2", cam, 0.05f, 0.05f, 0).transform;
            p.place_shoot_shot_gun3 = Obj("Place_shoot_3", cam, -0.05f, -0.05f, 0).transform;
            p.place_shoot_shot_gun4 = Obj("Place_shoot_4", cam, 0.05f, -0.05f, 0).transform;
            // Starting ammo: pistol 8/16, shotgun 8/16, machine gun 30/120.
            p.magazin_colt_m1911 = 8;
            p.spare_cartridges_colt_m1911 = 16;
            p.magazin_shot_gun = 8;
            p.spare_cartridges_shot_gun = 16;
            p.magazin_machine_gun = 30;
            p.spare_cartridges_machine_gun = 120;
            // Which weapons are owned at the start comes from the arguments; machine_bool is not
            // set here.
            p.knife_bool = knife;
            p.pistol_bool = pistol;
            p.shotgun_bool = shotgun;

            // s_event1 is added after Player and returned, so each level fills in its quest
            // objects.
            s_event1 ev = player.AddComponent<s_event1>();
            ev.level_now = level;
            ev.go_canvas = dialogCanvas;
            ev.dialog = dialog;
            ev.text_zadanie = questText;
            return ev;
        }

        static GameObject Weapon(string name, GameObject cam, string fire)
        {
            // Weapons sit 0.2 m right, 0.2 m down and 0.4 m ahead of the camera, and start
            // inactive with an inactive fire object.
            GameObject go = Obj(name, cam, 0.2f, -0.2f, 0.4f);
            go.AddComponent<Animator>();
            if (fire != null) Inactive(Obj(fire, go, 0, 0, 0.3f));
            go.SetActive(false);
            return go;
        }

        // ---------------------------------------------------------------- the scenes

        /// <summary>Level 1: the forester's quests. Path along +z: forester (0,8), knife/pistol monument (-3,14),
        /// murlocs east (12,20) (14,26), nest west behind Door_zad2 with the eggs (-16,22) and an iguana guard,
        /// the monsters of quest 3 north (8,34) (-8,40), the gate (0,50).</summary>
        static void Level1()
        {
            // Level 1 starts with no weapons owned.
            s_event1 ev = Rig(1, false, false, false);
            ev.point_zadanie = Point("Forester", 0, 8, 2).gameObject;
            ev.pic = Inactive(Obj("Photo", null, 1, 1, 9));
            // The knife pickup starts inactive and is handed to ev.
            ev.go_knife_lvl1 = Pickup("Knife", -3, 14, "knife", false).gameObject;

            GameObject pekal = Obj("Pekal_medical", null, -3, 1, 14);
            // The pistol is made at world (-3,1,14) and reparented keeping its world position; the
            // kit at local (2,0,0) ends at world (-1,1,14). Both stay hidden while Pekal_medical
            // is inactive.
            Pickup("Pistol", -3, 14, "pistol", true).transform.SetParent(pekal.transform, true);
            Kit("Medical_kit", pekal, 2, 0, true);
            ev.pekal_medical = Inactive(pekal);

            GameObject murloc1 = Mob(Kind.Murloc, "Murloc_1", 12, 20, true, 8);
            GameObject murloc2 = Mob(Kind.Murloc, "Murloc_2", 14, 26, true, 8);
            GameObject zad1 = Obj("Zad1", null, 0, 0, 0);
            // Zad1 is added while its object is inactive; ev.check_count_mobs_zad1 holds that
            // object.
            zad1.SetActive(false);
            Zad1 z1 = zad1.AddComponent<Zad1>();
            z1.mobs = new List<GameObject> { murloc1, murloc2 };
            z1.go_player = player;
            ev.check_count_mobs_zad1 = zad1;

            GameObject doorZad2 = Obj("Door_zad2", null, -10, 1, 20);
            // A solid 1x3x6 wall across the way west to the nest.
            Box(doorZad2, 1, 3, 6, false);
            ev.door_zad2 = doorZad2;
            GameObject eggs = Obj("Eggs", null, -16, 1, 22);
            Box(eggs, 1.5f, 2, 1.5f, true);
            eggs.AddComponent<Zad2>().go_player = player;
            // The iguana guard is the one level 1 monster besides the murlocs that starts active.
            ev.mobs_security_eggs = new[] { Mob(Kind.Iguana, "Iguana_1", -23, 29, true, 8) };

            // The quest 3 monsters start inactive and are listed in Zad3.
            GameObject closeCombat = Mob(Kind.CloseCombat, "Close_combat_1", 8, 34, false, 10);
            GameObject shotGunMob = Mob(Kind.ShotGun, "Shot_gun_mob_1", -8, 40, false, 10);
            GameObject zad3 = Obj("Zad3", null, 0, 0, 0);
            zad3.SetActive(false);
            Zad3 z3 = zad3.AddComponent<Zad3>();
            z3.mobs = new List<GameObject> { closeCombat, shotGunMob };
            z3.go_player = player;
            z3.text_zadanie = questText;
            ev.check_count_mobs_zad3 = zad3;

            ev.door_zad3 = Door("Gate", 0, 50, 1, true).gameObject;
        }

        /// <summary>Level 2: the giant at (0,10); his yard's ogres north (8,30) (-8,32) (0,38); the shotgun (3,12);
        /// the city with the spanner (0,60) and a shotgun monster (-6,58); the city gate (0,75);
        /// pistol ammo (5,20) and a first-aid set (-5,20) on the way.</summary>
        static void Level2()
        {
            // Level 2 starts with knife and pistol owned.
            s_event1 ev = Rig(2, true, true, false);
            ev.point_zadanie = Point("Giant", 0, 10, 6).gameObject;

            // The ogres start inactive and go both to Zad4 and to ev.mobs_lvl2_zad4.
            GameObject[] ogres =
            {
                Mob(Kind.OgreBita, "Ogre_bita_1", 8, 30, false, 12),
                Mob(Kind.OgreWarrior, "Ogre_warrior_1", -8, 32, false, 12),
                Mob(Kind.OgreShaman, "Ogre_shaman_1", 0, 38, false, 12)
            };
            GameObject zad4 = Obj("Zad4", null, 0, 0, 0);
            zad4.SetActive(false);
            Zad4 z4 = zad4.AddComponent<Zad4>();
            z4.mobs = new List<GameObject>(ogres);
            z4.go_player = player;
            z4.text_zadanie = questText;
            ev.check_count_mobs_zad4 = zad4;
            ev.mobs_lvl2_zad4 = ogres;

            ev.shot_gun = Pickup("Shotgun", 3, 12, "shotgun", false).gameObject;
            GameObject spanner = Obj("Spanner", null, 0, 1, 60);
            Box(spanner, 1.5f, 2, 1.5f, true);
            spanner.AddComponent<Zad5>().go_player = player;
            // The spanner is built active so Zad5 is added and wired, then switched off and handed
            // to ev.
            ev.razv_key = Inactive(spanner);
            ev.mobs_lvl2_zad5 = new[] { Mob(Kind.ShotGun, "Shot_gun_mob_city", -6, 58, false, 10) };
            ev.door_lvl_2_3 = Door("City_gate", 0, 75, 2, true).gameObject;

            // Uses the patrons_pistol flag of Take_weapon and starts active.
            Pickup("Pistol_ammo", 5, 20, "patrons_pistol", true);
            Kit("First_aid_set", null, -5, 20, false);
        }

        /// <summary>Level 3: the footpath to its end (0,30), an open door to level 4.</summary>
        static void Level3()
        {
            // Level 3 starts with all three weapons below the machine gun; its one door,
            // this_level 3, is open.
            Rig(3, true, true, true);
            Door("Footpath_end", 0, 30, 3, false);
        }

        /// <summary>Level 4: the boy in the cage at (0,12); the machine gun (3,8) appears after his dialog and starts
        /// Mobs_last_level: 16 monsters in 4 waves, 26 m away (north, east, west, then north-east and south-east); Door_vulkan (0,-6) closes the way back.</summary>
        static void Level4()
        {
            s_event1 ev = Rig(4, true, true, true);
            ev.point_zadanie = Point("Boy", 0, 12, 9).gameObject;
            GameObject kletka = Obj("Kletka", null, 0, 0, 14);
            // The cage's Animator starts disabled.
            kletka.AddComponent<Animator>().enabled = false;
            ev.kletka = kletka;
            ev.sound_open_kletka = kletkaSound;
            GameObject vulkan = Obj("Door_vulkan", null, 0, 1, -6);
            Box(vulkan, 6, 3, 1, false);
            // The volcano wall is solid and starts inactive.
            ev.door_vulkan = Inactive(vulkan);

            Kind[] kinds =
            {
                Kind.Murloc, Kind.CloseCombat, Kind.ShotGun,
                Kind.Iguana, Kind.OgreBita, Kind.Succubus,
                Kind.OgreWarrior, Kind.OgreShaman, Kind.Murloc, Kind.CloseCombat, Kind.Succubus,
                Kind.ShotGun, Kind.Iguana, Kind.OgreBita, Kind.OgreShaman, Kind.Succubus
            };
            // bearings (degrees from north) of the spawn points, 26 m around the machine gun: wave 1 north, 2 east, 3 west, 4 north-east and south-east
            int[] bearings = { -15, 0, 15, 75, 90, 105, -60, -75, -90, -105, -120, 35, 45, 55, 140, 155 };
            var mobs = new List<GameObject>();
            for (int i = 0; i < kinds.Length; i++)
            {
                // Indices 0-2 are wave 1, 3-5 wave 2, 6-10 wave 3 and 11-15 wave 4, matching the
                // groups in bearings.
                int wave = i < 3 ? 1 : i < 6 ? 2 : i < 11 ? 3 : 4;
                double a = bearings[i] * Math.PI / 180;
                // Each monster sits on a 26 m circle around (3,8), the machine gun's spot: bearing
                // 90 gives x = 3 + 26 = 29, z = 8. Names read like W2_OgreBita_5, and zone 90
                // reaches 45 m each way.
                mobs.Add(Mob(kinds[i], "W" + wave + "_" + kinds[i] + "_" + (i + 1), 3 + 26 * (float)Math.Sin(a), 8 + 26 * (float)Math.Cos(a), false, 90));
            }
            GameObject last = Obj("Mobs_last_level", null, 0, 0, 0);
            last.SetActive(false);
            Mobs_last_level waves = last.AddComponent<Mobs_last_level>();
            waves.mobs = mobs;
            waves.player = player;

            // The machine gun pickup starts inactive, and its point_boss is the inactive
            // Mobs_last_level object.
            Take_weapon gun = Pickup("Avtomat", 3, 8, "machine", false);
            gun.point_boss = last;
            ev.avtomat = gun.gameObject;
        }

        static void PreloaderScene()
        {
            CheckDontDestroy();
            // global:: names the Preloader type in the global namespace.
            Obj("Preloader", null, 0, 0, 0).AddComponent<global::Preloader>();
        }

        static void MenuScene()
        {
            // Menu clears Monsters and builds no Player and no Canvas_Pause, so Commands.Screen
            // reports it as the main menu.
            Monsters.Clear();
            CheckDontDestroy();
            Obj("Main Camera", null, 0, 1, -10);
            Obj("Chek_sound", null, 0, 0, 0).AddComponent<Chek_sound>();
        }
    }
}
