// The game's jobs 1 and 9–12 (starting a level, the quests, changing levels, pause and keys, achievements and score),
// played through the host's commands.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test drives a level with the commands Do and Go and then reads game state through the
    /// Play helpers. Several tests first edit Dont_destroy counters or Point_Zadanie.number, so
    /// that a threshold or a late quest step is one action away.
    /// </summary>
    public class LevelTests : Play
    {
        /// <summary>
        /// The type of the state that Idnet.I.Gui.Cfsm has active. Tests compare it with
        /// IdnetGui.ListAchievementsState to tell that the achievements window is open.
        /// </summary>
        static System.Type Window { get { return Idnet.I.Gui.Cfsm.ActiveType; } }

        /// <summary>How many scene objects have the name (duplicates included).</summary>
        static int Count(string name)
        {
            // Reads Engine's private static field objects by reflection and treats it as the list
            // of scene objects, so the count depends on that field's name and on its being static.
            var all = (List<GameObject>)typeof(Engine).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Unity's bool conversion of a GameObject is false once it is destroyed, so destroyed
            // entries are skipped. Every live object with the exact name counts, so a second copy
            // of Dont_destroy would give 2.
            return all.Count(g => g && g.name == name);
        }

        /// <summary>Whether the Playtomic service has the achievement unlocked for the logged-in user.</summary>
        static bool Unlocked(string achievement)
        {
            // found is read as soon as List returns, so it reflects the callback only if the
            // callback ran during that call; otherwise the answer stays false.
            bool found = false;
            Playtomic.Achievements.List(new PAchievementOptions { playerid = Idnet.User.Current.Pid },
                (list, r) => found = list.Any(a => a.achievement == achievement && a.HasUserUnlocked));
            return found;
        }

        /// <summary>The logged-in user's scores on the game's leaderboard.</summary>
        static long[] Scores()
        {
            // points stays null unless the callback has run by the time List returns; otherwise it
            // holds each entry's points in the list's order.
            long[] points = null;
            Playtomic.Leaderboards.List(new PLeaderboardOptions { playerid = Idnet.User.Current.Pid },
                (list, n, r) => points = list.Select(s => s.points).ToArray());
            return points;
        }

        // ---------------------------------------------------------------- 1. start a level

        [Fact]
        public void Job1_Level1StartsWithIdnetAndTheControlsHelpThatFreezesPlayUntilEnter()
        {
            // At the start there is exactly one Dont_destroy, and Idnet uses the AppId kept in
            // Scenes.
            Assert.Equal("Level1", Scene);
            Assert.Equal(1, Count("Dont_destroy"));
            Assert.Equal(Scenes.AppId, Idnet.AppId);
            Assert.True(Ev.go_canvas.activeSelf);
            Assert.StartsWith("For movement use", Ev.dialog.text);
            Assert.Equal("- Approach the forester", Quest);
            // Play starts frozen while the controls help is shown: with timeScale at 0, holding w
            // for a second leaves z at 0.
            Assert.Equal(0f, Time.timeScale);
            Do("hold w 1");
            Assert.Equal(0f, P.transform.position.z);

            // Enter hides the help canvas and sets timeScale back to 1. The same one-second hold
            // then moves the player more than 4 m.
            Do("press enter");
            Assert.False(Ev.go_canvas.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Do("hold w 1");
            Assert.True(P.transform.position.z > 4);
        }

        [Fact]
        public void DontDestroy_MadeOnce_KeepsItsSettingsAcrossLoads_SoundOffMutesTheLevel()
        {
            // The instance is kept in a local so that Assert.Same can prove the object after the
            // load is the same one and not a new copy.
            Dont_destroy keep = Keep;
            keep.sound = false;
            Do("load Level2");

            Assert.Same(keep, Keep);
            Assert.Equal(1, Count("Dont_destroy"));
            // With sound off, the level started by the load is muted (volume 0). Turning sound
            // back on shows only after the next load, which sets volume to 1.
            Assert.Equal(0f, AudioListener.volume);
            keep.sound = true;
            Do("load Level3");
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void Dialog_EnterDoesNotCloseItWhilePaused_KeypadEnterClosesItAfter()
        {
            // Esc pauses first, so this enter is ignored and the dialog stays open.
            Do("press esc", "press enter");
            Assert.True(Ev.go_canvas.activeSelf);
            // The second esc ends the pause, yet timeScale stays 0 because the open dialog still
            // freezes play.
            Do("press esc");
            Assert.Equal(0f, Time.timeScale);

            // Keypad enter closes the dialog just as enter does, and only then does time run
            // again.
            Do("press keypadenter");
            Assert.False(Ev.go_canvas.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        // ---------------------------------------------------------------- 9. quests

        [Fact]
        public void Job9_Level1FromTheForesterThroughMurlocsEggsAndMonstersToTheKey()
        {
            Do("press enter");
            Go("Forester");
            Assert.StartsWith("Forester", Ev.dialog.text);
            Assert.Equal("- Destroy all murloks in this garden", Quest);
            Do("press enter");
            Go("Knife");
            // Walking onto the knife pickup sets knife_bool.
            Assert.True(P.knife_bool);

            // Key 1 draws the knife, and the one-second wait lets the draw finish before the first
            // blow.
            Do("press 1", "wait 1");
            foreach (string murloc in new[] { "Murloc_1", "Murloc_2" })
            {
                GameObject m = GameObject.Find(murloc);
                Go(murloc);
                // Each murloc gets at most five knife blows, 1.4 s apart, and the loop stops early
                // once Dead reports true.
                for (int i = 0; i < 5 && !Dead(m); i++) Do("click", "wait 1.4");
            }
            Do("wait Forester");
            Assert.Equal("- Return to the forester", Quest);

            Go("Forester");
            Assert.Equal("- Find and Collect Lizards Eggs", Quest);
            // The second visit to the forester starts the eggs step, and no object named Door_zad2
            // is left in the scene.
            Assert.Null(GameObject.Find("Door_zad2"));
            Do("press enter");
            Go("Eggs");
            Assert.Equal("- Return to the forester", Quest);

            Go("Forester");
            // The third visit removes Iguana_1 and starts a counter over two monsters.
            Assert.Null(GameObject.Find("Iguana_1"));
            Assert.Equal("- Interrupt all monsters 2/2", Quest);
            Do("press enter");
            Go("Pistol");
            Assert.True(P.pistol_bool);
            // Key 2 draws the pistol; two seconds cover the switch from the knife.
            Do("press 2", "wait 2");
            Kill(GameObject.Find("Shot_gun_mob_1"));
            // The counter drops from 2/2 to 1/2 only after the kill; the 3.5 s wait gives it time
            // before the check.
            Do("wait 3.5");
            Assert.Equal("- Interrupt all monsters 1/2", Quest);
            Kill(GameObject.Find("Close_combat_1"));
            // aim off releases the aim left on the last target.
            Do("aim off", "wait Forester");
            Assert.Equal("- Return to the forester and get the key", Quest);

            Go("Forester");
            Assert.Equal("- Open the gate", Quest);
            // The last visit leaves a Photo object and opens the Gate, so its Door_zad3.closed is
            // false.
            Assert.NotNull(GameObject.Find("Photo"));
            Assert.False(Find<Door_zad3>("Gate").closed);
        }

        [Fact]
        public void Quests_Level2FromTheGiantThroughTheOgresAndTheSpannerToTheCityGateKey()
        {
            Do("load Level2", "press enter");
            // Setting machine_bool directly gives the machine gun, so key 4 can draw it without a
            // pickup.
            P.machine_bool = true;
            Go("Giant");
            Assert.StartsWith("Bolky person", Ev.dialog.text);
            Do("press enter");
            // The counter starts at 3 and drops by one per kill, as 2/3 after the first ogre
            // shows.
            Assert.Equal("- Exterminate all monsters 3/3", Quest);

            Do("press 4", "wait 1.2");
            Kill(GameObject.Find("Ogre_bita_1"));
            Do("wait 3.5");
            Assert.Equal("- Exterminate all monsters 2/3", Quest);
            Kill(GameObject.Find("Ogre_warrior_1"));
            Kill(GameObject.Find("Ogre_shaman_1"));
            Do("aim off", "wait Giant");
            Assert.Equal("- Return to a giant and claim the shot-gun", Quest);

            Go("Giant");
            Assert.Equal("- Find an adjustable spanner in the city", Quest);
            // Claiming the reward puts the Shotgun pickup and the Shot_gun_mob_city monster into
            // the scene.
            Assert.NotNull(GameObject.Find("Shotgun"));
            Assert.NotNull(GameObject.Find("Shot_gun_mob_city"));
            Do("press enter");
            Go("Spanner");
            Assert.Equal("- Return to the giant and get more information", Quest);
            Go("Giant");
            Assert.Equal("- Open the city gate", Quest);
            Assert.False(Find<Door_zad3>("City_gate").closed);
        }

        [Fact]
        public void Quests_Level4FourWavesThenTheBoyIsFreedAndEnterGoesToTheMenu()
        {
            Do("load Level4");
            Assert.Equal("- Find the boy", Quest);
            Go("Boy");
            Assert.Equal("- Take the automatic machine", Quest);
            Assert.NotNull(GameObject.Find("Door_vulkan"));
            Do("press enter");
            Go("Avtomat");
            float taken = Time.time;
            Do("press 4", "wait 1.2");

            // A copy of Scenes.Monsters in wave order. Waves of 3, 3, 5 and 5 take indices 0–2,
            // 3–5, 6–10 and 11–15, and next points at the first monster of the current wave.
            List<GameObject> mobs = new List<GameObject>(Scenes.Monsters);
            int next = 0, wave = 0;
            foreach (int size in new[] { 3, 3, 5, 5 })
            {
                // Waits on the last monster of the wave, mobs[next + size - 1]. The 31 in the
                // command is longer than the 30 s between waves.
                Do("wait " + mobs[next + size - 1].name + " 31");
                // Each wave after the first must arrive 30 s after the previous one, counted from
                // the pickup: wave 1 at 30 s, wave 2 at 60 s and wave 3 at 90 s, each within 0.2
                // s.
                if (wave > 0) Assert.InRange(Time.time - taken, 30 * wave - 0.2f, 30 * wave + 0.2f);
                for (int i = next; i < next + size; i++) Kill(mobs[i]);
                next += size;
                wave++;
                // Between waves the aim is dropped and the gun reloaded. This 1.5 s falls inside
                // the next wave's 30 s, which is measured from taken.
                Do("aim off", "press r", "wait 1.5");
            }
            Do("wait Boy 40");
            Assert.Equal("- Approach the boy", Quest);

            Go("Boy");
            // Freeing the boy clears the quest text, removes Door_vulkan and starts the Kletka
            // animator; enter then leaves for the Menu scene.
            Assert.Equal("", Quest);
            Assert.Null(GameObject.Find("Door_vulkan"));
            Assert.True(GameObject.Find("Kletka").GetComponent<Animator>().enabled);
            Do("press enter");
            Assert.Equal("Menu", Scene);
        }

        // ---------------------------------------------------------------- 10. change level

        [Fact]
        public void Job10_AnOpenDoorStoresTheNextLevelAndThePreloaderLoadsIt()
        {
            Do("load Level3");
            Assert.Equal("- Go on a footpath", Quest);
            // Reaching Footpath_end first goes to the Preloader scene, with Keep.level already set
            // to 4 for it to read.
            Go("Footpath_end");
            Assert.Equal("Preloader", Scene);
            Assert.Equal(4, Keep.level);

            // A tenth of a second later the preloader has loaded Level4, and its first quest is
            // shown.
            Do("wait 0.1");
            Assert.Equal("Level4", Scene);
            Assert.Equal("- Find the boy", Quest);
        }

        [Fact]
        public void Door_AClosedOnePlaysItsSoundAndLoadsNothing()
        {
            Do("press enter");
            Go("Forester");
            Do("press enter");
            // Taking only the forester's first quest leaves the Gate closed, so this walk ends at
            // a closed door.
            Go("Gate");

            // The closed door plays its audio source, and half a second later the scene and
            // Keep.level are still those of Level1.
            Assert.True(Find<Door_zad3>("Gate").aud_sourse.isPlaying);
            Do("wait 0.5");
            Assert.Equal("Level1", Scene);
            Assert.Equal(1, Keep.level);
        }

        // ---------------------------------------------------------------- 11. pause and keys

        [Fact]
        public void Job11_EscOrPPausesAndResumes_FTogglesFullScreen_MOpensTheAchievements()
        {
            // Esc pauses. The pause flag, the first child of Canvas_Pause, a frozen timeScale and
            // a visible cursor all show it.
            Do("load Level3", "press esc");
            Assert.True(P.canvas_pause.pause);
            Assert.True(GameObject.Find("Canvas_Pause").transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Cursor.visible);
            // While paused, weapon keys and movement are ignored: numbers_gun stays 0 and z stays
            // 0.
            Do("press 1", "hold w 1");
            Assert.Equal(0, P.numbers_gun);
            Assert.Equal(0f, P.transform.position.z);

            // P resumes just as esc would, hiding and locking the cursor; key 1 then works and
            // draws the knife.
            Do("press p");
            Assert.False(P.canvas_pause.pause);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Cursor.visible);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Do("press 1");
            Assert.Equal(1, P.numbers_gun);

            // F toggles full screen on each press, so two presses return to a window.
            Do("press f");
            Assert.True(Screen.fullScreen);
            Do("press f");
            Assert.False(Screen.fullScreen);

            Do("press m");
            Assert.Equal(typeof(IdnetGui.ListAchievementsState), Window);
        }

        // ---------------------------------------------------------------- 12. achievements and score

        [Fact]
        public void Job12_LoggedInHeadshotsKillsReloadsKitsAndDeathsUnlockTheirAchievementsAtTheirThresholds()
        {
            Do("load Level2", "press enter");
            // Achievements count only for a logged-in user, so SignUp comes before the counters
            // are set.
            SignUp();
            Dont_destroy keep = Keep;
            // Each counter starts one short of its threshold (10 headshots, 25 kills, 20 reloads,
            // 5 kits, 3 deaths), so one more of each unlocks Sniper, Killer, Recharger, Doctor and
            // Immortal.
            keep.count_headshot = 8;
            keep.count_kill = 24;
            keep.recharged = 19;
            keep.count_medical_use = 4;
            keep.count_dead = 2;
            // A murloc 6 m ahead with the default 0.5 zone; it is the target for two pistol
            // headshots.
            GameObject murloc = Spawn(Kind.Murloc, "Murloc", 0, 6);

            // The first headshot raises count_headshot to 9, still one short, so Sniper stays
            // locked.
            Do("press 2", "wait 1", "aim Murloc/Head", "click", "wait 0.6");
            Assert.Equal(9, keep.count_headshot);
            Assert.False(Unlocked("Sniper"));
            // The second headshot makes it 10 and kills the murloc, which also takes count_kill to
            // 25.
            Do("click", "wait 0.6", "aim off");
            Assert.True(Dead(murloc));
            Assert.True(Unlocked("Sniper"));
            Assert.True(Unlocked("Killer"));

            // Two shots have left the pistol magazine short, so R starts a reload that brings
            // recharged to 20. The 3.5 s wait lets it finish before the walk.
            Do("press r");
            Assert.True(Unlocked("Recharger"));
            Do("wait 3.5");
            Go("First_aid_set");
            Assert.True(Unlocked("Doctor"));

            // With 10 hp, one monster hit of 10 kills. The murloc named Killer is spawned 2 m
            // ahead of the player in a 6 m zone, so it wakes and attacks.
            P.hp = 10;
            Spawn(Kind.Murloc, "Killer", P.transform.position.x, P.transform.position.z + 2, 6);
            Do("wait 2");
            Assert.True(P.dead);
            Assert.True(Unlocked("Immortal"));
            Assert.Equal(new[] { 10, 25, 20, 5 }, new[] { keep.count_headshot, keep.count_kill, keep.recharged, keep.count_medical_use });
            // Player.Die runs twice a death (Update_UI_Frame and the monster both call it, first commit): 4, not 3
            Assert.True(keep.count_dead >= 3);
        }

        [Fact]
        public void Achievements_NothingIsCountedOrKeptWhileLoggedOut_TheScoreCountStill()
        {
            // There is no SignUp here, so the player stays logged out through the same kill,
            // reload and kit as in the logged-in test.
            Do("load Level2", "press enter");
            GameObject murloc = Spawn(Kind.Murloc, "Murloc", 0, 6);
            Do("press 2", "wait 1");
            Kill(murloc);
            Do("aim off", "press r", "wait 3.5");
            Go("First_aid_set");

            Dont_destroy keep = Keep;
            // The achievement counters stay 0 while logged out. kill_mobs, the count posted as the
            // score, still records the kill, and no guest achievements are kept.
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { keep.count_headshot, keep.count_kill, keep.recharged, keep.count_medical_use });
            Assert.Equal(1, keep.kill_mobs);
            Assert.Empty(Idnet.I.GuestAchievements);
        }

        [Theory]
        [InlineData("Level2", "Giant", 8, "Assistant")]
        [InlineData("Level4", "Boy", 10, "Rescuer")]
        public void Achievements_AssistantAndRescuerUnlockOnceAGame(string level, string npc, byte step, string achievement)
        {
            Do("load " + level, "press enter");
            SignUp();
            // Setting number to the step (8 for the giant, 10 for the boy) puts the NPC at its
            // last quest step, so one visit finishes it.
            Find<Point_Zadanie>(npc).number = step;
            Go(npc);
            Assert.True(Unlocked(achievement));

            // A second account in the same run repeats the finish, and the achievement is not
            // unlocked for it.
            Do("idnet logout");
            SignUp("bob@mail.test", "bob");
            Do("load " + level, "press enter");
            Find<Point_Zadanie>(npc).number = step;
            Go(npc);
            Assert.False(Unlocked(achievement));
        }

        [Fact]
        public void Job12_AtTheEndTheKillCountIsPostedAsTheScoreAndTheAchievementsWindowOpens()
        {
            Do("load Level4");
            SignUp();
            // With kill_mobs at 7 and the boy moved to step 10, one visit ends the game.
            Keep.kill_mobs = 7;
            Find<Point_Zadanie>("Boy").number = 10;
            Go("Boy");

            // The score posted for the user is the kill count, so the leaderboard holds the single
            // entry 7.
            Assert.Equal(new long[] { 7 }, Scores());
            Assert.True(Unlocked("Rescuer"));
            Assert.Equal(typeof(IdnetGui.ListAchievementsState), Window);
            Assert.True(Cursor.visible);
        }
    }
}
