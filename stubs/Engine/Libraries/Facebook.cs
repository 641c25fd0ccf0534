// Stand-in for the Facebook SDK (Facebook.Unity). Sign-in signs in a local test user named by the
// settings FACEBOOK_TEST_USER_ID and FACEBOOK_TEST_USER_NAME; app events and purchases are
// written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static string TestUserName
        {
            get { return Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER_NAME") ?? "Test User"; }
        }

        public static void Init(Action onInitComplete)
        {
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<bool> onResult)
        {
            string id = Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER_ID") ?? "1000000000000001";
            AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "standin-token-" + id };
            onResult?.Invoke(true);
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
