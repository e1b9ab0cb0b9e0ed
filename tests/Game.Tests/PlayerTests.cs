// The game's jobs 2–8 (moving, pickups, weapons, attacks, reloading, monsters, death), played through the host's commands.
using System;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the game's tests read: the player, the quest giver, Dont_destroy and the monsters' scripts.</summary>
    public abstract class Play : World
    {
        /// <summary>
        /// Each property looks its object up again on every access, so it follows a scene load.
        /// Player, s_event1 and Dont_destroy are found by the names of their objects.
        /// </summary>
        protected static Player P { get { return Find<Player>("Player"); } }
        /// <summary>
        /// s_event1 sits on the same Player object and holds the dialog, its canvas and the quest
        /// text.
        /// </summary>
        protected static s_event1 Ev { get { return Find<s_event1>("Player"); } }
        protected static Dont_destroy Keep { get { return Find<Dont_destroy>("Dont_destroy"); } }
        protected static string Quest { get { return Ev.text_zadanie.text; } }
        protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

        /// <summary>
        /// The candidate monster scripts, tried in this order by Script; the first one a GameObject
        /// has is used.
        /// </summary>
        static readonly Type[] mobTypes =
        {
            typeof(Mob_Murloc), typeof(Mob_close_combat), typeof(Mob_Fire_Shot_Gun), typeof(Mob_Iguana),
            typeof(Mob_Orge_Bita), typeof(Mob_Warrior_Orge), typeof(Mob_Ogre_Shaman), typeof(Mob_Succubus)
        };

        /// <summary>Walks to the object; being stopped there by a dialog is fine.</summary>
        protected void Go(string name)
        {
            // Run returns "" on success or "stopped" when a dialog halts the walk. Any other
            // result fails, with the name and the result in the message.
            string result = Run("go " + name);
            Assert.True(result == "" || result == "stopped", "go " + name + ": " + result);
        }

        /// <summary>A monster of the host's kind, asleep in a zone of the given size, after its first frame.</summary>
        protected GameObject Spawn(Kind kind, string name, float x, float z, float zone = 0.5f)
        {
            GameObject m = Scenes.Mob(kind, name, x, z, true, zone);
            // The 0.05 s wait lets the monster's first frame run before the caller reads its
            // fields.
            Do("wait 0.05");
            return m;
        }

        static MonoBehaviour Script(GameObject m)
        {
            // Returns the first of the listed scripts found on the object, or null when none of
            // them is attached.
            foreach (Type t in mobTypes)
            {
                var s = m.GetComponent(t) as MonoBehaviour;
                if (s != null) return s;
            }
            return null;
        }

        static object Field(GameObject m, string name)
        {
            MonoBehaviour s = Script(m);
            // Reads a public instance field by its exact name through reflection. The monster must
            // still have one of the listed scripts here, because a null from Script would make the
            // call throw.
            return s.GetType().GetField(name).GetValue(s);
        }

        /// <summary>
        /// Convert.ToInt32 turns hp into an int whatever its numeric type.
        /// </summary>
        protected static int Hp(GameObject m) { return Convert.ToInt32(Field(m, "hp")); }
        protected static bool Awake(GameObject m) { return (bool)Field(m, "activ") || (bool)Field(m, "player_is_trigger"); }
        /// <summary>
        /// Having no monster script counts as dead. The || short-circuits, so Field is never called
        /// on a monster whose script is gone.
        /// </summary>
        protected static bool Dead(GameObject m) { return Script(m) == null || (bool)Field(m, "Dead"); }

        /// <summary>Shoots at the monster's head (the weapon in hand) until it is dead.</summary>
        protected void Kill(GameObject m)
        {
            // Fires up to eight head shots, 0.6 s apart, and stops as soon as Dead is true; the
            // assert fails if eight are not enough.
            for (int i = 0; i < 8 && !Dead(m); i++) Do("aim " + m.name + "/Head", "click", "wait 0.6");
            Assert.True(Dead(m), m.name + " is still alive");
        }
    }

    public class PlayerTests : Play
    {
        /// <summary>
        /// Crosshair size is read as the x scale of aim_image.
        /// </summary>
        static float Crosshair { get { return P.aim_image.transform.localScale.x; } }

        /// <summary>
        /// The name of the clip the sounds manager last played.
        /// </summary>
        static string LastSound { get { return P.sounds_manager.GetComponent<Audio_Sounds_Manager>().now_play.name; } }

        /// <summary>
        /// Returns the magazine and then the spare rounds: 2 is the pistol, 3 the shotgun, and any
        /// other number the machine gun.
        /// </summary>
        static int[] Ammo(int weapon)
        {
            Player p = P;
            if (weapon == 2) return new[] { p.magazin_colt_m1911, p.spare_cartridges_colt_m1911 };
            if (weapon == 3) return new[] { p.magazin_shot_gun, p.spare_cartridges_shot_gun };
            return new[] { p.magazin_machine_gun, p.spare_cartridges_machine_gun };
        }

        /// <summary>
        /// Only 2, 3 and 4 change anything; other numbers leave all ammo as it is.
        /// </summary>
        static void SetAmmo(int weapon, int magazine, int spare)
        {
            Player p = P;
            if (weapon == 2) { p.magazin_colt_m1911 = magazine; p.spare_cartridges_colt_m1911 = spare; }
            if (weapon == 3) { p.magazin_shot_gun = magazine; p.spare_cartridges_shot_gun = spare; }
            if (weapon == 4) { p.magazin_machine_gun = magazine; p.spare_cartridges_machine_gun = spare; }
        }

        // ---------------------------------------------------------------- 2. move and aim

        [Fact]
        public void Job2_WalkingAndRunningMoveAndWidenTheCrosshair_StandingStillShrinksIt()
        {
            // One second of walking from z 0 covers about 5 m and opens the crosshair to
            // 0.17–0.21.
            Do("load Level3", "hold w 1");
            Assert.InRange(P.transform.position.z, 4.5f, 5.5f);
            Assert.InRange(Crosshair, 0.17f, 0.21f);

            // A second of running with shift adds about 10 m (z 14–16) and widens the crosshair to
            // 0.27–0.33.
            Do("hold shift+w 1");
            Assert.InRange(P.transform.position.z, 14f, 16f);
            Assert.InRange(Crosshair, 0.27f, 0.33f);

            // Standing still for 1.5 s shrinks it to 0.12–0.13, below its walking size.
            Do("wait 1.5");
            Assert.InRange(Crosshair, 0.12f, 0.13f);
        }

        // ---------------------------------------------------------------- 3. pick up

        [Fact]
        public void Job3_TheMachineGunPickupGivesTheGunSetsTheQuestAndStartsTheFirstWave()
        {
            Do("load Level4");
            Go("Boy");
            Do("press enter");
            Go("Avtomat");

            Assert.True(P.machine_bool);
            Assert.Null(Commands.FindNamed("Avtomat"));
            Assert.Equal("- Beat off all monsters", Quest);
            // Only the first wave is active: monsters 0 and 2 are, but monster 3, the start of the
            // second wave, is not.
            Assert.True(Scenes.Monsters[0].activeSelf && Scenes.Monsters[2].activeSelf);
            Assert.False(Scenes.Monsters[3].activeSelf);
        }

        [Fact]
        public void Pickup_AWeaponAlreadyOwnedStaysLying_PistolAmmoGoesToTheSpareRounds()
        {
            Do("load Level2", "press enter");
            // The shotgun is made owned and active by hand, so walking onto Shotgun tests the
            // owned case, where the pickup stays.
            Ev.shot_gun.SetActive(true);
            P.shotgun_bool = true;
            Go("Shotgun");
            Assert.NotNull(Commands.FindNamed("Shotgun"));

            // Pistol ammo is taken and goes to the spare rounds (32), with the magazine left at 8.
            Go("Pistol_ammo");
            Assert.Null(Commands.FindNamed("Pistol_ammo"));
            Assert.Equal(new[] { 8, 32 }, Ammo(2));
        }

        [Theory]
        [InlineData("Medical_kit", 30, 80)]
        [InlineData("Medical_kit", 60, 100)]
        [InlineData("First_aid_set", 50, 60)]
        [InlineData("First_aid_set", 95, 100)]
        public void Pickup_MedicalKitHeals50_FirstAidSet10_NeverAbove100(string kit, int before, int after)
        {
            // Medical_kit lies in Level1 and is shown through pekal_medical after the forester's
            // first quest; First_aid_set lies in Level2.
            if (kit == "Medical_kit")
            {
                Do("press enter");
                Go("Forester");
                Do("press enter");
                Ev.pekal_medical.SetActive(true);
            }
            else
            {
                Do("load Level2", "press enter");
            }
            // Worked cases: 30+50=80, 60+50=110 capped to 100, 50+10=60, and 95+10=105 capped to
            // 100. hp_text must show the same number, and the kit is removed.
            P.hp = before;
            Go(kit);

            Assert.Equal(after, P.hp);
            Assert.Equal(after.ToString(), P.hp_text.text);
            Assert.Null(Commands.FindNamed(kit));
        }

        // ---------------------------------------------------------------- 4. switch weapons

        [Fact]
        public void Job4_KeysSwitchWeapons_PutAwayThenDraw_AmmoPanelForGuns()
        {
            // With empty hands, key 1 draws the knife at once.
            Do("load Level3", "press 1");
            Assert.Equal(1, P.numbers_gun);
            Assert.True(P.knife.activeSelf);
            Do("wait 1");
            Assert.False(P.change_gun);
            // After the draw, change_gun is cleared, and the knife shows no ammo panel.
            Assert.False(P.panel_ammo.activeSelf);

            // A switch puts one weapon away and then draws the other. At 0.5 s the knife is still
            // out; at 1 s the shotgun is out, change_gun is still set and the panel shows its
            // magazine of 8.
            Do("press 3", "wait 0.5");
            Assert.True(P.knife.activeSelf);
            Assert.False(P.shot_gun.activeSelf);
            Do("wait 0.5");
            Assert.False(P.knife.activeSelf);
            Assert.True(P.shot_gun.activeSelf && P.change_gun);
            Assert.True(P.panel_ammo.activeSelf);
            Assert.Equal("8", P.Ammo_magazin.text);
            // One more second finishes the draw and clears change_gun.
            Do("wait 1");
            Assert.False(P.change_gun);
            Assert.Equal(3, P.numbers_gun);
        }

        [Fact]
        public void Switch_OnlyToOwnedWeapons_NotWhileBusy_NotToTheOneInHand()
        {
            // Key 4 without machine_bool does nothing: no weapon is drawn and no switch starts.
            Do("load Level3", "press 4");
            Assert.Equal(0, P.numbers_gun);
            Assert.False(P.change_gun);

            // Key 2 pressed while the switch to 3 is under way is ignored, so numbers_gun stays 3
            // and the pistol never appears.
            Do("press 1", "wait 1", "press 3", "press 2");
            Assert.Equal(3, P.numbers_gun);
            Do("wait 2");
            Assert.True(P.shot_gun.activeSelf);
            Assert.False(P.colt_M1911.activeSelf);

            // Key 3 with the shotgun already in hand starts no switch; key 2 then does.
            Do("press 3");
            Assert.False(P.change_gun);
            Do("press 2");
            Assert.Equal(2, P.numbers_gun);
        }

        // ---------------------------------------------------------------- 5. attack

        [Fact]
        public void Job5_PistolHurtsBodyLessThanHead_WakesTheMonster_MarksWhatIsNotAMonster()
        {
            Do("load Level3");
            // A wall collider to the side gives a target that is not a monster.
            var wall = new GameObject("Wall");
            wall.transform.position = new Vector3(-6, 1, 10);
            wall.AddComponent<BoxCollider>().size = new Vector3(1, 3, 1);
            GameObject ogre = Spawn(Kind.OgreBita, "Ogre", 0, 20);

            // Against an OgreBita at 150 hp, 20 m away, a body shot takes 20 (150→130), spends one
            // of 8 rounds and wakes the ogre. The hit leaves a child under Body.
            Do("press 2", "wait 1", "aim Ogre/Body", "click", "wait 0.6");
            Assert.Equal(130, Hp(ogre));
            Assert.Equal(7, P.magazin_colt_m1911);
            Assert.Equal("7", P.Ammo_magazin.text);
            Assert.True(Awake(ogre));
            Assert.True(ogre.transform.Find("Body").childCount > 0);

            // A head shot takes 50 more (130→80).
            Do("aim Ogre/Head", "click", "wait 0.6");
            Assert.Equal(80, Hp(ogre));

            // A shot at the wall leaves metalHit(Clone) as its first child, and the ogre's hp does
            // not change.
            Do("aim Wall", "click", "wait 0.6");
            Assert.Equal("metalHit(Clone)", wall.transform.GetChild(0).name);
            Assert.Equal(80, Hp(ogre));
        }

        [Fact]
        public void Knife_ReachesOnly1_9m()
        {
            Do("load Level3");
            // A murloc 2.6 m away is out of knife reach: its hp stays 60 and it stays asleep.
            GameObject far = Spawn(Kind.Murloc, "Far", 0, 2.6f);
            Do("press 1", "wait 1", "aim Far/Body", "click", "wait 1.5");
            Assert.Equal(60, Hp(far));
            Assert.False(Awake(far));

            // At 2 m the same blow lands for 20 (60→40).
            GameObject near = Spawn(Kind.Murloc, "Near", 0, 2f);
            Do("aim Near/Body", "click", "wait 1.5");
            Assert.Equal(40, Hp(near));
        }

        [Fact]
        public void Shotgun_FourPelletsReachOnly10m()
        {
            Do("load Level3");
            // At 11 m the shot spends a shell (8→7), but no pellet hurts the ogre.
            GameObject far = Spawn(Kind.OgreBita, "Far", 0, 11);
            Do("press 3", "wait 2", "aim Far/Body", "click", "wait 0.8");
            Assert.Equal(7, P.magazin_shot_gun);
            Assert.Equal(150, Hp(far));

            // At 8 m all four pellets of 25 hit: 150−100 = 50.
            GameObject near = Spawn(Kind.OgreBita, "Near", 0, 8);
            Do("aim Near/Body", "click", "wait 0.8");
            Assert.Equal(150 - 4 * 25, Hp(near));
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void Attack_AnEmptyMagazineClicksAndDoesNotFire(int weapon)
        {
            Do("load Level3");
            // machine_bool lets weapon 4 be drawn, and the two-second wait covers any switch.
            P.machine_bool = true;
            SetAmmo(weapon, 0, 10);
            GameObject ogre = Spawn(Kind.OgreBita, "Ogre", 0, 6);
            Do("press " + weapon, "wait 2", "aim Ogre/Body", "click");

            // With an empty magazine only empty_click plays: nothing is fired, the 10 spares are
            // not loaded, the ogre keeps 150 and change_gun stays false.
            Assert.Equal("empty_click", LastSound);
            Assert.Equal(new[] { 0, 10 }, Ammo(weapon));
            Assert.Equal(150, Hp(ogre));
            Assert.False(P.change_gun);
        }

        [Theory]
        [InlineData(2, 8, "pistol_shot")]
        [InlineData(3, 8, "shotgun_shot")]
        [InlineData(4, 30, "shotgun_shot")]
        public void Attack_AShotIntoTheOpenSkyStillFires(int weapon, int size, string sound)
        {
            Do("load Level3");
            P.machine_bool = true;
            // An empty GameObject high above gives an aim point with no collider to hit.
            new GameObject("Sky").transform.position = new Vector3(0, 60, 10);
            Do("press " + weapon, "wait 2", "aim Sky", "click");

            // The shot still spends one round and plays the weapon's sound (shotgun_shot for
            // weapon 4 as well), and change_gun is set.
            Assert.Equal(size - 1, Ammo(weapon)[0]);
            Assert.Equal(sound, LastSound);
            Assert.True(P.change_gun);
        }

        [Fact]
        public void MachineGun_FiresWhileTheButtonIsHeld()
        {
            Do("load Level3");
            P.machine_bool = true;
            GameObject ogre = Spawn(Kind.OgreBita, "Ogre", 0, 6);
            // fire 0.5 holds the button for half a second.
            Do("press 4", "wait 1.2", "aim Ogre/Body", "fire 0.5");

            // Rounds spent count the shots: 2 or 3 fit in half a second, and each does 40 to the
            // body, so 3 shots leave 150−120 = 30.
            int shots = 30 - P.magazin_machine_gun;
            Assert.InRange(shots, 2, 3);
            Assert.Equal(150 - 40 * shots, Hp(ogre));
        }

        // ---------------------------------------------------------------- 6. reload

        [Fact]
        public void Job6_RFillsThePistolFromTheSpareRoundsAfterTheReloadTime()
        {
            Do("load Level3", "press 2", "wait 1");
            // With the pistol drawn, the magazine is cut to 3, so 5 rounds are missing.
            P.magazin_colt_m1911 = 3;
            Do("press r");
            Assert.True(P.change_gun);
            // After 3 s the reload is still running and the magazine is unchanged.
            Do("wait 3");
            Assert.Equal(3, P.magazin_colt_m1911);

            // By 3.5 s the magazine is full: 5 rounds moved and 11 spares left, so there were 16
            // before. The texts are updated and change_gun is cleared.
            Do("wait 0.5");
            Assert.Equal(new[] { 8, 11 }, Ammo(2));
            Assert.Equal("8", P.Ammo_magazin.text);
            Assert.Equal("11", P.Ammo_spare_cartridges.text);
            Assert.False(P.change_gun);
        }

        [Theory]
        [InlineData(2, 8)]
        [InlineData(3, 8)]
        [InlineData(4, 30)]
        public void Reload_TakesOnlyWhatIsMissing_AllThatIsLeft_NothingWhenFullOrOut(int weapon, int size)
        {
            Do("load Level3");
            P.machine_bool = true;
            Do("press " + weapon, "wait 2");

            // With a full magazine, R starts nothing even though spares exist; with no spares it
            // starts nothing either.
            SetAmmo(weapon, size, 5);
            Do("press r");
            Assert.False(P.change_gun);
            SetAmmo(weapon, size - 3, 0);
            Do("press r");
            Assert.False(P.change_gun);

            // Three rounds short with 2 spares, the reload takes both: for the pistol 5+2 = 7,
            // with 0 spares left.
            SetAmmo(weapon, size - 3, 2);
            Do("press r", "wait 3.5");
            Assert.Equal(new[] { size - 1, 0 }, Ammo(weapon));

            // Three rounds short with 10 spares, it takes only 3: for the pistol 8, with 7 spares
            // left.
            SetAmmo(weapon, size - 3, 10);
            Do("press r", "wait 3.5");
            Assert.Equal(new[] { size, 7 }, Ammo(weapon));
        }

        // ---------------------------------------------------------------- 7. monsters

        [Theory]
        [InlineData(Kind.Murloc, true)]
        [InlineData(Kind.CloseCombat, false)]
        [InlineData(Kind.ShotGun, false)]
        [InlineData(Kind.Iguana, true)]
        [InlineData(Kind.OgreBita, true)]
        [InlineData(Kind.OgreWarrior, true)]
        [InlineData(Kind.OgreShaman, true)]
        [InlineData(Kind.Succubus, true)]
        public void Job7_AMonsterWakesInItsZone_ChasesAndHitsFor10_DiesOfItsWounds(Kind kind, bool killCounted)
        {
            Do("load Level3");
            P.machine_bool = true;
            // The monster stands 8 m ahead in a 4 m zone; after a second with the player standing
            // still it is still asleep.
            GameObject mob = Spawn(kind, "Mob", 0, 8, 4);
            Do("wait 1");
            Assert.False(Awake(mob));

            // Walking for 1.3 s enters the zone, and two more seconds let the monster reach and
            // hit. Each hit takes 10, so hp is a multiple of 10 between 10 and 90, and the blood
            // canvas shows.
            Do("hold w 1.3", "wait 2");
            Assert.True(Awake(mob));
            Assert.InRange(P.hp, 10, 90);
            Assert.Equal(0, P.hp % 10);
            Assert.True(P.Blood_Canvas.activeSelf);

            // As the player backs away, the monster follows to below z 7.
            Do("hold s 2", "wait 1");
            Assert.True(mob.transform.position.z < 7);

            Do("press 4", "wait 1.2");
            Kill(mob);
            // 3.5 s after the kill the monster's Animator is disabled.
            Do("aim off", "wait 3.5");
            Assert.False(mob.GetComponent<Animator>().enabled);
            // Mob_close_combat.Die and Mob_Fire_Shot_Gun.Die do not count the kill (first commit)
            if (killCounted) Assert.Equal(1, Keep.kill_mobs);
        }

        [Fact]
        public void ShotgunMonster_ItsIdleSoundPlaysOnWhileItChases_NotRestartedEachFrame()
        {
            Do("load Level3");
            // A 50 m zone wakes the monster at 20 m straight away.
            GameObject mob = Spawn(Kind.ShotGun, "Mob", 0, 20, 50);
            Do("wait 1");

            AudioSource sound = mob.GetComponent<AudioSource>();
            Assert.True(Awake(mob));
            Assert.Equal("mob_idle", sound.clip.name);
            // A playback position above 0.5 s after a second of chasing shows the idle clip kept
            // playing instead of restarting.
            Assert.True(sound.time > 0.5f, "idle sound restarted " + sound.time + " s ago");
        }

        [Fact]
        public void Iguana_HitsInMeleeFromTwoToThreeMetres()
        {
            Do("load Level3");
            // An Iguana 2.5 m away in a 6 m zone hits the player within 3 s.
            Spawn(Kind.Iguana, "Iguana", 0, 2.5f, 6);
            Do("wait 3");

            Assert.InRange(P.hp, 10, 90);
        }

        // ---------------------------------------------------------------- 8. death

        [Fact]
        public void Job8_AtZeroHpTheDeathScreenShows_TheCursorIsFreed_TimeAndControlsStop()
        {
            // Esc twice pauses and resumes, so play is running when the murloc arrives.
            Do("load Level3", "press esc", "press esc");
            // At 10 hp, one hit from a murloc 2 m away in a 6 m zone is fatal.
            P.hp = 10;
            Spawn(Kind.Murloc, "Murloc", 0, 2, 6);
            Do("wait 2");

            Assert.Equal(0, P.hp);
            Assert.Equal("0", P.hp_text.text);
            Assert.True(P.Die_Canvas.activeSelf);
            Assert.False(P.aim_image.activeSelf);
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.Equal(0f, Time.timeScale);

            // After death, movement and weapon keys do nothing, and FirstPersonController is
            // disabled.
            Vector3 at = P.transform.position;
            Do("hold w 1", "press 1");
            Assert.Equal(at, P.transform.position);
            Assert.Equal(0, P.numbers_gun);
            Assert.False(P.GetComponent<FirstPersonController>().enabled);
        }
    }
}
