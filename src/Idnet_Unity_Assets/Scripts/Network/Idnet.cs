/*
 * Singleton MonoBehaviour that wraps the id.net web API (user data storage, login, register,
 * auto-login, protection lists) and the Playtomic services (leaderboards, achievements, player
 * levels), and drives the IdnetGui state machine. Most public methods first check preconditions
 * with RequireUserLoggedIn or RequireAppId and build a JSON POST with GetWww. They then hand the
 * request to CR_ProcessAsync, which waits for the response, counts the call in a rolling window,
 * turns transport and body errors into exceptions, and passes the parsed dictionary to a parser
 * lambda before the callback runs. Methods that open a window store their callback in a Closed*
 * delegate, and the matching Close* method fires it once and clears it when the GUI closes.
 * User.Current, AppId, Headers and the AppId-suffixed PlayerPrefs keys are static state shared by
 * every call, so Initialize must run before the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using extrastrings;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;
using StringBuilder = System.Text.StringBuilder;

/// <summary>
/// The Main Idnet Controller that acts as an API interface for many services.
/// </summary>
public class Idnet : MonoBehaviour
{
	#region ("Constants").

	// For User Prefs.
    public const string ApiPrefsKey = "IdNetApi.";

    /// <summary>
    /// Each key below is used with AppId appended, so stored values differ per game; for example,
    /// the session token of app "abc" is stored under "IdNetApi.SessionTokenabc".
    /// </summary>
    public const string SessionPrefsKey = ApiPrefsKey + "SessionToken";
    public const string SessionCookiePrefsKey = ApiPrefsKey + "SessionCookie";
    public const string NicknamePrefsKey = ApiPrefsKey + "Nickname";
    public const string EmailPrefsKey = ApiPrefsKey + "Email";
    public const string PidPrefsKey = ApiPrefsKey + "Pid";
    public const string BestScorePrefsKey = ApiPrefsKey + "BestScore";
    public const string CurrentScorePrefsKey = ApiPrefsKey + "CurrentScore";
	public const string TrackerPrefsKey = ApiPrefsKey + "TrackerUUID";
	public const string GamenamePrefsKey = ApiPrefsKey + "GameName";
    public const string ApiVersion = "1";
    private const string BaseApiUrl = "https://www.id.net/api/";
    private const string PostHighscoreApiUrl = "https://www.id.net/api/";
    private const string UserDataUrl = "https://www.id.net/api/user_data/";
    private const string LeaderboardGetUrl = "https://www.id.net/api/v1/json/leaderboard?client_id=";
    public const string ProtectionGetUrl = "https://www.id.net/api/v1/json/protection-lists";
    public const string TrackerApiUrl = "https://t.id.net/log";	
	/// <summary>
	/// CR_AutoLoginTimeout waits this many seconds and then reports a TimeoutException if the
	/// auto-login window is still showing.
	/// </summary>
	private const float AutoLoginTimeoutSeconds = 5;
	
	// For PlayTomic
	public const string PlayomicHostUrl		= "https://playtomic.id.net/v1";
	/// <summary>
	/// Sent as perpage by every leaderboard listing; the page number sent with it is clamped to at
	/// least 1.
	/// </summary>
	public const int HighscoresPerLeaderboardPage = 10;

	/// <summary>
	/// Used as a prefix for log messages and as the GameObject name given to an instance created by
	/// I; the injected JavaScript addresses this object through SendMessage by its current name.
	/// </summary>
	private const string IDNET = "IDNET(Idnet.cs)";

    #endregion

    #region ("Gui Fields").

	/// <summary>
	/// Its Cfsm state machine shows every window, and most methods dereference it directly, so it
	/// must be assigned before any API call.
	/// </summary>
	public IdnetGui Gui;

	/// <summary>
	/// Set to false by Protection when the referrer matches an approved domain.
	/// </summary>
	[HideInInspector]
	public bool IsLogoClickable = true;

	/// <summary>
	/// Set to true by Protection when the referrer URL contains a blacklisted entry; nothing in
	/// this class sets it back to false.
	/// </summary>
	[HideInInspector]
	public bool IsBlacklisted;

	/// <summary>
	/// Set to true by Protection together with clearing IsLogoClickable.
	/// </summary>
	[HideInInspector]
	public bool IsSponsor;

	#endregion

	#region ("Lists").

	/// <summary>
	/// Filled by Protection with any leading dot removed from each entry.
	/// </summary>
	[HideInInspector]
	public List<string> ApprovedDomainsList = new List<string>();

	[HideInInspector]
	public List<string> BlacklistedUrlsList = new List<string>();

	/// <summary>
	/// Holds the Time.time of each processed API response; AddApiCount and CheckApiCount drop
	/// entries older than 300 seconds, so Count is the number of calls in the last five minutes.
	/// </summary>
	private readonly List<float> _apiCountTimerList = new List<float>();

	/// <summary>
	/// Static mirror of that rolling count: AddApiCount logs an error from 75, and CR_ProcessAsync
	/// refuses to run a request once it reaches 150.
	/// </summary>
	public static int ApiCallsCounter;

	#endregion

    #region ("User Achievements").

    /// <summary>
    /// Maps achievement name to key for unlocks made while logged out; a repeated name keeps its
    /// first key, and LoginAndRegisterGuiCallback replays and clears the entries after a successful
    /// login.
    /// </summary>
    [HideInInspector]
	public Dictionary<string, string> GuestAchievements = new Dictionary<string, string>();

	#endregion

	#region ("üêà Playtomic").

    /// <summary>
    /// The member name is lowercased into the mode option, so Last7Days is sent as "last7days".
    /// </summary>
    public enum LeaderboardMode
    {
        Today,
        Last7Days,
        Last30Days,
        AllTime,
    }

	/// <summary>
	/// Initialize sets this to 1, and a leaderboard call without a page number resets it to 1.
	/// </summary>
	public int LeaderboardPage { get; set; }

	/// <summary>
	/// Holds the normalized table name: "default", "Default", null and empty all become
	/// "highscores", and the refresh methods reload this table.
	/// </summary>
	public string LeaderboardTable { get; set; }

	/// <summary>
	/// When true, highest=false is sent so lower scores rank first; every score method copies
	/// TimerLeaderboard in while this is false, so once true it stays true.
	/// </summary>
	public bool ReverseLeaderboard { get; set; }

	public bool TimerLeaderboard { get; set; }

	public LeaderboardMode LeaderboardModeValue { get; set; }

	public bool AllowDuplicateLeaderboardResults { get; set; }

	/// <summary>
	/// Set only through AutoLogin's optional argument, and then kept for later AutoLogin calls.
	/// </summary>
	public bool DisplayAutoLoginWindow { get; set; }

	public static string SdkVersion = "1.7.1";
	
    #endregion

    #region ("Game Modes").

    /// <summary>
    /// Only Post reads this: in LocalSave it returns before any request and never calls its
    /// callback.
    /// </summary>
    public enum GameMode
    {
        OnlineSave = 0,
        LocalSave = 1
    }

    #endregion

    #region ("Lists And Highscores").

    [HideInInspector]
    public List<Highscore> Highscores = new List<Highscore>();

    [HideInInspector]
    public List<Highscore> BestScoreList = new List<Highscore>();

    [HideInInspector]
    public List<PlayerLevel> UserLevels = new List<PlayerLevel>();

    #endregion

    #region ("Events").

	[HideInInspector]
	public GameMode CurrentMode;

	[Obsolete("Use Idnet.User.Current instead.")]
	public User CurrentUser { get { return User.Current; } }

	/// <summary>
	/// Its non-null value also tells LoginAndRegisterGuiCallback that a login or register window is
	/// waiting; CloseLoginRegisterGui invokes it once with User.Current and LoginRegisterException.
	/// </summary>
	public System.Action<User, Exception> ClosedLoginRegister;
    public Exception LoginRegisterException;

    /// <summary>
    /// Set by Profile and fired once by CloseProfileGui with ProfileException.
    /// </summary>
    public System.Action<Exception> ClosedProfile;
    public Exception ProfileException;

    /// <summary>
    /// Fired by CloseLeaderboardGui with the current Highscores and LeaderboardException; a null
    /// callback passed to a leaderboard method keeps the earlier delegate.
    /// </summary>
    public System.Action<List<Highscore>, Exception> ClosedLeaderboard;
    public Exception LeaderboardException;

	/// <summary>
	/// Besides being fired by CloseAutoLoginGui, this gates AutoLoginRequestCallback: when it is
	/// null, a late or uncalled-for result only triggers the silent sponsor login.
	/// </summary>
	public System.Action<User, Exception> ClosedAutoLogin;
    public Exception AutoLoginException;

	/// <summary>
	/// Wraps the caller's callback for ListAchievements and fires with ListAchievementsException
	/// when CloseGui runs.
	/// </summary>
	public System.Action<Exception> ClosedListAchievements;
    public Exception ListAchievementsException;

	/// <summary>
	/// Wraps ListLevels' callback; the exception stored by the Playtomic response is passed when
	/// the GUI closes.
	/// </summary>
	public System.Action<Exception> ClosedUserLevels;
    public Exception UserLevelsException;

    #endregion

    #region ("IDNET IDNET SDK").
	/// <summary>
	/// Reads and writes PlayerPrefs directly on every access, returning an empty string when
	/// nothing is stored for this AppId.
	/// </summary>
	public string TrackerUuid
	{
		get { return PlayerPrefs.GetString(TrackerPrefsKey + AppId, string.Empty); }
		set { PlayerPrefs.SetString(TrackerPrefsKey + AppId, value); }
	}

	/// <summary>
	/// Stored per AppId like TrackerUuid, so it survives restarts without an explicit save.
	/// </summary>
	public string GameName
	{
		get { return PlayerPrefs.GetString(GamenamePrefsKey + AppId, string.Empty); }
		set { PlayerPrefs.SetString(GamenamePrefsKey + AppId, value); }
	}

    /// <summary>
    /// The logo and more-games handlers forward to BrandingScript, whose component Initialize adds;
    /// each _OnMouseDown variant calls the matching new-tab method.
    /// </summary>
    public void Y8LogoClicked()
	{
		BrandingScript.ClickedLogo();
	}
	public void Y8LogoClicked_OnMouseDown()
	{
		BrandingScript.ClickedLogo_NewTab();
	}

	public void IdnetLogoClick()
	{
		BrandingScript.IdnetLink();
	}
	public void IdnetLogoClick_OnMouseDown()
	{
		BrandingScript.IdnetLink_NewTab();
	}

	public void MoreGamesClick()
	{
		BrandingScript.ClickedMoreGames();
	}
	public void MoreGamesClick_OnMouseDown()
	{
		BrandingScript.ClickedMoreGames_NewTab();
	}

	/// <summary>
	/// Sends the session and key to user_data/retrieve; the parser reads "jsondata", strips one
	/// pair of surrounding quotes, and uses the text as is for string or deserializes it as JSON
	/// for any other T, so a stored text "[1,2]" comes back as an int[] for T = int[].
	/// </summary>
	public void Get<T>(string key, Action<KeyValuePair<string, T>, Exception> callback = null)
    {
        try
        {
			// A logged-out user makes this throw synchronously; the catch below then hands the key
			// and default(T) to the callback.
			RequireUserLoggedIn();
			

            var postData = new Dictionary<string, object>
            {
                {"session", User.Current.SessionToken},
                {"key", key}
            };

            var requestUrl = UserDataUrl + "retrieve";
            var www = GetWww(postData, requestUrl);

            // Errors from the response or from the parser are caught inside CR_ProcessAsync, shown
            // on the GUI, and passed to the callback with a default value.
            StartCoroutine(CR_ProcessAsync<KeyValuePair<string, T>>(www, dataResult =>
            {
                var data = dataResult["jsondata"].ToString();
                data = RemoveQuotes(data);

                T value;
                if (typeof(T) == typeof(string))
                {
                    value = (T)(object)data;
                }
                else
                {
                    value = JsonConvert.DeserializeObject<T>(data);
                }

                return new KeyValuePair<string, T>(key, value);
            }, callback));
        }
        catch (Exception e)
        {
            // Without a callback, a setup failure reaches the caller as an exception.
            if (callback != null)
            {
                callback(new KeyValuePair<string, T>(key, default(T)), e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// The value is serialized to a JSON string before being placed in the body, so the server
    /// receives JSON inside a string field; an int 5 is sent as "value":"5".
    /// </summary>
    public void Post<T>(string key, T value, Action<T, Exception> callback = null)
    {
        // Local mode returns before any check, and the callback is not invoked.
        if (I.CurrentMode == GameMode.LocalSave)
        {
            return;
        }

        try
        {
			RequireUserLoggedIn();
			

            var postData = new Dictionary<string, object>
            {
                {"session", User.Current.SessionToken},
                {"key", key},
                {"value", JsonConvert.SerializeObject(value)}
            };

            var requestUrl = UserDataUrl + "submit";
            var www = GetWww(postData, requestUrl);

            StartCoroutine(CR_ProcessAsync<T>(www, dataResult =>
            {
                var status = dataResult["status"].ToString();
                // The status must read "ok" after quote removal; anything else becomes an
                // ApiException that carries the raw status text.
                if (RemoveQuotes(status) != "ok")
                {
                    throw new ApiException("WWW Response: " + status);
                }
                return value;
            }, callback));
        }
        catch (Exception e)
        {
            if (callback != null)
            {
                callback(default(T), e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Calls user_data/remove for one key; the callback receives the key on both success and
    /// failure so the caller can tell which deletion finished.
    /// </summary>
    public void DeleteKey(string key, Action<string, Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn();

            var postData = new Dictionary<string, object>
            {
                {"session", User.Current.SessionToken},
                {"key", key}
            };

            var requestUrl = UserDataUrl + "remove";
            var www = GetWww(postData, requestUrl);

            StartCoroutine(CR_ProcessAsync<string>(www, dataResult =>
            {
                var status = dataResult["status"].ToString();
                if (RemoveQuotes(status) != "ok")
                {
                    throw new ApiException("WWW Response: " + status);
                }
                return key;
            }, callback));
        }
        catch (Exception e)
        {
            if (callback != null)
            {
                callback(key, e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Asks user_data/remove_all with only the session token; the callback receives an empty string
    /// in place of a key on both paths.
    /// </summary>
    public void DeleteAllProgress(Action<string, Exception> callback = null)
    {
        try
        {
            var key = string.Empty;

            RequireUserLoggedIn();

            var postData = new Dictionary<string, object>
            {
                {"session", User.Current.SessionToken}
            };

            var requestUrl = UserDataUrl + "remove_all";
            var www = GetWww(postData, requestUrl);

            StartCoroutine(CR_ProcessAsync<string>(www, dataResult =>
            {
                var status = dataResult["status"].ToString();
                if (RemoveQuotes(status) != "ok")
                {
                    throw new ApiException("WWW Response: " + status);
                }

                return key;
            }, callback));
        }
        catch (Exception e)
        {
            var key = string.Empty;

            if (callback != null)
            {
                callback(key, e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Opens ListUserLevelsState and requests the player's levels; the caller's callback is not
    /// called on the response but wrapped in ClosedUserLevels, which fires when CloseGui runs.
    /// </summary>
    public void ListLevels(Action<Exception> callback)
    {
        try
        {
            var options = new PPlayerLevelOptions();

            // Emptied before the request, and replaced only when the response carries a non-null
            // list.
            UserLevels.Clear();
            ClosedUserLevels = exception =>
            {
                if (callback != null)
                {
                    callback(exception);
                }
            };

            Gui.Cfsm.SetState<IdnetGui.ListUserLevelsState>();

            Playtomic.PlayerLevels.List(options,
                delegate (List<PlayerLevel> userLevels, int numLevels, PResponse response)
                {
                    // Stored for CloseUserLevelsGui; a failure is also shown through
                    // Gui.ServerException.
                    UserLevelsException = GeneratePlaytomicException(response);

                    if (userLevels != null)
                    {
                        UserLevels = userLevels;
                    }
                    
                    if (GeneratePlaytomicException(response) != null)
                    {
                        Gui.ServerException(GeneratePlaytomicException(response));
                    }
                });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Builds a PlayerLevel owned by the current user's nickname and pid and saves it through
    /// Playtomic.
    /// </summary>
    public void SaveLevel(string levelName, string objectData, Action<PlayerLevel, Exception> callback)
    {
        try
        {
            RequireUserLoggedIn();

            var level = new PlayerLevel
            {
                name = levelName,
                data = objectData,
                playername = User.Current.Nickname,
                playerid = User.Current.Pid
            };

            // The surrounding try covers only the setup; without a callback, a failed response is
            // thrown from inside this delegate and not by SaveLevel.
            Playtomic.PlayerLevels.Save(level, delegate (PlayerLevel playerLevel, PResponse response)
            {
                var exception = GeneratePlaytomicException(response);

                if (callback != null)
                {
                    callback(playerLevel, exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
            if (callback != null)
            {
                callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Loads by level.levelid, so level must be non-null; a null level raises inside the try and is
    /// routed to the callback.
    /// </summary>
    public void LoadLevel(PlayerLevel level, Action<PlayerLevel, Exception> callback)
    {
        try
        {
            RequireUserLoggedIn();

            Playtomic.PlayerLevels.Load(level.levelid, delegate(PlayerLevel responseLevel, PResponse response)
            {
                var exception = GeneratePlaytomicException(response);

                if (callback != null)
                {
                    callback(responseLevel, exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
            if (callback != null)
            {
                callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

	/// <summary>
	/// Ratings from 0 to 10 inclusive are accepted; 11 throws an ArgumentOutOfRangeException that
	/// the catch passes to the callback with the same level and rating. This method does not
	/// require a login.
	/// </summary>
	public void RateLevel(PlayerLevel level, int rating, Action<PlayerLevel, int, Exception> callback)
	{
		try
		{
			const int minRating = 0;
			const int maxRating = 10;
			if (rating < minRating || rating > maxRating)
			{
				throw new ArgumentOutOfRangeException("Rating must be out of ten!");
			}

			Playtomic.PlayerLevels.Rate(level.levelid, rating, delegate (PResponse response)
            {
                var exception = GeneratePlaytomicException(response);

                if (callback != null)
                {
                    callback(level, rating, exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
		}
		catch (Exception e)
		{
            if (callback != null)
            {
                callback(level, rating, e);
            }
            else
            {
                throw;
            }
		}
	}
    #endregion

    #region ("Portals and Leaderboards").

	/// <summary>
	/// Needs AppId but not a login: it clears the cached achievements, opens ListAchievementsState
	/// and asks for the list of User.Current.Pid; the caller's callback is deferred until the GUI
	/// closes.
	/// </summary>
	public void ListAchievements(Action<Exception> callback = null)
    {
        try
        {
            RequireAppId();

            User.Current.Achievements.Clear();
            ClosedListAchievements = exception =>
            {
                if (callback != null)
                {
                    callback(exception);
                }
            };

            // The state instance is captured so the response can push the list into the window
            // that was opened here.
            var achievementState = Gui.Cfsm.SetState<IdnetGui.ListAchievementsState>();

            var options = new PAchievementOptions {playerid = User.Current.Pid};

            Playtomic.Achievements.List(options, delegate (List<PlayerAchievement> achievements, PResponse response)
            {
                var exception = GeneratePlaytomicException(response);
                if (exception != null)
                {
                    Gui.ServerException(exception);
                }
                else
                {
                    // On success the user's list is replaced by the response, which can be empty;
                    // on failure the list stays cleared.
                    User.Current.Achievements = achievements;
                    achievementState.AchievementListUpdated(achievements);
                }
            });
        }
        catch (Exception e)
        {
            if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Logged out, the unlock is queued in GuestAchievements and the method returns without a
    /// callback; logged in, it is saved with duplicates disallowed under the current pid and
    /// nickname.
    /// </summary>
    public void UnlockAchievement(AchievementUnlocker achievementUnlocker, Action<Exception> callback = null)
    {
        try
        {
			if (!User.LoggedIn())
			{
				if (!GuestAchievements.ContainsKey(achievementUnlocker.Name))
				{
					GuestAchievements.Add(achievementUnlocker.Name, achievementUnlocker.Key);
				}
				return;
			}

            var playerAchievement = new PlayerAchievement
            {
                achievement = achievementUnlocker.Name,
                achievementkey = achievementUnlocker.Key,
                allowduplicates = false,
                playerid = User.Current.Pid,
                playername = User.Current.Nickname
            };

            Playtomic.Achievements.Save(playerAchievement, delegate (PResponse response)
            {
                var exception = GeneratePlaytomicException(response);
                if (callback != null)
                {
                    callback(exception);
                }
            });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

	/// <summary>
	/// Requires a logged-out user, stores the callback in ClosedLoginRegister and opens LoginState;
	/// the request itself is made by Login(string, string, ...).
	/// </summary>
	public void LoginRegister(Action<Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn(false);

            ClosedLoginRegister = (user, exception) =>
            {
                if (callback != null)
                {
                    callback(exception);
                }
            };

            Gui.Cfsm.SetState<IdnetGui.LoginState>();
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Behaves the same as LoginRegister.
    /// </summary>
    public void Login(Action<Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn(false);

            ClosedLoginRegister = (user, exception) =>
            {
                if (callback != null)
                {
                    callback(exception);
                }
            };

            Gui.Cfsm.SetState<IdnetGui.LoginState>();
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Like Login(callback), but opens RegisterState.
    /// </summary>
    public void Register(Action<Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn(false);

            ClosedLoginRegister = (User user, Exception exception) =>
            {
                if (callback != null)
                {
                    callback(exception);
                }
            };

            Gui.Cfsm.SetState<IdnetGui.RegisterState>();
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Requires a logged-out user and an AppId, then disables the GUI and posts app_id, login and
    /// password to user_data/login; SetUser builds the User and LoginAndRegisterGuiCallback handles
    /// the result.
    /// </summary>
    public void Login(string email, string password, Action<User, Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn(false);
			
			RequireAppId();

			Gui.Interactable = false;

			string requestUrl = UserDataUrl + "login";
            var www = GetWww(new Dictionary<string, object>
            {
                {"app_id", AppId},
                {"login", email},
                {"password", password}
            }, requestUrl);

			// SetUser runs inside CR_ProcessAsync's try, so a reply without "user" or "data" is
			// reported as an API error.
			StartCoroutine(CR_ProcessAsync<User>(www, SetUser, (user, exception) => LoginAndRegisterGuiCallback(user, exception, callback)));
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Posts email, nickname and password to user_data/register; a reply without a session key
    /// makes LoginAndRegisterGuiCallback log in with the same email.
    /// </summary>
    public void Register(string email, string password, string nickname, Action<User, Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn(false);
			
			Gui.Interactable = false;

			RequireAppId();

			var requestUrl = UserDataUrl + "register";
            var www = GetWww(new Dictionary<string, object>
            {
                {"app_id", AppId},
                {"email", email},
                {"nickname", nickname},
                {"password", password}
            }, requestUrl);

			StartCoroutine(CR_ProcessAsync<User>(www, SetUser, (user, exception) => LoginAndRegisterGuiCallback(user, exception, callback)));
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }


    /// <summary>
    /// Only opens SecretState; the callback sees only a synchronous failure to change state.
    /// </summary>
    public void SecretWindow(Action<Exception> callback = null)
    {
        try
        {
            Gui.Cfsm.SetState<IdnetGui.SecretState>();
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Fetches the protection lists with a plain GET and uses the referrer-waiting overload, so
    /// parsing starts only after RefererDomain is set; GetDomain or GetRefererDomain must have been
    /// called, or the wait loop keeps yielding.
    /// </summary>
    public void Protection(Action<Exception> callback = null)
    {
        try
        {
            var getPost = new WWW(ProtectionGetUrl);

            StartCoroutine(CR_ProcessAsync<string>(getPost, dataResult =>
            {
                var blacklistedUrls = JsonConvert.DeserializeObject<string[]>(dataResult["blacklisted_urls"].ToString());
                var approvedDomains = JsonConvert.DeserializeObject<string[]>(dataResult["approved_domains"].ToString());

                foreach (var urlString in blacklistedUrls)
                {
                    var url = urlString.StartsWith(".") ? urlString.Remove(0, 1) : urlString;
                    BlacklistedUrlsList.Add(url);
                }

                foreach (var aDomain in approvedDomains)
                {
                    var domain = aDomain.StartsWith(".") ? aDomain.Remove(0, 1) : aDomain;
                    ApprovedDomainsList.Add(domain);
                }

                // The blacklist and approved-domain checks are independent, so one referrer can
                // set both IsBlacklisted and IsSponsor.
                foreach (var urlString in BlacklistedUrlsList)
                {
                    if (I.RefererDomain.Contains(urlString))
                    {
                        I.IsBlacklisted = true;
                    }
                }

                foreach (var domain in ApprovedDomainsList)
                {
                    if (I.RefererDomain.Contains(domain))
                    {
                        I.IsSponsor = true;
                        I.IsLogoClickable = false;
                    }
                }

                // This overload of CR_ProcessAsync discards the parser's return value.
                return I.RefererDomain;
            }, callback, true));
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Requires a logged-in user; ResetUser clears the identity, the scores and the password field
    /// and saves them, then the status line reports the logout. The callback is only reached on
    /// failure.
    /// </summary>
    public void Logout(Action<Exception> callback = null)
    {

        Debug.Log(IDNET + " clearing logged-in user's cache");


        try
        {
            RequireUserLoggedIn();

            ResetUser();
            User.Current.SaveLocally();

            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Logged out.";
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Asks Playtomic for the current player's entries in the normalized table, in the order set by
    /// ReverseLeaderboard, and copies the first entry into User.Current.BestScore and Rank; when no
    /// entries come back, both become 0.
    /// </summary>
    public void GetBestScore(string leaderboardTable, Action<Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn();

            BestScoreList.Clear();

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            // For example, "Default" or null becomes "highscores", while "weekly" is kept as is.
            var table = leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable) ? "highscores" : leaderboardTable;

			var options = new PLeaderboardOptions
            {
                table = table,
                highest = !ReverseLeaderboard,
				playerid = User.Current.Pid
            };

            Playtomic.Leaderboards.List(options, delegate(List<PlayerScore> playerScores, int numScores, PResponse response)
            {
                var exception = GeneratePlaytomicException(response);
                // Stored on the singleton, so a failure here also becomes the LeaderboardException
                // that CloseLeaderboardGui reports.
                I.LeaderboardException = exception;

                if (exception != null)
                {
                    Gui.ApiException(exception);
                    if (callback != null)
                    {
                        callback(exception);
                    }
                    return;
                }

                BestScoreList = playerScores.Select(playerScore => new Highscore
                {
                    Score = playerScore.points,
                    Rank = playerScore.rank
                }).ToList();

                if (BestScoreList.Count == 0)
                {
					User.Current.BestScore = 0; User.Current.Rank = 0;
                }

                // The loop breaks after one pass, so only the first returned entry counts;
                // BestScore writes straight to PlayerPrefs.
                foreach (var highscore in BestScoreList)
                {
                    User.Current.BestScore = (int) highscore.Score;
                    User.Current.Rank = (int) highscore.Rank;
                    break;
                }
                // The failure path returned earlier, so the exception is null here.
                if (callback != null)
                {
                    callback(exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }
	
	/// <summary>
	/// Same as the overload above, fixed to the "highscores" table.
	/// </summary>
	public void GetBestScore(Action<Exception> callback = null)
    {
        try
        {
            RequireUserLoggedIn();

            BestScoreList.Clear();

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }


			var options = new PLeaderboardOptions
            {
                table = "highscores",
                highest = !ReverseLeaderboard,
				playerid = User.Current.Pid
            };

            Playtomic.Leaderboards.List(options, delegate(List<PlayerScore> playerScores, int numScores, PResponse response)
            {
                var exception = GeneratePlaytomicException(response);
                I.LeaderboardException = exception;

                if (exception != null)
                {
                    Gui.ApiException(exception);
                    if (callback != null)
                    {
                        callback(exception);
                    }
                    return;
                }

                BestScoreList = playerScores.Select(playerScore => new Highscore
                {
                    Score = playerScore.points,
                    Rank = playerScore.rank
                }).ToList();

                if (BestScoreList.Count == 0)
                {
					User.Current.BestScore = 0; User.Current.Rank = 0;
                }

                foreach (var highscore in BestScoreList)
                {
                    User.Current.BestScore = (int) highscore.Score;
                    User.Current.Rank = (int) highscore.Rank;
                    break;
                }
                if (callback != null)
                {
                    callback(exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Disables the GUI, clears Highscores, saves each optional argument that was given into its
    /// property so later refreshes reuse it, opens LeaderboardState and lists one page; the
    /// caller's callback fires only when CloseLeaderboardGui runs.
    /// </summary>
    public void Leaderboard(string leaderboardTable, Action<List<Highscore>, Exception> callback = null, int? pageNumber = null, LeaderboardMode? mode = null, bool? allowDuplicateResults = null)
    {
        try
        {
            RequireAppId();
			
			Gui.Interactable = false;

            Highscores.Clear();

                if (pageNumber.HasValue)
                {
                    // Page numbers below 1 are clamped, so 0 or -3 both request page 1.
                    LeaderboardPage = Mathf.Max(pageNumber.Value, 1);
                }

                if (mode.HasValue)
                {
                    LeaderboardModeValue = mode.Value;
                }

                if (allowDuplicateResults.HasValue)
                {
                    AllowDuplicateLeaderboardResults = allowDuplicateResults.Value;
                }

                LeaderboardTable = leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable) ? "highscores" : leaderboardTable;

                // With no page number the view starts at page 1; a logged-in user also gets
                // GetBestScore started without a callback, and it runs alongside the listing.
                if (User.LoggedIn())
                {
                    if (!pageNumber.HasValue)
                    {
                        GetBestScore(LeaderboardTable);
                        LeaderboardPage = 1;
                    }
                }
                else
                {
                    if (!pageNumber.HasValue)
                    {
                        LeaderboardPage = 1;
                    }
                }

                // A null callback leaves any earlier ClosedLeaderboard in place, so
                // RefreshLeaderboard, which passes null, keeps the first caller's callback.
                if (callback != null)
                {
                    ClosedLeaderboard = callback;
                }

                var leaderboardState = Gui.Cfsm.SetState<IdnetGui.LeaderboardState>();

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            // With the defaults, the options are page 1, 10 per page, highest unless reversed, and
            // mode "alltime".
            var options = new PLeaderboardOptions
                {
                    table = LeaderboardTable,
                    page = LeaderboardPage,
                    perpage = HighscoresPerLeaderboardPage,
                    highest = !ReverseLeaderboard,
                    allowduplicates = AllowDuplicateLeaderboardResults,
                    mode = LeaderboardModeValue.ToString().ToLowerInvariant(),
                };

                Playtomic.Leaderboards.List(options, delegate(List<PlayerScore> playerScores, int numScores, PResponse response)
                {
                    var exception = GeneratePlaytomicException(response);
					
					// The GUI is re-enabled before the error check, so it becomes usable again
					// after a failure as well.
					Gui.Interactable = true;
                    I.LeaderboardException = exception;

                    if (exception != null)
                    {
                        Gui.ApiException(exception);
                        return;
                    }

                    // Entries are mapped without Rank, unlike GetBestScore, which reads only
                    // points and rank.
                    Highscores = playerScores.Select(playerScore => new Highscore
                    {
                        Nickname = playerScore.playername,
                        Pid = playerScore.playerid,
                        Score = playerScore.points,
                        UpdatedAtDt = playerScore.updatedat,
                        RDate = playerScore.rdate
                    }).ToList();

                    if (Highscores.Count != 0)
                    {
                        foreach (var highscore in Highscores)
                        {
                            if (highscore.Pid == User.Current.Pid)
                            {
                                User.Current.CurrentScore = User.Current.CurrentScore;
                            }
                        }
                    }
                    // Updates the state captured before the request, even if another state has
                    // become active since.
                    leaderboardState.LeaderboardsUpdated(Highscores);
                });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
				callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

	/// <summary>
	/// Same flow as the table overload, fixed to "highscores".
	/// </summary>
	public void Leaderboard(Action<List<Highscore>, Exception> callback = null, int? pageNumber = null, LeaderboardMode? mode = null, bool? allowDuplicateResults = null)
    {
        try
        {
            RequireAppId();
			
			Gui.Interactable = false;

            Highscores.Clear();

                if (pageNumber.HasValue)
                {
                    LeaderboardPage = Mathf.Max(pageNumber.Value, 1);
                }

                if (mode.HasValue)
                {
                    LeaderboardModeValue = mode.Value;
                }

                if (allowDuplicateResults.HasValue)
                {
                    AllowDuplicateLeaderboardResults = allowDuplicateResults.Value;
                }

                LeaderboardTable = "highscores";

                if (User.LoggedIn())
                {
                    if (!pageNumber.HasValue)
                    {
                        GetBestScore(LeaderboardTable);
                        LeaderboardPage = 1;
                    }
                }
                else
                {
                    if (!pageNumber.HasValue)
                    {
                        LeaderboardPage = 1;
                    }
                }

                if (callback != null)
                {
                    ClosedLeaderboard = callback;
                }

                var leaderboardState = Gui.Cfsm.SetState<IdnetGui.LeaderboardState>();

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            var options = new PLeaderboardOptions
                {
                    table = LeaderboardTable,
                    page = LeaderboardPage,
                    perpage = HighscoresPerLeaderboardPage,
                    highest = !ReverseLeaderboard,
                    allowduplicates = AllowDuplicateLeaderboardResults,
                    mode = LeaderboardModeValue.ToString().ToLowerInvariant(),
                };

                Playtomic.Leaderboards.List(options, delegate(List<PlayerScore> playerScores, int numScores, PResponse response)
                {
                    var exception = GeneratePlaytomicException(response);
					
					Gui.Interactable = true;
                    I.LeaderboardException = exception;

                    if (exception != null)
                    {
                        Gui.ApiException(exception);
                        return;
                    }

                    Highscores = playerScores.Select(playerScore => new Highscore
                    {
                        Nickname = playerScore.playername,
                        Pid = playerScore.playerid,
                        Score = playerScore.points,
                        UpdatedAtDt = playerScore.updatedat,
                        RDate = playerScore.rdate
                    }).ToList();

                    if (Highscores.Count != 0)
                    {
                        foreach (var highscore in Highscores)
                        {
                            if (highscore.Pid == User.Current.Pid)
                            {
                                User.Current.CurrentScore = User.Current.CurrentScore;
                            }
                        }
                    }
                    leaderboardState.LeaderboardsUpdated(Highscores);
                });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
				callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

	/// <summary>
	/// Valid only while LeaderboardState is active; it reloads the stored table, page and mode, and
	/// passing the page explicitly keeps the page and skips GetBestScore.
	/// </summary>
	public void RefreshLeaderboard()
	{
		if (Gui.Cfsm.ActiveType != typeof(IdnetGui.LeaderboardState))
		{
			throw new InvalidOperationException("RefreshLeaderboard must be called while leaderboard is active.");
		}
		Leaderboard(LeaderboardTable, null, LeaderboardPage, LeaderboardModeValue);
	}

    /// <summary>
    /// Same flow as Leaderboard(string, ...), with the table defaulting to "highscores".
    /// </summary>
    public void ShowLeaderboard(string leaderboardTable = "highscores", Action<List<Highscore>, Exception> callback = null, int? pageNumber = null, LeaderboardMode? mode = null, bool? allowDuplicateResults = null)
    {
        try
        {
            RequireAppId();
			
			Gui.Interactable = false;

            Highscores.Clear();
            
                if (pageNumber.HasValue)
                {
                    LeaderboardPage = Mathf.Max(pageNumber.Value, 1);
                }

                if (mode.HasValue)
                {
                    LeaderboardModeValue = mode.Value;
                }

                if (allowDuplicateResults.HasValue)
                {
                    AllowDuplicateLeaderboardResults = allowDuplicateResults.Value;
                }

                LeaderboardTable = leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable) ? "highscores" : leaderboardTable;

                if (User.LoggedIn())
                {
                    if (!pageNumber.HasValue)
                    {
                        GetBestScore(LeaderboardTable);
                        LeaderboardPage = 1;
                    }
                }
                else
                {
                    if (!pageNumber.HasValue)
                    {
                        LeaderboardPage = 1;
                    }
                }

                if (callback != null)
                {
                    ClosedLeaderboard = callback;
                }

                var leaderboardState = Gui.Cfsm.SetState<IdnetGui.LeaderboardState>();

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            var options = new PLeaderboardOptions
                {
                    table = LeaderboardTable,
                    page = LeaderboardPage,
                    perpage = HighscoresPerLeaderboardPage,
                    highest = !ReverseLeaderboard,
                    allowduplicates = AllowDuplicateLeaderboardResults,
                    mode = LeaderboardModeValue.ToString().ToLowerInvariant(),
                };

                Playtomic.Leaderboards.List(options, delegate(List<PlayerScore> playerScores, int numScores, PResponse response)
                {
                    var exception = GeneratePlaytomicException(response);
					
					Gui.Interactable = true;
                    I.LeaderboardException = exception;

                    if (exception != null)
                    {
                        Gui.ApiException(exception);
                        return;
                    }

                    Highscores = playerScores.Select(playerScore => new Highscore
                    {
                        Nickname = playerScore.playername,
                        Pid = playerScore.playerid,
                        Score = playerScore.points,
                        UpdatedAtDt = playerScore.updatedat,
                        RDate = playerScore.rdate
                    }).ToList();

                    if (Highscores.Count != 0)
                    {
                        foreach (var highscore in Highscores)
                        {
                            if (highscore.Pid == User.Current.Pid)
                            {
                                User.Current.CurrentScore = User.Current.CurrentScore;
                            }
                        }
                    }

                    leaderboardState.LeaderboardsUpdated(Highscores);
                });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
				callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

	/// <summary>
	/// Refresh variant of ShowLeaderboard with the same active-state precondition as
	/// RefreshLeaderboard.
	/// </summary>
	public void RefreshShowLeaderboard()
	{
		if (Gui.Cfsm.ActiveType != typeof(IdnetGui.LeaderboardState))
		{
			throw new InvalidOperationException("RefreshLeaderboard must be called while leaderboard is active.");
		}
        ShowLeaderboard(LeaderboardTable, null, LeaderboardPage, LeaderboardModeValue);
	}

    /// <summary>
    /// The score is saved as CurrentScore in PlayerPrefs even when logged out; a logged-out call
    /// then returns without a callback. Otherwise the score is saved to the normalized table, and
    /// the callback receives the submitted points as a long.
    /// </summary>
    public void PostHighscore(int score, string leaderboardTable, Action<long, Exception> callback = null)
    {
        try
        {
            User.Current.CurrentScore = score;

            if (!User.LoggedIn())
            {
                return;
            }

            LeaderboardTable = leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable) ? "highscores" : leaderboardTable;

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            var playerScore = new PlayerScore
            {
                playerid = User.Current.Pid,
                playername = User.Current.Nickname,
                points = score,
                table = LeaderboardTable,
                allowduplicates = false,
                highest = !ReverseLeaderboard
            };

            Playtomic.Leaderboards.Save(playerScore, delegate (PResponse response)
            {
                var exception = GeneratePlaytomicException(response);

                if (callback != null)
                {
                    callback(playerScore.points, exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
				callback(score, e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Same as the table overload, always posting to "highscores".
    /// </summary>
    public void PostHighscore(int score, Action<long, Exception> callback = null)
    {
        try
        {
            User.Current.CurrentScore = score;

            if (!User.LoggedIn())
            {
                return;
            }

            if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            var playerScore = new PlayerScore
            {
                playerid = User.Current.Pid,
                playername = User.Current.Nickname,
                points = score,
                table = "highscores",
                allowduplicates = false,
                highest = !ReverseLeaderboard
            };

            Playtomic.Leaderboards.Save(playerScore, delegate (PResponse response)
            {
                var exception = GeneratePlaytomicException(response);

                if (callback != null)
                {
                    callback(playerScore.points, exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
				callback(score, e);
            }
            else
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Logged in, it posts and then opens the leaderboard for that table when the post succeeds;
    /// logged out, it opens the login window and posts only if the user is logged in when that
    /// window closes.
    /// </summary>
    public void SubmitHighScore(int highscore, string leaderboardTable = null)
    {
        if (User.LoggedIn())
        {
            // The default table names go to the overloads without a table, so the post and the
            // display both use "highscores".
            if (leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable))
            {
                I.PostHighscore(highscore, (score, postHighscoreException) =>
                {
                    if (postHighscoreException == null)
                    {
                        I.Leaderboard();
                    }
                });
            }
            else
            {
                I.PostHighscore(highscore, leaderboardTable, (score, postHighscoreException) =>
                {
                    if (postHighscoreException == null)
                    {
                        I.Leaderboard(leaderboardTable);
                    }
                });
            }

            
        }
        else
        {
            // This lambda becomes ClosedLoginRegister and runs when CloseLoginRegisterGui fires; a
            // login that was abandoned fails the LoggedIn check and nothing is posted.
            I.Login(loginRegisterException =>
            {
                if (User.LoggedIn())
                {
                    Debug.Log("User logged in: Nickname " + User.Current.Nickname);

                    if (leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable))
                    {
                        I.PostHighscore(highscore, (score, postHighscoreException) =>
                        {
                            if (postHighscoreException == null)
                            {
                                I.Leaderboard();
                            }
                        });
                    }
                    else
                    {
                        I.PostHighscore(highscore, leaderboardTable, (score, postHighscoreException) =>
                        {
                            if (postHighscoreException == null)
                            {
                                I.Leaderboard(leaderboardTable);
                            }
                        });
                    }

                    
                }
            });
        }
    }

    /// <summary>
    /// Differs from PostHighscore in requiring a login: a logged-out call goes to the callback with
    /// the score instead of returning silently, and CurrentScore is not updated.
    /// </summary>
    public void SubmitScore(int score, string leaderboardTable, Action<long, Exception> callback = null)
    {

		
		try
        {
            RequireUserLoggedIn();
            User.Current.CurrentScore = score;

			
            LeaderboardTable = leaderboardTable == "highscores" || leaderboardTable == "default" || leaderboardTable == "Default" || string.IsNullOrEmpty(leaderboardTable) ? "highscores" : leaderboardTable;
			if (!ReverseLeaderboard)
            {
                ReverseLeaderboard = TimerLeaderboard;
            }

            var playerScore = new PlayerScore
            {
                playerid = User.Current.Pid,
                playername = User.Current.Nickname,
                points = score,
                table = LeaderboardTable,
				allowduplicates = false,
                highest = !ReverseLeaderboard
            };

            Playtomic.Leaderboards.Save(playerScore, delegate (PResponse response)
            {
                var exception = GeneratePlaytomicException(response);

                if (callback != null)
                {
                    callback(playerScore.points, exception);
                }
                else if (exception != null)
                {
                    throw exception;
                }
            });
        }
        catch (Exception e)
        {
			if (callback != null)
            {
				callback(score, e);
            }
            else
            {
                throw;
            }
        }
    }

    #endregion

    #region ("AutoLoginAutoLoginAsynch").

	/// <summary>
	/// Injects a script tag into the host page that requests the autologin endpoint with the app id
	/// and the stored session cookie; its JSONP reply calls idnet_autologin, which AutoLogin
	/// defines.
	/// </summary>
	public void SetSessionCookie(Action<User, Exception> callback = null)
    {
        try
        {
            Application.ExternalEval(
				"\r\n\t        var js = document.createElement('script');\n" +
			    "js.src ='https://www.id.net/api/user_data/autologin?callback=idnet_autologin&app_id=" + AppId + "&sessionCookie=" + User.Current.SessionCookie + "';\n" +
			    "var first = document.getElementsByTagName('script')[0];\n" +
			    "first.parentNode.insertBefore(js, first);\n"
			    );
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }


    /// <summary>
    /// Runs SilentSponserLogin 1.2 seconds later through Invoke by method name, so renaming that
    /// method breaks this call.
    /// </summary>
    public void InvokeSilentSponser()
    {
        Invoke("SilentSponserLogin", 1.2f);
    }
	
    public void SilentSponserLogin()
    {
        try
        {
            // The JavaScript catches its own errors, so the C# catch only sees a failure of
            // ExternalEval itself.
            Application.ExternalEval("try { IdnetHelpers.silentLogin(); } catch(error){}");
        }
        catch
        {
            I.Log("silent sponser-login failed.");
        }
    }

	/// <summary>
	/// Starts the timeout first, stores the callback (overwriting any earlier one, even with null),
	/// shows the window if requested, then injects JavaScript that defines idnet_autologin to
	/// forward the JSON reply to AutoLoginResult on this object and adds the JSONP script tag.
	/// </summary>
	public void AutoLogin(Action<User, Exception> callback = null, bool? displayAutoLoginWindow = null)
    {
        try
        {
			// Runs on every call; if AutoLoginState is still active after the timeout, a
			// TimeoutException is reported through AutoLoginRequestCallback.
			StartCoroutine(CR_AutoLoginTimeout());

            ClosedAutoLogin = callback;

            if (displayAutoLoginWindow.HasValue)
            {
                DisplayAutoLoginWindow = displayAutoLoginWindow.Value;
            }

            if (DisplayAutoLoginWindow)
            {
                Gui.Cfsm.SetState<IdnetGui.AutoLoginState>();
            }

            Application.ExternalEval(
				"window.idnet_autologin = function (object){"+
			"\r\n\t\t\tUnityObject2.instances[0].getUnity().SendMessage('" + name + "', 'AutoLoginResult', JSON.stringify(object));"+
			"\r\n     }"+
			"\r\n\t     var js = document.createElement('script');\n" +
			"js.src ='https://www.id.net/api/user_data/autologin?callback=idnet_autologin&app_id=" + AppId + "';\n" +
			"var first = document.getElementsByTagName('script')[0];\n" +
			"first.parentNode.insertBefore(js, first);\n");
        }
        catch (Exception e)
        {
			if (callback != null)
            {
                callback(null, e);
            }
            else
            {
                throw;
            }
        }
    }

    #endregion

    #region ("User Profile Details").

	/// <summary>
	/// Requires a logged-in user, stores the callback as ClosedProfile and opens ProfileState.
	/// </summary>
	public void Profile(Action<Exception> callback = null)
	{
		try
		{
			RequireUserLoggedIn();
			
			ClosedProfile = callback;

			Gui.Cfsm.SetState<IdnetGui.ProfileState>();
		}
		catch (Exception e)
        {
			if (callback != null)
            {
                callback(e);
            }
            else
            {
                throw;
            }
        }
	}

    #endregion

    #region ("Login, Register and AutoLogin GUI Callbacks").

	/// <summary>
	/// Reached from the page through SendMessage; the reply is parsed into a dictionary and then a
	/// User, and a failure at any step, malformed JSON included, is reported with a null user.
	/// </summary>
	private void AutoLoginResult(string response)
    {
        try
        {
            var jsonData = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
            AutoLoginRequestCallback(AutoLoginParser(jsonData), null);
        }
        catch (Exception e)
        {
            AutoLoginRequestCallback(null, e);
        }
    }

    /// <summary>
    ///to set timeScale to 0 from call from JavaScript
    /// </summary>
    /// <param name="response"></param>
    private void SetTimeScale(string response)
    {
        try
        {
            // int.Parse accepts only whole numbers, so "0" pauses and "1" restores normal speed,
            // while "0.5" fails and is only logged.
            Time.timeScale = int.Parse(response);
        }
        catch
        {
            I.Log("Time Scaling failed.");
        }
    }
	
	private void SetAudio(string response)
	{
		try 
		{
			// Parsed as an int, so only whole values such as 0 or 1 set the volume; anything else
			// is logged.
			AudioListener.volume = int.Parse (response);
		} 
		catch 
		{
			I.Log("Audio Sound variation failed.");
		}
		
	}


    /// <summary>
    /// The silent sponsor login is scheduled first, even when no auto-login callback is waiting;
    /// after that, the method records the exception, shows an error or a "Logged in!" status, and
    /// closes the window.
    /// </summary>
    private void AutoLoginRequestCallback(User user, Exception exception)
    {        
        I.InvokeSilentSponser();
        if (ClosedAutoLogin == null)
        {
            return;
        }

        AutoLoginException = exception;

        if (exception != null)
        {
            var server = exception as ServerException;
            if (server != null)
            {
                Gui.ServerException(server);
            }
            else
            {
                Gui.ApiException(exception);
            }
        }
        else
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Logged in!";
        }

        // Close this gui through the statemachine if possible.
        if (Gui.Cfsm.ActiveType == typeof(IdnetGui.AutoLoginState))
        {
            // When the auto-login window is showing, closing goes through ClosingState; otherwise
            // ClosedAutoLogin is fired directly.
            Gui.Cfsm.SetState<IdnetGui.ClosingState>();
        }
        else
        {
            CloseAutoLoginGui();
        }
    }
    #endregion

    /// <summary>
    /// Started by AutoLogin; if the result already arrived and the window has left AutoLoginState,
    /// the timeout does nothing.
    /// </summary>
    private IEnumerator CR_AutoLoginTimeout()
	{
		yield return new WaitForSeconds(AutoLoginTimeoutSeconds);

		// If we're still showing the autologin window, close it.
		if (Gui.Cfsm.ActiveType == typeof(IdnetGui.AutoLoginState))
		{
			AutoLoginRequestCallback(null, new TimeoutException("AutoLogin timed out."));
		}
	}

    /// <summary>
    /// User.Current is replaced and persisted only when the reply carries a session token;
    /// otherwise the previous User.Current is returned unchanged.
    /// </summary>
    private User AutoLoginParser(Dictionary<string, object> jsonData)
    {
        var user = SetUser(jsonData);
		
		if (User.LoggedIn(user))
		{
			User.Current = SetUser(jsonData);
			User.Current.SaveLocally();
		}
		return User.Current;
    }

    #region ("Core Functions").

    /// <summary>
    /// Reports the Gui component's useGUILayout flag.
    /// </summary>
    public bool IsShowingGui()
    {
        return Gui.useGUILayout;
    }


    /// <summary>
    /// When 150 or more calls fall in the current window, the coroutine prunes and logs, re-enables
    /// and closes the GUI (firing any pending Closed* delegates) and ends without calling the
    /// callback. Otherwise it waits for the response, counts it, turns errors into exceptions and
    /// passes the parsed data to the parser.
    /// </summary>
    public IEnumerator CR_ProcessAsync<T>(WWW www, Func<Dictionary<string, object>, T> parser, Action<T, Exception> callback)
    {
		if (ApiCallsCounter >= 150)
			{
				CheckApiCount();
				Gui.Interactable = true;
				I.CloseGui();
                yield break;
            }
       
        // Wait for WWW POST to finish
        yield return www;

        Exception finalException = null;
		T value = default(T);
        try
        {
			AddApiCount();
            // A transport error becomes a ServerException, shown through Gui.ServerException
            // rather than Gui.ApiException.
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new ServerException(www.error);
            }

            var data = ParseData<T>(www.text);
            // A body with an "error" field is reported as an ApiException carrying that field's
            // text.
            if (data.ContainsKey("error"))
            {
                throw new ApiException(data["error"].ToString());
            }
			
            if (data.ContainsKey("errors"))
            {
                // "errors" is read as field-to-messages, and the first pair ends processing;
                // {"errors":{"email":["is taken"]}} produces "email is taken".
                var errors = JsonConvert.DeserializeObject<Dictionary<string, object[]>>(data["errors"].ToString());
                foreach (var error in errors)
                {
                    throw new ApiException(error.Key + " " + error.Value[0]);
                }
            }

			// Parser exceptions are caught by the general handler and shown through
			// Gui.ApiException.
			value = parser(data);
        }
        catch (ServerException e)
        {
            finalException = e;
            Gui.ServerException(e);
        }
        catch (Exception e)
        {
            finalException = e;
            Gui.ApiException(e);
        }

        // The callback gets default(T) on failure; without a callback, the failure is thrown from
        // inside the coroutine.
        if (callback != null)
        {
            callback(value, finalException);
        }
        else if (finalException != null)
        {
            throw finalException;
        }
    }


	/// <summary>
	/// Variant whose callback takes only the exception and whose parser result is discarded; with
	/// waitForReferrer set, it yields frame by frame until RefererDomain is known before counting
	/// and parsing.
	/// </summary>
	public IEnumerator CR_ProcessAsync<T>(WWW www, Func<Dictionary<string, object>, T> parser, Action<Exception> callback, bool waitForReferrer)
    {
		if (ApiCallsCounter >= 150)
			{
				CheckApiCount();
				Gui.Interactable = true;
				I.CloseGui();
                yield break;
            }
		
        // Wait for WWW POST to finish
        yield return www;

        if (waitForReferrer)
        {
            while (string.IsNullOrEmpty(I.RefererDomain))
            {
                yield return null;
            }
        }

        Exception finalException = null;
        try
        {
			AddApiCount();
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new ServerException(www.error);
            }

            var data = ParseData<T>(www.text);
			
            if (data.ContainsKey("error"))
            {
                throw new ApiException(data["error"].ToString());
            }
            if (data.ContainsKey("errors"))
            {
                var errors = JsonConvert.DeserializeObject<Dictionary<string, object[]>>(data["errors"].ToString());
                foreach (var error in errors)
                {
                    throw new ApiException(error.Key + " " + error.Value[0]);
                }
            }

            parser(data);
        }
        catch (ServerException e)
        {
            Debug.Log(IDNET + e);
            finalException = e;
            Gui.ServerException(e);
        }
        catch (Exception e)
        {
            Debug.Log(IDNET + e);
            finalException = e;
            Gui.ApiException(e);
        }

        if (callback != null)
        {
            callback(finalException);
        }
        else if (finalException != null)
        {
            throw finalException;
        }
    }

    /// <summary>
    /// The User is read from "user", or from "data" when "user" is absent (a KeyNotFoundException
    /// if neither exists); sessionKey and sessionCookie are copied when present, and without
    /// sessionKey the user does not count as logged in.
    /// </summary>
    private User SetUser(Dictionary<string, object> jsonData)
    {
        var user = JsonConvert.DeserializeObject<User>(jsonData.ContainsKey("user")
                ? jsonData["user"].ToString()
                : jsonData["data"].ToString());
        if (jsonData.ContainsKey("sessionKey"))
        {
            user.SessionToken = jsonData["sessionKey"].ToString();
        }
		if (jsonData.ContainsKey("sessionCookie"))
        {
            user.SessionCookie = jsonData["sessionCookie"].ToString();
        }
        return user;
    }

    /// <summary>
    /// Acts only while a login or register window is waiting; a failure is stored and returns
    /// early, since CR_ProcessAsync already showed it. Success sets User.Current, runs the
    /// follow-up steps for the active state, replays guest achievements, fires ClosedLoginRegister
    /// and moves to ClosingState.
    /// </summary>
    private void LoginAndRegisterGuiCallback(User user, Exception exception, Action<User, Exception> callback)
    {
        if (ClosedLoginRegister == null)
        {
            return;
        }

        LoginRegisterException = exception;

        if (exception != null)
        {
            return;
        }

        User.Current = user;

        // If the user is not logged in, this is the silent-login version of login or register.
        if (!User.LoggedIn())
        {
            // A reply without a session logs in again with the same email and Gui.PasswordField,
            // re-entering this method, so the password field must still hold the typed password.
            Login(User.Current.Email, Gui.PasswordField, (user1, exception1) => LoginAndRegisterGuiCallback(user1, exception1, callback));
            return;
        }

        // Registration also sends the "reg" tracker stat before refreshing the session cookie and
        // scheduling the silent sponsor login.
        if (Gui.Cfsm.ActiveType == typeof(IdnetGui.RegisterState))
        {			
			I.StartCoroutine(IdnetTracker.CR_SendTrackerStats("reg"));
            I.SetSessionCookie();		
            I.InvokeSilentSponser();
        }

        if (Gui.Cfsm.ActiveType == typeof(IdnetGui.LoginState))
        {			
            I.SetSessionCookie();
            I.InvokeSilentSponser();
        }


        // User.Current is logged in by now, so each replayed unlock takes the Playtomic path
        // instead of being queued again; the dictionary is cleared after the loop, not during it.
        if (GuestAchievements.Count > 0)
        {
            foreach (var achievementKeyVal in GuestAchievements)
            {
                var achievement = new AchievementUnlocker(achievementKeyVal.Key, achievementKeyVal.Value);
                I.UnlockAchievement(achievement);
            }
            GuestAchievements.Clear();
        }

        Gui.StatusTextColor = Color.grey;
        Gui.StatusText = "Login successful.";
        Gui.Interactable = true; 

        // Fired before the state change, so the waiting callback sees the logged-in User.Current
        // and a null exception.
        CloseLoginRegisterGui();

        Gui.Cfsm.SetState<IdnetGui.ClosingState>();
    }

    /// <summary>
    /// Throws when the login state differs from the one required; Login passes false, so a
    /// signed-in user gets "Operation requires user to be Logged out."
    /// </summary>
    public void RequireUserLoggedIn(bool yes = true)
    {
        if (User.LoggedIn() != yes)
        {
            throw new InvalidOperationException("Operation requires user to be "
                                                + (yes ? "Logged in" : "Logged out") + ".");
        }
    }

    public void RequireAppId()
    {
        if (string.IsNullOrEmpty(AppId))
        {
            throw new InvalidOperationException("AppId is null or empty.");
        }
    }

    /// <summary>
    /// When the first character is a double quote, both the first and the last character are
    /// dropped, so "\"ok\"" becomes "ok"; an empty string throws IndexOutOfRangeException at the
    /// index access.
    /// </summary>
    public static string RemoveQuotes(string stringWithQuotes)
    {
        var firstCharacter = stringWithQuotes[0];
        if (firstCharacter == '"')
        {
            return stringWithQuotes.Substring(1, stringWithQuotes.Length - 2);
        }
        return stringWithQuotes;
    }

    /// <summary>
    /// Adds only the missing quotes: "abc" becomes "\"abc\"" and "\"abc" gets only the closing
    /// quote; an empty string becomes two quotes.
    /// </summary>
    public static string AddQuotes(string stringWithoutQuotes)
    {
        var sb = new StringBuilder(stringWithoutQuotes);
        if (!stringWithoutQuotes.StartsWith("\""))
        {
            sb.Insert(0, "\"");
        }
        if (!stringWithoutQuotes.EndsWith("\""))
        {
            sb.Append("\"");
        }
        return sb.ToString();
    }

    /// <summary>
    /// True only for non-empty strings of ASCII letters and digits: "abc123" passes, while "a_b"
    /// and "" fail.
    /// </summary>
    public bool IsValidFieldString(string fieldValue)
    {
        if (string.IsNullOrEmpty(fieldValue))
        {
            return false;
        }
        
        const string pattern = "^[a-zA-Z0-9]*$";
        var reg = new Regex(pattern);
        return reg.IsMatch(fieldValue);
    }

    /// <summary>
    /// Fires every pending Closed* delegate in a fixed order, then switches to ClosedState; the
    /// check is needed because CloseLeaderboardGui may already have switched.
    /// </summary>
    public void CloseGui()
    {
        CloseLoginRegisterGui();
        CloseProfileGui();
        CloseAutoLoginGui();
        CloseLeaderboardGui();
        CloseListAchievementsGui();
		CloseUserLevelsGui();

        if (Gui.Cfsm.ActiveType != typeof(IdnetGui.ClosedState))
        {
            Gui.Cfsm.SetState<IdnetGui.ClosedState>();
        }
    }

    /// <summary>
    /// The delegate is cleared after it is invoked, so each Close* method fires its callback at
    /// most once per opening.
    /// </summary>
    private void CloseLoginRegisterGui()
    {
        if (ClosedLoginRegister == null)
        {
            return;
        }

        ClosedLoginRegister(User.Current, LoginRegisterException);
        ClosedLoginRegister = null;
    }

    private void CloseProfileGui()
    {
        if (ClosedProfile == null)
        {
            return;
        }

        ClosedProfile(ProfileException);
        ClosedProfile = null;
    }

    private void CloseAutoLoginGui()
    {
        if (ClosedAutoLogin == null)
        {
            return;
        }

        ClosedAutoLogin(User.Current, AutoLoginException);
        ClosedAutoLogin = null;
    }

    private void CloseListAchievementsGui()
    {
        if (ClosedListAchievements == null)
        {
            return;
        }

        ClosedListAchievements(ListAchievementsException);
        ClosedListAchievements = null;
    }

    private void CloseUserLevelsGui()
    {
        if (ClosedUserLevels == null)
        {
            return;
        }

        ClosedUserLevels(UserLevelsException);
        ClosedUserLevels = null;
    }

    /// <summary>
    /// Unlike the other Close* methods, this one also forces ClosedState after firing.
    /// </summary>
    public void CloseLeaderboardGui()
    {
        if (ClosedLeaderboard == null)
        {
            return;
        }

        ClosedLeaderboard(Highscores, LeaderboardException);
        ClosedLeaderboard = null;
        Gui.Cfsm.SetState<IdnetGui.ClosedState>();
    }

    public void GetUserAgent()
    {
        // The injected function reads navigator.userAgent and sends it to UserAgentCallback on the
        // GameObject with this object's name.
        Application.ExternalEval("\r\n\t            function idnetGetUseragent()\r\n\t            {\r\n\t                var useragent; \r\n\t\t\t\t    try { useragent = window.navigator.userAgent; } catch(error) { useragent = navigator.userAgent;} if (!useragent) {  useragent = window.navigator.userAgent;  }                    \r\n\t\t\t\t\treturn useragent;\r\n\t           }\r\n\r\n\t\t\t    SendUnityMessage('UserAgentCallback', idnetGetUseragent());\r\n\r\n          \t    function SendUnityMessage(functionName, message)\r\n                {\r\n                    var unity = UnityObject2.instances[0].getUnity();\r\n                    unity.SendMessage('" + name + "', functionName, message);\r\n                }\r\n            ");
    }

    public void GetRefererDomain()
    {
        // The injected function prefers the top window URL, falls back to document.referrer and
        // then to the page's own location, and sends the result to RefererDomainCallback.
        Application.ExternalEval("\r\n \t\t\t    function idnetGetWindowUrl()\r\n\t\t\t    {\r\n\t\t\t\t    var url; \r\n\t\t\t\t    try { url = window.top.location.href; } catch(error) { url = document.referrer;} if (!url) {  url = window.location.href;  }\t\t\t\t    \r\n\t\t\t\t\treturn url;\r\n\t\t\t    }\r\n\r\n\t\t\t    SendUnityMessage('RefererDomainCallback', idnetGetWindowUrl());\r\n          \t    function SendUnityMessage(functionName, message)\r\n                {\r\n                    var unity = UnityObject2.instances[0].getUnity();\r\n                    unity.SendMessage('" + name + "', functionName, message);\r\n                }\r\n            ");
    }

    public string RefererDomain { get; set; }

    public string DomainName { get; set; }

    public string UserAgent { get; set; }  

    public string RefererDomainCallback(string response)
    {
        try
        {
            RefererDomain = response;
            DomainName = response.Replace("http://", string.Empty).Replace("https://", string.Empty).Replace("file://", string.Empty);
            DomainName = DomainName.Substring(0, DomainName.IndexOf("/", StringComparison.Ordinal));

            return RefererDomain;
        }

        catch (Exception e)
        {
            Debug.Log(this +" exception, failed to Get DomainURL "+e);
            Debug.LogException(e);
			return string.Empty;
        }
    }

    public void UserAgentCallback(string response)
    {
        try
        {
            UserAgent = response;
        }
        catch (Exception e)
        {
            Debug.Log(this + " exception, failed to Get UserAgent " + e);
        }
    }

    public void DomInjection(string customMessage, string url)
    {
        extrastringsclass.newtab_webplayer(customMessage, url);
    }

    /// <summary>
    /// Identity fields are cleared only for a logged-in user, but both scores and the password
    /// field are always reset, and the result is saved.
    /// </summary>
    public void ResetUser()
    {
        // Clear session and id
        if (User.LoggedIn())
        {
			User.Current.SessionToken = string.Empty;
			User.Current.SessionCookie = string.Empty;
            User.Current.Nickname = string.Empty;
            User.Current.Email = string.Empty;
            User.Current.Pid = string.Empty;
        }
        // Reset Scoring

        User.Current.CurrentScore = 0;
        User.Current.BestScore = 0;

        // Clear form fields
        Gui.PasswordField = string.Empty;

        User.Current.SaveLocally();
    }


    public void DomInjection(string url)
    {
        extrastringsclass.newtab_webgl(url);
    }

  
    public void Log(string log)
    {
        // Writes to the browser console through ExternalCall, so it has effect only when a host
        // page is present.
        Application.ExternalCall("console.log", log);
    }

    /// <summary>
    /// Requests the referrer only while it is unknown, so repeated calls inject the JavaScript once
    /// the answer has not yet arrived.
    /// </summary>
    public void GetDomain()
    {
        if (string.IsNullOrEmpty(I.RefererDomain))
        {
            I.GetRefererDomain();
        }
    }

	/// <summary>
	/// Records this call and prunes entries older than 300 seconds; with 80 recent timestamps the
	/// counter becomes 80 and the warning is logged. Removal runs over a ToList copy because the
	/// list itself changes during the loop.
	/// </summary>
	public void AddApiCount()
    {
		_apiCountTimerList.Add(Time.time);

		foreach (var aTime in _apiCountTimerList.ToList())
		{
			if (Time.time - aTime > 300f)
			{
				_apiCountTimerList.Remove(aTime);
			}
		}
		ApiCallsCounter = _apiCountTimerList.Count;
        if (ApiCallsCounter >= 75)
        {
            Debug.LogError ("Warning: Too many IDnet Api calls in last 5 minutes(over 75),please reduce them.");
        }
    }


    /// <summary>
    /// Called only when a request is being blocked; it refreshes the counter and always logs the
    /// blocking alert.
    /// </summary>
    public void CheckApiCount()
    {
		foreach (var aTime in _apiCountTimerList.ToList())
		{
			if (Time.time - aTime > 300f)
			{
				_apiCountTimerList.Remove(aTime);
			}
		}
		ApiCallsCounter = _apiCountTimerList.Count;
        Debug.LogError("Alert: Too many api calls in last 5 min(over 150),so blocking this Api call.");
    }

    /// <summary>
    /// Every request built here is a POST with the shared Headers, whose JSON content type is added
    /// by Initialize.
    /// </summary>
    public static WWW GetWww(Dictionary<string, object> jsonData, string url)
    {
        return new WWW(url, EncodeWwwData(jsonData), Headers);
    }

    /// <summary>
    /// The dictionary is serialized to JSON and encoded as UTF-8, so {"key":"k"} becomes the bytes
    /// of that text.
    /// </summary>
    public static byte[] EncodeWwwData(Dictionary<string, object> data)
    {
        var jsonString = JsonConvert.SerializeObject(data);
        return System.Text.Encoding.UTF8.GetBytes(jsonString);
    }

    /// <summary>
    /// Three reply shapes are handled: a JSON object is parsed directly, a reply wrapped in a
    /// callback is unwrapped and parsed again, and anything else is stored under "status", either
    /// as parsed JSON or, when parsing fails, as the raw text.
    /// </summary>
    private static Dictionary<string, object> ParseData<T>(string text)
    {
        Dictionary<string, object> jsonData;
        if (text.StartsWith("{"))
        {
            jsonData = JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
        }
        else if (text.StartsWith("idnet"))
        {
            // Strip the 16-character callback prefix from the front and ")" from the end.
            jsonData = ParseData<T>(text.Substring(16, text.Length - 17));
        }
        else
        {
            object data;
            try
            {
                data = JsonConvert.DeserializeObject(text);
            }
            catch (Exception)
            {
                data = text;
            }
            jsonData = new Dictionary<string, object>
            {
                {"status", data}
            };
        }
        return jsonData;
    }

    public class LeaderboardJsonRoot
    {
        public int Score;
        public int UpdatedAt;
        public LeaderboardJsonUser User;
    }

    public class LeaderboardJsonUser
    {
        public string Id;
        public string Nickname;
    }

    /// <summary>
    /// Nickname, email and pid come from JSON; the session values are plain properties set by
    /// SetUser; the scores are backed by PlayerPrefs per AppId and skipped by JSON.
    /// </summary>
    [Serializable]
    public class User
    {
        /// <summary>
        /// Shared by the whole class; Initialize creates it when null, and most methods dereference
        /// it without a check.
        /// </summary>
        public static User Current;

        [JsonProperty("nickname")]
        public string Nickname { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("pid")]
        public string Pid { get; set; }
        
        public string SessionToken { get; set; }

		public string SessionCookie { get; set; }

        /// <summary>
        /// The getter and setter go straight to PlayerPrefs, so a score is stored as soon as it is
        /// assigned, not only on SaveLocally.
        /// </summary>
        [JsonIgnore]
        public int BestScore
        {
            get { return PlayerPrefs.GetInt(BestScorePrefsKey + AppId, 0); }
            set { PlayerPrefs.SetInt(BestScorePrefsKey + AppId, value); }
        }

        [JsonIgnore]
        public int CurrentScore
        {
            get { return PlayerPrefs.GetInt(CurrentScorePrefsKey + AppId, 0); }
            set { PlayerPrefs.SetInt(CurrentScorePrefsKey + AppId, value); }
        }

        /// <summary>
        /// Held only in memory and filled by GetBestScore.
        /// </summary>
        [JsonIgnore]
        public int Rank { get; set; }

        /// <summary>
        /// Replaced by the list that ListAchievements receives.
        /// </summary>
        [JsonIgnore]
        public List<PlayerAchievement> Achievements = new List<PlayerAchievement>();

        /// <summary>
        /// Writes every field under keys suffixed with the static AppId, so AppId must be set
        /// before saving.
        /// </summary>
        public void SaveLocally()
        {
            PlayerPrefs.SetString(NicknamePrefsKey + AppId, Nickname);
            PlayerPrefs.SetString(EmailPrefsKey + AppId, Email);
            PlayerPrefs.SetString(SessionPrefsKey + AppId, SessionToken);
			PlayerPrefs.SetString(SessionCookiePrefsKey + AppId, SessionCookie);
            PlayerPrefs.SetString(PidPrefsKey + AppId, Pid);
            PlayerPrefs.SetInt(BestScorePrefsKey + AppId, BestScore);
            PlayerPrefs.SetInt(CurrentScorePrefsKey + AppId, CurrentScore);
        }

        /// <summary>
        /// Missing keys load as empty strings or 0.
        /// </summary>
        public void LoadLocally()
        {
            Nickname = PlayerPrefs.GetString(NicknamePrefsKey + AppId, string.Empty);
            Email = PlayerPrefs.GetString(EmailPrefsKey + AppId, string.Empty);
            SessionToken = PlayerPrefs.GetString(SessionPrefsKey + AppId, string.Empty);
            SessionCookie = PlayerPrefs.GetString(SessionCookiePrefsKey + AppId, string.Empty);
            Pid = PlayerPrefs.GetString(PidPrefsKey + AppId, string.Empty);
            BestScore = PlayerPrefs.GetInt(BestScorePrefsKey + AppId, 0);
            CurrentScore = PlayerPrefs.GetInt(CurrentScorePrefsKey + AppId, 0);
        }

        public override string ToString()
        {
            return "User: " + Email + "-" + Nickname;
        }

        /// <summary>
        /// A user counts as logged in exactly when it is non-null and has a non-empty session
        /// token; nickname and pid play no part.
        /// </summary>
        public static bool LoggedIn(User user)
        {
            // Stops null pointers on user
            return user != null && !string.IsNullOrEmpty(user.SessionToken);
        }

        public static bool LoggedIn()
        {
            return LoggedIn(Current);
        }
    }

    /// <summary>
    /// Pairs an achievement name with its key; the parameterless constructor leaves both null.
    /// </summary>
    public class AchievementUnlocker
    {
        public string Key;
        public string Name;

        public AchievementUnlocker(string name, string key)
        {
            Name = name;
            Key = key;
        }

        public AchievementUnlocker()
        {
        }
    }

    /// <summary>
    /// Returns null for a successful response; otherwise it joins the error code, the message and
    /// the override message with ": ", so code 100 with message "x" and an empty override gives
    /// "100: x: ".
    /// </summary>
    private static PlaytomicException GeneratePlaytomicException(PResponse response)
    {
        const string errorMessageSeperator = ": ";
        PlaytomicException exception = null;
        if (!response.success)
        {
            exception = new PlaytomicException(
                response.errorcode + errorMessageSeperator + response.errormessage + errorMessageSeperator + response.overridemessage);
        }
        return exception;
    }
    /// <summary>
    /// Initialize must set AppId before this component's Start runs, or Start throws an
    /// ApiException.
    /// </summary>
    private void Start()
    {
        if (string.IsNullOrEmpty(AppId))
        {
            throw new ApiException("IDNET(Idnet.cs)App-Id is empty!Make sure you initialize IDNET using the Initialize function.");
        }
    }

   
    /// <summary>
    /// Persists the current user's fields when the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        User.Current.SaveLocally();
    }

	/// <summary>
	/// Singleton cache filled by I.
	/// </summary>
	private static Idnet _i;
    #endregion
    #region ("Initialization ").

    /// <summary>
    /// Static, so it is shared across instances; set once by Initialize.
    /// </summary>
    public static string AppId;

    /// <summary>
    /// The first call sets AppId, adds the preloader and branding components, resets the
    /// leaderboard defaults, adds the headers, prepares User.Current and starts Playtomic; a repeat
    /// call with the same id is logged and ignored, while a different id throws.
    /// </summary>
    public void Initialize(string appId, bool showPreloaderAd = false)
    {
        if (!string.IsNullOrEmpty(AppId))
        {
            Debug.Log("IDNET(Idnet.cs)App ID already initialized. Ignoring.");

            if (AppId != appId)
            {
                throw new System.Exception ("IDNET(Idnet.cs)You have two or more App ID's!" + "\n" +
                "Current (In use) App-Id: " + AppId + "\n" + "Other:   " + appId);
            }
            return;
        }

        AppId = appId;

	if (showPreloaderAd)
        {
            var preloader = gameObject.AddComponent<IdnetPreloaderAd>();
            preloader.Initialize(this);
        }

		gameObject.AddComponent<BrandingScript>();

        LeaderboardModeValue = LeaderboardMode.AllTime;
        LeaderboardPage = 1;
        AllowDuplicateLeaderboardResults = false;

        // Headers are static, and Dictionary.Add throws on a duplicate key, so they are added only
        // while empty.
        if (Headers.Count == 0)
        {
            Headers.Add("Content-Type", "application/json");
            PlaytomicHeaders.Add("Content-Type", "text/plain");
        }

        if (User.Current == null)
        {
            User.Current = new User();
            User.Current.LoadLocally();
        }

        // Runs right after LoadLocally, so any session loaded from PlayerPrefs is cleared and each
        // start begins logged out until AutoLogin or Login succeeds.
        ResetUser();

        Debug.Log("IDNET(Idnet.cs)IsInitialized with User.Current = " + User.Current.ToString());

        Playtomic.Initialize(AppId, PlayomicHostUrl, _i.gameObject);
    }

	/// <summary>
	/// Shared request headers for GetWww, filled once by Initialize.
	/// </summary>
	public static readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
	public static readonly Dictionary<string, string> PlaytomicHeaders = new Dictionary<string, string>();

	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a copy of the "Idnet" prefab
	/// from Resources, which is kept across scene loads and renamed to IDNET.
	/// </summary>
	public static Idnet I
	{
		get
		{
			if (_i == null)
			{
				_i = FindObjectOfType<Idnet>();

				if (_i == null)
				{
					_i = (Idnet)Instantiate(Resources.Load<Idnet>("Idnet"));
					if (_i == null)
					{
						throw new ApiException("Idnet Prefab not in a resources folder.");
					}
					DontDestroyOnLoad(_i.gameObject);
					_i.name = IDNET;
				}
			}

			return _i;
		}
	}
	#endregion
}
