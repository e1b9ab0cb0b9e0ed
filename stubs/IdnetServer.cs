// Stand-in for the id.net web API server: accounts, sessions, cloud data per user and app, the protection lists,
// the page's autologin script and the tracker log, in memory for the run. WWW hands it the requests for
// www.id.net and t.id.net; requests carry JSON bodies as the SDK sends them, answers are JSON texts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

public static class IdnetServer
{
    private class Account
    {
        public string Pid;
        public string Email;
        public string Nickname;
        public string Password;
        public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    private class Session
    {
        public Account Account;
        public string AppId;
        public string Cookie;
    }

    private static readonly JsonSerializerOptions JsonOptions =
        new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private static readonly List<Account> Accounts = new List<Account>();
    private static readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
    private static string _browserCookie;

    public static readonly List<string> BlacklistedUrls = new List<string>();
    public static readonly List<string> ApprovedDomains = new List<string>();

    /// <summary>The fields of every request to the tracker, in order.</summary>
    public static readonly List<Dictionary<string, string>> TrackerLog = new List<Dictionary<string, string>>();

    static IdnetServer()
    {
        Reset();
    }

    public static void Reset()
    {
        Accounts.Clear();
        Sessions.Clear();
        _browserCookie = null;
        TrackerLog.Clear();
        BlacklistedUrls.Clear();
        BlacklistedUrls.Add(".stolen-games.example");
        ApprovedDomains.Clear();
        ApprovedDomains.Add(".sponsor-games.example");
    }

    public static string Answer(string url, byte[] postData, out string error)
    {
        error = null;
        var uri = new Uri(url);
        Dictionary<string, string> body = ReadBody(postData);
        Dictionary<string, string> query = ReadQuery(uri.Query);
        switch (uri.Host + uri.AbsolutePath)
        {
            case "www.id.net/api/user_data/register":
                return Register(body);
            case "www.id.net/api/user_data/login":
                return Login(body);
            case "www.id.net/api/user_data/autologin":
                return AutoLogin(query);
            case "www.id.net/api/user_data/submit":
                return WithSession(body, (s, data) =>
                {
                    data[AppKey(s, body)] = Get(body, "value");
                    return Ok();
                });
            case "www.id.net/api/user_data/retrieve":
                return WithSession(body, (s, data) =>
                {
                    string value;
                    if (!data.TryGetValue(AppKey(s, body), out value))
                    {
                        return Json(new Dictionary<string, object> { { "error", "Key not found." } });
                    }
                    return Json(new Dictionary<string, object> { { "key", Get(body, "key") }, { "jsondata", value } });
                });
            case "www.id.net/api/user_data/remove":
                return WithSession(body, (s, data) =>
                {
                    data.Remove(AppKey(s, body));
                    return Ok();
                });
            case "www.id.net/api/user_data/remove_all":
                return WithSession(body, (s, data) =>
                {
                    foreach (string key in data.Keys.Where(k => k.StartsWith(s.AppId + "/")).ToList())
                    {
                        data.Remove(key);
                    }
                    return Ok();
                });
            case "www.id.net/api/v1/json/protection-lists":
                return Json(new Dictionary<string, object>
                {
                    { "blacklisted_urls", BlacklistedUrls },
                    { "approved_domains", ApprovedDomains }
                });
            case "t.id.net/log":
                foreach (KeyValuePair<string, string> field in body)
                {
                    query[field.Key] = field.Value;
                }
                TrackerLog.Add(query);
                return Ok();
        }
        error = "404 Not Found";
        return null;
    }

