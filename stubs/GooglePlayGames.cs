// Stand-in for the Google Play Games plugin for Unity, a sign-in and games service that can't be had
// here. It holds only what src/ calls and keeps its state in memory: its screens are standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

    public class PlayGamesPlatform : ISocialPlatform {

        public static PlayGamesPlatform Instance { get; private set; }

        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        /// <summary>
        /// Null unless the configuration enabled saved games.
        /// </summary>
        public ISavedGameClient SavedGame { get; private set; }

        /// <summary>
        /// Only tests set this false, to stand for a lost connection: the saved-game picker then answers
        /// TimeoutError.
        /// </summary>
        public bool Online { get; set; } = true;

        public ILocalUser localUser {
            get { return user; }
        }

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration) {
            if(configuration.savedGamesEnabled) {
                SavedGame = new MemorySavedGameClient(this);
            }
        }

        /// <summary>
        /// Makes Instance a fresh platform: signed out, with nothing recorded.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
            Instance = new PlayGamesPlatform(configuration);
        }

        public static void Activate() {
            Social.Active = Instance;
        }

        public void SignOut() {
            user.image = null;
        }

        /// <summary>
        /// This method and ReportScore always answer true, and they call back before returning; the
        /// real plugin can answer false when a request fails.
        /// </summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback) {
            achievements[achievementId] = progress;
            if(callback != null) {
                callback(true);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            long best;
            if(!bestScores.TryGetValue(board, out best) || score > best) {
                bestScores[board] = score;
            }
            if(callback != null) {
                callback(true);
            }
        }

        public void ShowAchievementsUI() {
            foreach(KeyValuePair<string, double> achievement in achievements) {
                Console.WriteLine("achievement " + achievement.Key + ": " + achievement.Value + "%");
            }
        }

        public void ShowLeaderboardUI() {
            foreach(KeyValuePair<string, long> score in bestScores) {
                Console.WriteLine("leaderboard " + score.Key + ": " + score.Value);
            }
        }

        /// <summary>
        /// The one player of this stand-in. Signed in while it has its placeholder image.
        /// </summary>
        private class LocalUser : ILocalUser {
            public Texture2D image { get; set; }

            public bool authenticated {
                get { return image != null; }
            }

            public string userName {
                get { return "Player"; }
            }

            /// <summary>
            /// Sign-in here always succeeds and calls back at once, while the real sign-in can fail
            /// and answer false.
            /// </summary>
            public void Authenticate(Action<bool> callback) {
                image = new Texture2D(96, 96);
                if(callback != null) {
                    callback(true);
                }
            }
        }

        /// <summary>
        /// Saved games kept in memory, slots by name in the order they were made.
        /// </summary>
        private class MemorySavedGameClient : ISavedGameClient {
            private readonly List<Slot> slots = new List<Slot>();
            private readonly PlayGamesPlatform platform;

            public MemorySavedGameClient(PlayGamesPlatform platform) {
                this.platform = platform;
            }

            /// <summary>
            /// source and strategy are ignored; each name has a single in-memory copy, so no
            /// conflict can arise. Every call here answers Success.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string saveName, DataSource source, ConflictResolutionStrategy strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
                Slot slot = slots.Find(s => s.name == saveName);
                if(slot == null) {
                    slot = new Slot { name = saveName };
                    slots.Add(slot);
                }
                callback(SavedGameRequestStatus.Success, slot);
            }

            /// <summary>
            /// The metadata update is dropped and only the bytes are kept.
            /// </summary>
            public void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate update, byte[] bytes, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
                ((Slot)game).data = bytes;
                callback(SavedGameRequestStatus.Success, game);
            }

            public void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback) {
                callback(SavedGameRequestStatus.Success, ((Slot)game).data);
            }

            public void ShowSelectSavedGameUI(string title, uint maxNumToDisplay, bool newButton, bool deleteButton, Action<SelectUIStatus, ISavedGameMetadata> callback) {
                Console.WriteLine(title);
                foreach(Slot slot in slots.Take((int)maxNumToDisplay)) {
                    Console.WriteLine("save " + slot.name + ": " + slot.data.Length + " bytes");
                }
                // The stand-in's player picks the first slot, or closes the picker when there is none.
                if(!platform.Online) {
                    callback(SelectUIStatus.TimeoutError, null);
                }else if(slots.Count > 0) {
                    callback(SelectUIStatus.SavedGameSelected, slots[0]);
                }else {
                    callback(SelectUIStatus.UserClosedUI, null);
                }
            }

            private class Slot : ISavedGameMetadata {
                public string name;
                public byte[] data = new byte[0];
            }
        }
    }
}

namespace GooglePlayGames.BasicApi {

    public enum DataSource {
        ReadCacheOrNetwork
    }

    public class PlayGamesClientConfiguration {
        internal readonly bool savedGamesEnabled;

        private PlayGamesClientConfiguration(bool savedGamesEnabled) {
            this.savedGamesEnabled = savedGamesEnabled;
        }

        public class Builder {
            private bool savedGames;

            public Builder EnableSavedGames() {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() {
                return new PlayGamesClientConfiguration(savedGames);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame {

    public interface ISavedGameMetadata {
    }

    public interface ISavedGameClient {
        void OpenWithAutomaticConflictResolution(string saveName, DataSource source, ConflictResolutionStrategy strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate update, byte[] bytes, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback);
        void ShowSelectSavedGameUI(string title, uint maxNumToDisplay, bool newButton, bool deleteButton, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    public enum ConflictResolutionStrategy {
        UseLongestPlaytime
    }

    public enum SavedGameRequestStatus {
        Success
    }

    public enum SelectUIStatus {
        SavedGameSelected,
        UserClosedUI,
        TimeoutError
    }

    /// <summary>
    /// Carries no fields: src/ sets none before Build.
    /// </summary>
    public class SavedGameMetadataUpdate {
        public class Builder {
            public SavedGameMetadataUpdate Build() {
                return new SavedGameMetadataUpdate();
            }
        }
    }
}
