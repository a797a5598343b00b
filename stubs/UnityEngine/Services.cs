// Part of a plain stand-in for the game engine (not the engine itself): saved preferences, audio
// sources that only print, and the social platform interfaces with a local, signed-out default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    // Kept in memory and written to PlayerPrefs.json under persistentDataPath on every Set.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath => Path.Combine(Host.PersistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        static Store S { get { if (store == null) Load(); return store; } }

        static void Save()
        {
            Directory.CreateDirectory(Host.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            S.strings.Remove(key);
            store.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            S.ints.Remove(key);
            store.strings[key] = value;
            Save();
        }
    }

    // No audio device: Play prints and marks the source as playing.
    public class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            Console.WriteLine("[audio] play " + gameObject.name);
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;

        internal override void CopyFrom(Component src)
        {
            base.CopyFrom(src);
            var a = (AudioSource)src;
            loop = a.loop; volume = a.volume;
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }

    // The default platform: its user is not signed in, so every report answers false.
    sealed class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also extends IUserProfile and has friends, underage and LoadFriends; this
    /// stub keeps only Authenticate and authenticated.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(System.Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also loads users, scores and achievements, creates leaderboards and
    /// shows a leaderboard UI; this stub declares only these four members.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, System.Action<bool> callback);
        void ReportScore(long score, string board, System.Action<bool> callback);
        void ShowAchievementsUI();
    }
}
