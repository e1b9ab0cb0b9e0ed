// The id.net SDK as the game uses it: the window through the host's commands, the other calls through Idnet.I.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test drives the game with Do command strings from the World base, then checks the
    /// controls in Engine.Controls, the scripts in Engine.PageCalls and the state of Idnet.I.
    /// </summary>
    public class IdnetTests : World
    {
        static IdnetGui Gui { get { return Idnet.I.Gui; } }

        /// <summary>
        /// The type of Gui.Cfsm's current state, compared with IdnetGui's nested state types to
        /// tell which window is open.
        /// </summary>
        static Type Window { get { return Gui.Cfsm.ActiveType; } }

        /// <summary>The value of the field drawn after the label.</summary>
        static string Field(string label)
        {
            // The GUI stub records a field right after its label, so the control after the first
            // Label with this text is the field, and its Value is what the field returned.
            int i = Engine.Controls.FindIndex(c => c.Kind == "Label" && c.Text == label);
            return Engine.Controls[i + 1].Value;
        }

        /// <summary>The leaderboard's rows: the nickname buttons after the rank labels.</summary>
        static List<string> Rows()
        {
            var rows = new List<string>();
            for (int i = 0; i + 1 < Engine.Controls.Count; i++)
            {
                // A rank label such as <color=grey>2.</color> is followed by that row's nickname
                // button; stopping one short of the end keeps the next control in range.
                if (Regex.IsMatch(Engine.Controls[i].Text, @"^<color=grey>\d+\.</color>$")) rows.Add(Engine.Controls[i + 1].Text);
            }
            return rows;
        }

        /// <summary>Loads the script a page call inserts (js.src) from the id.net server, as the browser would.</summary>
        static string LoadScript(string pageCall)
        {
            string error;
            // The URL is the text between the quotes after js.src ='; the server's error is
            // discarded.
            return IdnetServer.Answer(Regex.Match(pageCall, "js.src ='([^']+)'").Groups[1].Value, null, out error);
        }

        /// <summary>
        /// The WWW stub finishes only on a later frame, so the wait lets the request complete and
        /// the callback set error before it is read.
        /// </summary>
        Exception CloudError(string key)
        {
            Exception error = null;
            Idnet.I.Get<string>(key, (pair, e) => error = e);
            Do("wait 0.1");
            return error;
        }

        T Cloud<T>(string key)
        {
            T value = default(T);
            Idnet.I.Get<T>(key, (pair, e) => value = pair.Value);
            Do("wait 0.1");
            return value;
        }

        void Posts(int count)
        {
            // Stores i under keys k0, k1 and so on, raising Idnet.ApiCallsCounter by count, as the
            // call limit tests rely on.
            for (int i = 0; i < count; i++) Idnet.I.Post("k" + i, i);
            Do("wait 0.1");
        }

        static PlayerScore Score(string player, long points)
        {
            // The table is highscores, the one ShowLeaderboard lists when no table is named.
            return new PlayerScore { playerid = player, playername = player, points = points, table = "highscores" };
        }

        // ---------------------------------------------------------------- 13. account

        [Fact]
        public void Account_RegisterLogInProfileAndLogOutThroughTheWindow()
        {
            // Each type command names the label drawn before a field; the last wait gives the
            // register request time to answer.
            Do("press enter", "press m", "gui REGISTER", "type Email ann@mail.test", "type Nickname ann",
                "type Password secret1", "gui Register", "wait 0.5");
            // A registration logs the user in, sends exactly one tracker event, reg, and closes
            // the window.
            Assert.True(Idnet.User.LoggedIn());
            Assert.Equal("reg", IdnetServer.TrackerLog.Single()["event"]);
            Assert.Equal(typeof(IdnetGui.ClosedState), Window);

            // a capital L typed into a field is no shortcut
            Do("press ctrl alt shift a", "type \"App Name\" Lake", "press shift l");
            Assert.True(Idnet.User.LoggedIn());

            // Once the window is closed, the same Shift+L logs the user out.
            Do("idnet close", "press shift l");
            Assert.False(Idnet.User.LoggedIn());

            LogIn();
            Assert.Equal("ann", Idnet.User.Current.Nickname);
            Do("press shift p");
            Assert.Equal(typeof(IdnetGui.ProfileState), Window);
            Assert.Equal("ann@mail.test", Field("Email"));
            Do("gui LOGOUT");
            Assert.False(Idnet.User.LoggedIn());
        }

        /// <summary>
        /// Each row gives the window, what is typed and the status shown; a null nickname is left
        /// untyped, so the third row is refused for a blank nickname.
        /// </summary>
        [Theory]
        [InlineData("login", "ann@mail.test", null, "wrong1", "Invalid login or password.")]
        [InlineData("register", "ann@mail.test", "bob", "secret2", "email has already been taken")]
        [InlineData("register", "bob@mail.test", null, "secret2", "nickname can't be blank")]
        public void Account_TheWindowShowsWhyItWasRefused(string window, string email, string nickname, string password, string status)
        {
            Do("press enter");
            SignUp();
            Do("press shift l", "idnet " + window, "type Email " + email, "type Password " + password);
            if (nickname != null) Do("type Nickname " + nickname);
            Do("gui " + (window == "login" ? "Login" : "Register"), "wait 0.5");

            Assert.Equal(status, Gui.StatusText);
            Assert.False(Idnet.User.LoggedIn());
            // After a refusal the window takes input again so the entry can be corrected.
            Assert.True(Gui.Interactable);
        }

        [Fact]
        public void Account_AutoLoginAnsweredByThePageLogsTheBrowsersUserIn()
        {
            Do("press enter");
            SignUp();
            // Loading the script of the last page call carrying sessionCookie= hands the session
            // to the server as a browser would, before Shift+L logs the game out.
            LoadScript(Engine.PageCalls.Last(c => c.Contains("sessionCookie=")));
            Do("press shift l");

            // Starts non-null so Assert.Null later proves the callback ran without an error.
            Exception result = new Exception("no answer");
            Idnet.I.AutoLogin((user, e) => result = e, true);
            Assert.Equal(typeof(IdnetGui.AutoLoginState), Window);
            string answer = LoadScript(Engine.PageCalls.Last(c => c.Contains("AutoLoginResult")));
            // The answer is a JSONP call, idnet_autologin(...); the group keeps the JSON inside.
            string json = Regex.Match(answer, @"^idnet_autologin\((.*)\)$").Groups[1].Value;
            // AutoLoginResult is non-public, so reflection hands it the JSON the page would send
            // back.
            typeof(Idnet).GetMethod("AutoLoginResult", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Idnet.I, new object[] { json });
            Do("wait 0.5");

            Assert.Null(result);
            Assert.True(Idnet.User.LoggedIn());
            Assert.Equal("ann", Idnet.User.Current.Nickname);
            Assert.StartsWith("Logged in!", Gui.StatusText);
        }

        [Fact]
        public void Account_AutoLoginWithoutAnAnswerGivesUpAfterFiveSeconds()
        {
            Exception result = null;
            Do("press enter");
            Idnet.I.AutoLogin((user, e) => result = e, true);

            // At 4.8 seconds the window still waits; 0.6 more reach 5.4, past the five-second
            // limit, so the callback gets a TimeoutException and the window closes.
            Do("wait 4.8");
            Assert.Equal(typeof(IdnetGui.AutoLoginState), Window);
            Do("wait 0.6");
            Assert.IsType<TimeoutException>(result);
            Assert.StartsWith("AutoLogin timed out.", Gui.StatusText);
            Assert.Equal(typeof(IdnetGui.ClosedState), Window);
            Assert.False(Idnet.User.LoggedIn());
        }

        // ---------------------------------------------------------------- 14. leaderboards

        [Fact]
        public void Leaderboard_ASubmittedScoreIsRankedInTheWindow()
        {
            Do("press enter");
            SignUp();
            // zed's 50 is saved straight into Playtomic, so ann's 40 ranks second: rows run from
            // highest points.
            Playtomic.Leaderboards.Save(Score("zed", 50), r => { });

            // Submitting opens the leaderboard window without a call to Leaderboard.
            Idnet.I.SubmitHighScore(40);
            Do("wait 0.1");

            Assert.Equal(typeof(IdnetGui.LeaderboardState), Window);
            Assert.Equal(new[] { "zed", "ann" }, Rows());
            Assert.Equal(2, Idnet.User.Current.Rank);
            Assert.Contains(Engine.Controls, c => c.Text == "<color=grey>Personal best:</color><color=#335EA7> 40</color>");
        }

        /// <summary>
        /// Points keep the higher score, 30 over 20; with the timer on the lower time wins, 30000
        /// over 40000, shown as 00:30:000.
        /// </summary>
        [Theory]
        [InlineData(false, 30, 20, 30, "<color=#335EA7> 30</color>")]
        [InlineData(true, 30000, 40000, 30000, "<color=#335EA7> 00:30:000</color>")]
        public void Leaderboard_KeepsTheBestScore(bool timer, int first, int second, int best, string shown)
        {
            Do("press enter");
            SignUp();
            Idnet.I.TimerLeaderboard = timer;
            Idnet.I.PostHighscore(first);
            Idnet.I.PostHighscore(second);
            Idnet.I.Leaderboard();
            Do("wait 0.1");

            Assert.Equal(best, Idnet.User.Current.BestScore);
            Assert.Equal(best, Idnet.I.Highscores.Single().Score);
            Assert.Contains(Engine.Controls, c => c.Text.EndsWith(shown) && c.Text.Contains("Personal best"));
        }

        [Fact]
        public void Leaderboard_ShowLeaderboardListsTheTableAskedFor_ItsCallbackGetsTheScoresOnClose()
        {
            Do("press enter");
            SignUp();
            Playtomic.Leaderboards.Save(Score("zed", 50), r => { });
            PlayerScore lap = Score("tim", 7);
            lap.table = "laps";
            Playtomic.Leaderboards.Save(lap, r => { });

            Idnet.I.ShowLeaderboard("laps");
            Do("wait 0.1");
            Assert.Equal(new[] { "tim" }, Rows());

            List<Highscore> closed = null;
            // With no table named the highscores table is listed, holding only zed; the callback
            // receives those scores when the window is closed.
            Idnet.I.ShowLeaderboard(callback: (scores, e) => closed = scores);
            Do("wait 0.1");
            Assert.Equal(new[] { "zed" }, Rows());
            Do("idnet close");
            Assert.Equal("zed", closed.Single().Nickname);
        }

        [Fact]
        public void Leaderboard_ShowsPagesOfTenAndFiltersByMode()
        {
            Do("press enter");
            SignUp();
            // The clock is moved so the scores get different dates: eight from 20 days ago worth
            // 100 to 107 and four from 3 days ago worth 10 to 13.
            DateTime now = DateTime.UtcNow;
            Playtomic.Now = () => now.AddDays(-20);
            for (int i = 0; i < 8; i++) Playtomic.Leaderboards.Save(Score("old" + i, 100 + i), r => { });
            Playtomic.Now = () => now.AddDays(-3);
            for (int i = 0; i < 4; i++) Playtomic.Leaderboards.Save(Score("week" + i, 10 + i), r => { });
            // Reset before ann posts 1, so hers is the only score from today and thirteen scores
            // exist in all.
            Playtomic.Now = () => now;
            Idnet.I.PostHighscore(1);

            Idnet.I.Leaderboard();
            Do("wait 0.1");
            // All time, page one holds the ten best: old7 down to old0, then week3 and week2.
            Assert.Equal(10, Rows().Count);
            Do("gui >");
            // Page two holds the last three, week1's 11 down to ann's 1.
            Assert.Equal(new[] { "week1", "week0", "ann" }, Rows());
            Assert.Contains(Engine.Controls, c => c.Text == "page 2");
            Do("gui 7 Days");
            Assert.Equal(new[] { "week3", "week2", "week1", "week0", "ann" }, Rows());
            Do("gui Today");
            Assert.Equal(new[] { "ann" }, Rows());
        }

        // ---------------------------------------------------------------- 15. achievements

        [Fact]
        public void Achievements_TheWindowCountsTheUnlockedOnes()
        {
            Do("press enter");
            SignUp();
            Playtomic.Achievements.Save(new PlayerAchievement { achievement = "Rescuer", achievementkey = "r", playerid = "zed" }, r => { });

            Find<Dont_destroy>("Dont_destroy").Assistant();
            Do("press m");

            Assert.Equal(typeof(IdnetGui.ListAchievementsState), Window);
            Assert.Equal("Congratulations! You have unlocked 1 achievement.", Gui.StatusText);
            // Sorting the labels ending in ocked must give exactly one Locked and one Unlocked.
            Assert.Equal(new[] { "Locked", "Unlocked" }, Engine.Controls.Where(c => c.Kind == "Label" && c.Text.EndsWith("ocked")).Select(c => c.Text).OrderBy(t => t));
        }

        [Fact]
        public void Achievements_AGuestsUnlocksAreKeptAndSentAtLogin()
        {
            Do("press enter");
            // A guest unlocks the same achievement twice, and nothing reaches Playtomic before a
            // login.
            Idnet.I.UnlockAchievement(new Idnet.AchievementUnlocker("Killer", "k"));
            Idnet.I.UnlockAchievement(new Idnet.AchievementUnlocker("Killer", "k"));
            List<PlayerAchievement> known = null;
            Playtomic.Achievements.List(new PAchievementOptions(), (list, r) => known = list);
            Assert.Empty(known);

            SignUp();
            // After SignUp, Playtomic holds one Killer entry unlocked for the new user and the
            // guest list is empty.
            Playtomic.Achievements.List(new PAchievementOptions { playerid = Idnet.User.Current.Pid }, (list, r) => known = list);
            Assert.True(known.Single(a => a.achievement == "Killer").HasUserUnlocked);
            Assert.Empty(Idnet.I.GuestAchievements);
        }

        // ---------------------------------------------------------------- 16. cloud data

        [Fact]
        public void CloudData_PostGetDeleteKeyAndDeleteAll()
        {
            Do("press enter");
            SignUp();
            Idnet.I.Post("level", 3);
            Idnet.I.Post("name", "ann's save");
            Do("wait 0.1");
            Assert.Equal(3, Cloud<int>("level"));
            Assert.Equal("ann's save", Cloud<string>("name"));

            // Deleting one key leaves the other: level fails while name still loads, until
            // DeleteAllProgress removes the rest.
            Idnet.I.DeleteKey("level");
            Do("wait 0.1");
            Assert.NotNull(CloudError("level"));
            Assert.Null(CloudError("name"));
            Idnet.I.DeleteAllProgress();
            Do("wait 0.1");
            Assert.NotNull(CloudError("name"));
        }

        [Fact]
        public void CloudData_LocalSaveModePostsNothing()
        {
            Do("press enter");
            SignUp();
            bool answered = false;
            // In LocalSave mode Post neither stores the value nor calls back; OnlineSave is set
            // again before CloudError reads the key.
            Idnet.I.CurrentMode = Idnet.GameMode.LocalSave;
            Idnet.I.Post("level", 3, (v, e) => answered = true);
            Do("wait 0.1");
            Idnet.I.CurrentMode = Idnet.GameMode.OnlineSave;

            Assert.False(answered);
            Assert.Equal("Key not found.", CloudError("level").Message);
        }

        [Fact]
        public void CloudData_LoggedOutEachCallReportsTheError()
        {
            // No wait follows these calls: each of the four must report the same error at once.
            var errors = new List<Exception>();
            Idnet.I.Post("level", 3, (v, e) => errors.Add(e));
            Idnet.I.Get<int>("level", (pair, e) => errors.Add(e));
            Idnet.I.DeleteKey("level", (key, e) => errors.Add(e));
            Idnet.I.DeleteAllProgress((key, e) => errors.Add(e));

            Assert.Equal(4, errors.Count);
            Assert.All(errors, e => Assert.Equal("Operation requires user to be Logged in.", e.Message));
        }

        // ---------------------------------------------------------------- 17. user levels

        [Fact]
        public void UserLevels_SaveListLoadAndRate()
        {
            Do("press enter");
            SignUp();
            PlayerLevel saved = null, loaded = null;
            // No wait is used here, so each callback has run by the time its call returns;
            // ListLevels also opens the user levels window.
            Idnet.I.SaveLevel("castle", "walls:4", (level, e) => saved = level);
            Idnet.I.ListLevels(e => { });
            Assert.Equal(typeof(IdnetGui.ListUserLevelsState), Window);
            Assert.Equal("castle", Idnet.I.UserLevels.Single().name);

            Idnet.I.RateLevel(saved, 10, (level, rating, e) => Assert.Null(e));
            Idnet.I.LoadLevel(saved, (level, e) => loaded = level);
            Assert.Equal("walls:4", loaded.data);
            Assert.Equal(10, loaded.rating);
            Assert.Equal("ann", loaded.playername);
        }

        /// <summary>
        /// Ratings just outside 0 to 10 are refused with ArgumentOutOfRangeException.
        /// </summary>
        [Theory]
        [InlineData(-1)]
        [InlineData(11)]
        public void UserLevels_ARatingOutsideZeroToTenIsRejected(int rating)
        {
            PlayerLevel level = null;
            Playtomic.PlayerLevels.Save(new PlayerLevel { name = "castle" }, (l, r) => level = l);
            Exception error = null;

            Idnet.I.RateLevel(level, rating, (l, n, e) => error = e);

            Assert.IsType<ArgumentOutOfRangeException>(error);
            // The stored level still has no votes, so a refused rating is never recorded.
            Playtomic.PlayerLevels.Load(level.levelid, (l, r) => Assert.Equal(0, l.votes));
        }

        // ---------------------------------------------------------------- 18. secret window

        [Fact]
        public void SecretWindow_ShowsTheAppAndClearsCacheResetsProgressAndLogsOut()
        {
            Do("press enter");
            SignUp();
            Idnet.I.Post("level", 3);
            // Ctrl+Alt+Shift+A opens the secret window, whose fields show the app, the SDK and
            // Unity versions and the API calls made so far.
            Do("wait 0.1", "press ctrl alt shift a");

            Assert.Equal(typeof(IdnetGui.SecretState), Window);
            Assert.Equal(Idnet.AppId, Field("App Id"));
            Assert.Equal("1.7.1", Field("Sdk-Version"));
            Assert.Equal(Application.unityVersion, Field("Unity-Version"));
            Assert.Equal("3", Field("Api Calls Count"));

            // Clearing the cache empties the nickname kept in PlayerPrefs under NicknamePrefsKey
            // plus AppId but leaves the cloud value 3; Reset Progress removes that.
            Assert.Equal("ann", PlayerPrefs.GetString(Idnet.NicknamePrefsKey + Idnet.AppId, ""));
            Do("gui Clear Unity's Cache");
            Assert.Equal("", PlayerPrefs.GetString(Idnet.NicknamePrefsKey + Idnet.AppId, ""));
            Assert.Equal(3, Cloud<int>("level"));
            Do("gui Reset Progress");
            Assert.NotNull(CloudError("level"));
            Do("gui Logout");
            Assert.False(Idnet.User.LoggedIn());
        }

        // ---------------------------------------------------------------- 19. page and links

        [Fact]
        public void Page_CallbacksLinksSessionCookieAndSilentSponsorLogin()
        {
            Do("press enter");
            // The first page call sets up a SendUnityMessage helper that calls unity.SendMessage
            // on this object's name; the callbacks below are called directly, as the page would.
            Idnet.I.GetRefererDomain();
            Idnet.I.GetUserAgent();
            Assert.Contains("unity.SendMessage('" + Idnet.I.name + "', functionName, message)", Engine.PageCalls[0]);
            Assert.Contains("SendUnityMessage('RefererDomainCallback'", Engine.PageCalls[0]);
            Assert.Contains("SendUnityMessage('UserAgentCallback'", Engine.PageCalls[1]);
            Idnet.I.RefererDomainCallback("https://games.example/play/1");
            Idnet.I.UserAgentCallback("Mozilla/5.0");
            Assert.Equal("games.example", Idnet.I.DomainName);
            Assert.Equal("Mozilla/5.0", Idnet.I.UserAgent);

            // Cleared so the next four calls can be compared in order: the Y8 logo and More Games
            // both use OpenURL, the id.net logo opens a tab by script and Log becomes console.log.
            Engine.PageCalls.Clear();
            Idnet.I.Y8LogoClicked();
            Idnet.I.IdnetLogoClick_OnMouseDown();
            Idnet.I.MoreGamesClick();
            Idnet.I.Log("hello");
            Assert.Equal(new[] { "OpenURL http://www.y8.com/", "window.open('https://www.id.net/','_blank');",
                "OpenURL http://www.y8.com/", "console.log(hello)" }, Engine.PageCalls);

            SignUp();
            // SignUp sends a page call with the user's session cookie, and a second later the page
            // is asked to run silentLogin.
            Assert.Contains(Engine.PageCalls, c => c.Contains("&sessionCookie=" + Idnet.User.Current.SessionCookie + "'"));
            Do("wait 1");
            Assert.Contains("try { IdnetHelpers.silentLogin(); } catch(error){}", Engine.PageCalls);

            Idnet.I.PostHighscore(5);
            Idnet.I.Leaderboard();
            // Clicking ann's nickname button opens that user's id.net profile by Pid.
            Do("wait 0.1", "gui ann");
            Assert.Equal("window.open('https://www.id.net/profiles/" + Idnet.User.Current.Pid + "','_blank');", Engine.PageCalls.Last());
        }

        /// <summary>
        /// Each row gives a referer and the flags the lists must set; the Y8 logo opens its site
        /// everywhere except on a sponsor.
        /// </summary>
        [Theory]
        [InlineData("https://stolen-games.example/play/1", true, false)]
        [InlineData("https://sponsor-games.example/play/1", false, true)]
        [InlineData("https://games.example/play/1", false, false)]
        public void Page_ProtectionListsMarkBlacklistedAndSponsorSites(string referer, bool blacklisted, bool sponsor)
        {
            // The lists load during the first wait, before the referer is given.
            Idnet.I.Protection();
            Do("wait 0.1");
            Idnet.I.RefererDomainCallback(referer);
            Do("wait 0.1");
            Idnet.I.Y8LogoClicked();

            Assert.Equal(blacklisted, Idnet.I.IsBlacklisted);
            Assert.Equal(sponsor, Idnet.I.IsSponsor);
            Assert.Equal(!sponsor, Engine.PageCalls.Contains("OpenURL http://www.y8.com/"));
        }

        // ---------------------------------------------------------------- 20. call limiting

        [Fact]
        public void CallLimit_At150CallsFurtherCallsAreBlocked()
        {
            Do("press enter");
            SignUp();
            // Posting the difference brings the counter to exactly 150 whatever SignUp used.
            Posts(150 - Idnet.ApiCallsCounter);
            Assert.Equal(150, Idnet.ApiCallsCounter);

            bool answered = false;
            // A call past the limit never calls back and is not counted.
            Idnet.I.Get<int>("k0", (pair, e) => answered = true);
            Do("wait 0.1");
            Assert.False(answered);
            Assert.Equal(150, Idnet.ApiCallsCounter);
        }

        [Fact]
        public void CallLimit_WarnsFrom75CallsAndForgetsCallsAfterFiveMinutes()
        {
            Do("press enter");
            SignUp();
            // Standard error is captured for the warning and restored in finally for the tests
            // that follow.
            TextWriter stderr = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                // 74 calls give no warning; the 75th brings it.
                Posts(74 - Idnet.ApiCallsCounter);
                Assert.DoesNotContain("Too many IDnet Api calls", log.ToString());
                Posts(1);
                Assert.Contains("Too many IDnet Api calls", log.ToString());
            }
            finally
            {
                Console.SetError(stderr);
            }

            // After 301 seconds, past five minutes, earlier calls are forgotten, so one new post
            // leaves the counter at 1.
            Do("wait 301");
            Posts(1);
            Assert.Equal(1, Idnet.ApiCallsCounter);
        }
    }
}
