// Stand-in for the Firebase Analytics SDK: events are printed, nothing is sent.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string ParameterIndex = "index";

        /// <summary>
        /// Event names are not checked here; the real SDK rejects names that break its length and
        /// character rules.
        /// </summary>
        public static void LogEvent(string name)
        {
            UnityEngine.Debug.Log("FirebaseAnalytics: " + name);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            UnityEngine.Debug.Log("FirebaseAnalytics: " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            UnityEngine.Debug.Log("FirebaseAnalytics: " + name + " " + parameterName + "=" + parameterValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
