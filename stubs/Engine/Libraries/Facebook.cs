// Stand-in for the Facebook SDK (Facebook.Unity). Sign-in signs in a local test user named by the
// settings FACEBOOK_TEST_USER_ID and FACEBOOK_TEST_USER_NAME and registers it with this machine's
// test users (a file that FACEBOOK_TEST_USERS names, by default facebook_test_users.json in the
// temp folder); the Graph API answers the user (/me) and its friends (/me/friends: the other test
// users, with no pictures), a post (open graph) gets an id, and an app request (invite) reaches
// the test users it names. App events and purchases are written to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface ILoginResult : IResult
    {
        bool Cancelled { get; }
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    class Result : IGraphResult, IAppRequestResult, ILoginResult
    {
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public string RawResult { get; set; }
        public IEnumerable<string> To { get; set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static string TestUsersFile
        {
            get { return Environment.GetEnvironmentVariable("FACEBOOK_TEST_USERS") ?? Path.Combine(Path.GetTempPath(), "facebook_test_users.json"); }
        }

        static JObject TestUsers()
        {
            return File.Exists(TestUsersFile) ? JObject.Parse(File.ReadAllText(TestUsersFile)) : new JObject();
        }

        static JObject UserJson(string id, string name)
        {
            return new JObject { ["id"] = id, ["name"] = name, ["first_name"] = name.Split(' ')[0], ["picture"] = new JObject { ["data"] = new JObject { ["url"] = "" } } };
        }

        /// <summary>The Graph API: /me, /me/friends, and a post, for the signed-in test user.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Result result = new Result();
            string path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn) result.Error = "not logged in";
            else if (method == HttpMethod.POST) result.RawResult = new JObject { ["id"] = Guid.NewGuid().ToString("N") }.ToString(Formatting.None);
            else if (path == "me") result.RawResult = UserJson(AccessToken.CurrentAccessToken.UserId, (string)TestUsers()[AccessToken.CurrentAccessToken.UserId]).ToString(Formatting.None);
            else if (path == "me/friends")
                result.RawResult = new JObject { ["data"] = new JArray(TestUsers().Properties().Where(u => u.Name != AccessToken.CurrentAccessToken.UserId).Select(u => UserJson(u.Name, (string)u.Value))) }.ToString(Formatting.None);
            else result.Error = "unknown path " + path;
            callback?.Invoke(result);
        }

        /// <summary>The request dialog: the invite reaches the named test users (all the others when none is named).</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result result = new Result();
            if (!IsLoggedIn) result.Error = "not logged in";
            else result.To = (to ?? TestUsers().Properties().Select(u => u.Name).Where(id => id != AccessToken.CurrentAccessToken.UserId)).ToList();
            UnityEngine.Debug.Log("[FB AppRequest] " + message + " to " + (result.To == null ? "nobody" : string.Join(",", result.To)));
            callback?.Invoke(result);
        }

        public static void Init(Action onInitComplete)
        {
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER_ID") ?? "1000000000000001";
            AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "standin-token-" + id };
            JObject users = TestUsers();
            users[id] = Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER_NAME") ?? "Test User";
            File.WriteAllText(TestUsersFile, users.ToString());
            callback?.Invoke(new Result { RawResult = new JObject { ["access_token"] = AccessToken.CurrentAccessToken.TokenString }.ToString(Formatting.None) });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            string args = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            UnityEngine.Debug.Log("[FB AppEvent] " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + " {" + args + "}");
        }

        public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters)
        {
            UnityEngine.Debug.Log("[FB Purchase] " + amount + " " + currency);
        }
    }
}
