// Stand-in for the Unity engine, which can't run here. It holds only what src/ and example/ call:
// the screen is standard output, where GUI writes what it draws, and Debug writes to standard error.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

    public class MonoBehaviour {
    }

    public class Texture {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>
    /// A blank image: only its size is kept.
    /// </summary>
    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString() {
            return "(" + x + ", " + y + ", " + width + ", " + height + ")";
        }
    }

    public enum ScaleMode {
        ScaleToFit
    }

    /// <summary>
    /// A portrait phone screen.
    /// </summary>
    public static class Screen {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class GUIStyle {
        public int fontSize;
    }

    public class GUISkin {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI {
        public static GUISkin skin = new GUISkin();

        /// <summary>
        /// The label of the button that the host presses in this frame, as the engine would take it
        /// from the touch screen. Null or empty presses nothing.
        /// </summary>
        public static string pressedButton;

        public static bool Button(Rect position, string text) {
            Console.WriteLine("[" + text + "]");

            return text == pressedButton;
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
            Console.WriteLine("<image " + image.width + "x" + image.height + " in " + position + ">");
        }
    }

    public static class Debug {
        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// Hands each call on to the active platform.
    /// </summary>
    public static class Social {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementId, double progress, Action<bool> callback) {
            Active.ReportProgress(achievementId, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI() {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI() {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms {

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementId, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        Texture2D image { get; }
        string userName { get; }
    }
}
