// Stand-in for the Umeng analytics plug-in: nothing is sent; every call is recorded in Events and
// logged while logging is on.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static readonly List<string> Events = new List<string>();
        static bool logEnabled;

        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        protected Analytics() { }

        protected static void Record(string e)
        {
            Events.Add(e);
            if (logEnabled) Debug.Log("Umeng: " + e);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Record("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            logEnabled = value;
            Record("SetLogEnabled " + value);
        }

        public static void onResume(string appKey, string channelId) { Record("onResume " + appKey + " " + channelId); }
        public static void onPause() { Record("onPause"); }
        public static void onKillProcess() { Record("onKillProcess"); }
    }

    public class GA : Analytics
    {
        protected GA() { }

        public static void StartLevel(string level) { Record("StartLevel " + level); }
        public static void FinishLevel(string level) { Record("FinishLevel " + level); }
    }
}