    private static string Register(Dictionary<string, string> body)
    {
        string email = Get(body, "email");
        string nickname = Get(body, "nickname");
        string password = Get(body, "password");
        var errors = new Dictionary<string, object>();
        if (email.Length == 0)
        {
            errors["email"] = new[] { "can't be blank" };
        }
        else if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
        {
            errors["email"] = new[] { "is invalid" };
        }
        else if (Accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
        {
            errors["email"] = new[] { "has already been taken" };
        }
        if (nickname.Length == 0)
        {
            errors["nickname"] = new[] { "can't be blank" };
        }
        else if (!Regex.IsMatch(nickname, "^[A-Za-z0-9_]+$"))
        {
            errors["nickname"] = new[] { "is invalid" };
        }
        else if (Accounts.Any(a => string.Equals(a.Nickname, nickname, StringComparison.OrdinalIgnoreCase)))
        {
            errors["nickname"] = new[] { "has already been taken" };
        }
        if (password.Length == 0)
        {
            errors["password"] = new[] { "can't be blank" };
        }
        else if (password.Length < 6)
        {
            errors["password"] = new[] { "is too short (minimum is 6 characters)" };
        }
        if (errors.Count > 0)
        {
            return Json(new Dictionary<string, object> { { "errors", errors } });
        }

        var account = new Account { Pid = Token(24), Email = email, Nickname = nickname, Password = password };
        Accounts.Add(account);
        return Json(new Dictionary<string, object> { { "user", UserJson(account) } });
    }

    private static string Login(Dictionary<string, string> body)
    {
        string login = Get(body, "login");
        Account account = Accounts.FirstOrDefault(a => string.Equals(a.Email, login, StringComparison.OrdinalIgnoreCase)
                                                       || string.Equals(a.Nickname, login, StringComparison.OrdinalIgnoreCase));
        if (account == null || account.Password != Get(body, "password"))
        {
            return Json(new Dictionary<string, object> { { "error", "Invalid login or password." } });
        }

        var session = new Session { Account = account, AppId = Get(body, "app_id"), Cookie = Token(32) };
        string sessionKey = Token(32);
        Sessions[sessionKey] = session;
        return SessionJson(sessionKey, session, "user");
    }

    /// <summary>
    /// The script the page loads: with sessionCookie it sets the browser's id.net cookie; without, it answers the
    /// user of that cookie. The answer is wrapped in the callback's name (JSONP) when one is given.
    /// </summary>
    private static string AutoLogin(Dictionary<string, string> query)
    {
        string answer;
        string cookie = Get(query, "sessionCookie");
        if (cookie.Length > 0)
        {
            _browserCookie = cookie;
            answer = Ok();
        }
        else
        {
            KeyValuePair<string, Session> found = Sessions.FirstOrDefault(p => _browserCookie != null && p.Value.Cookie == _browserCookie);
            answer = found.Value == null
                ? Json(new Dictionary<string, object> { { "error", "Not logged in." } })
                : SessionJson(found.Key, found.Value, "data");
        }
        string callback = Get(query, "callback");
        return callback.Length > 0 ? callback + "(" + answer + ")" : answer;
    }

    private static string WithSession(Dictionary<string, string> body, Func<Session, Dictionary<string, string>, string> action)
    {
        Session session;
        if (!Sessions.TryGetValue(Get(body, "session"), out session))
        {
            return Json(new Dictionary<string, object> { { "error", "Invalid session." } });
        }
        return action(session, session.Account.Data);
    }

    private static string AppKey(Session session, Dictionary<string, string> body)
    {
        return session.AppId + "/" + Get(body, "key");
    }

    private static string SessionJson(string sessionKey, Session session, string userField)
    {
        return Json(new Dictionary<string, object>
        {
            { userField, UserJson(session.Account) },
            { "sessionKey", sessionKey },
            { "sessionCookie", session.Cookie }
        });
    }

    private static Dictionary<string, object> UserJson(Account account)
    {
        return new Dictionary<string, object>
        {
            { "pid", account.Pid },
            { "nickname", account.Nickname },
            { "email", account.Email }
        };
    }

    private static string Ok()
    {
        return Json(new Dictionary<string, object> { { "status", "ok" } });
    }

    private static string Json(object value)
    {
        return JsonSerializer.Serialize(value, JsonOptions);
    }

    private static string Get(Dictionary<string, string> fields, string name)
    {
        string value;
        return fields.TryGetValue(name, out value) && value != null ? value : string.Empty;
    }

    private static string Token(int length)
    {
        return RandomNumberGenerator.GetHexString(length, true);
    }

    private static Dictionary<string, string> ReadBody(byte[] postData)
    {
        var fields = new Dictionary<string, string>();
        if (postData == null || postData.Length == 0)
        {
            return fields;
        }
        using (JsonDocument document = JsonDocument.Parse(postData))
        {
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                fields[property.Name] = property.Value.ValueKind == JsonValueKind.String
                    ? property.Value.GetString()
                    : property.Value.ValueKind == JsonValueKind.Null ? null : property.Value.GetRawText();
            }
        }
        return fields;
    }

    private static Dictionary<string, string> ReadQuery(string query)
    {
        var fields = new Dictionary<string, string>();
        foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = pair.IndexOf('=');
            string name = equals < 0 ? pair : pair.Substring(0, equals);
            fields[Uri.UnescapeDataString(name)] = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
        }
        return fields;
    }
}
