/*
 * Checks sign-in, cloud save and load, achievement and score reports, the save picker and debug
 * logging, all through the one shared manager and the in-memory platform. signedIn gives a freshly
 * initialized, signed-in manager. written captures console text, so the stub's printed screens and
 * logged errors can be checked as strings.
 */
using System;
using System.IO;
using GooglePlayGames;
using Xunit;

/// <summary>
/// The manager's jobs through GooglePlayGamesManager.Instance, as the sample uses it. Each test
/// starts from Initialize, which makes a fresh signed-out platform.
/// </summary>
public class ManagerTests {

    private static GooglePlayGamesManager signedIn() {
        GooglePlayGamesManager.Instance.Initialize();
        GooglePlayGamesManager.Instance.SignIn(null);
        return GooglePlayGamesManager.Instance;
    }

    /// <summary>
    /// What the job writes to standard output and standard error.
    /// </summary>
    private static string written(Action job) {
        // Both streams go to one writer, so output and errors come back mixed in the order they
        // were written. The finally restores the console even when the job throws, so later tests
        // still write to the real console.
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        Console.SetError(text);
        try {
            job();
        }finally {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return text.ToString();
    }

    [Fact]
    public void SignInAndOutTogglesTheUserAndImage() {
        GooglePlayGamesManager manager = GooglePlayGamesManager.Instance;
        manager.Initialize();
        Assert.False(manager.IsAuthenticated());
        Assert.Null(manager.GetImage());

        bool? first = null;
        bool? second = null;
        manager.SignIn(ok => first = ok);
        // A second sign-in while already signed in must still call back true.
        manager.SignIn(ok => second = ok);
        Assert.True(first);
        Assert.True(second);
        Assert.True(manager.IsAuthenticated());
        Assert.NotNull(manager.GetImage());

        manager.SignOut();
        Assert.False(manager.IsAuthenticated());
        Assert.Null(manager.GetImage());
    }

    [Fact]
    public void CloudLoadGivesBackWhatWasSaved() {
        GooglePlayGamesManager manager = signedIn();
        string result = null;
        bool? state = null;
        manager.CloudLoad((ok, text) => { state = ok; result = text; });
        Assert.False(state);
        Assert.Equal("(No Data)", result);

        // The text holds non-ASCII characters, so the round trip checks that the stored bytes
        // decode back to the same string.
        manager.CloudSave("セーブ: Grüße", (ok, text) => { state = ok; result = text; });
        Assert.True(state);
        Assert.Equal("セーブ: Grüße", result);

        manager.CloudLoad((ok, text) => { state = ok; result = text; });
        Assert.True(state);
        Assert.Equal("セーブ: Grüße", result);
    }

    [Fact]
    public void CloudCallsWhileSignedOutReportFalse() {
        GooglePlayGamesManager manager = GooglePlayGamesManager.Instance;
        manager.Initialize();
        string result = null;
        bool? state = null;
        manager.CloudSave("text", (ok, text) => { state = ok; result = text; });
        Assert.False(state);
        Assert.Equal("text", result);

        // state is cleared so that the false checked next can only come from the load's own
        // callback.
        state = null;
        manager.CloudLoad((ok, text) => { state = ok; result = text; });
        Assert.False(state);
        Assert.Equal(string.Empty, result);
    }

    [Fact]
    public void ReportedAchievementAndScoreAreShown() {
        GooglePlayGamesManager manager = signedIn();
        bool? reported = null;
        bool? posted = null;
        manager.ReportAchievement(GPGSIds.achievement_test1, 50.0f, ok => reported = ok);
        manager.ReportScore(GPGSIds.leaderboard_, 1234, ok => posted = ok);
        Assert.True(reported);
        Assert.True(posted);

        // The stub prints the double as given, and 50.0 prints as 50, so the line reads "…: 50%".
        Assert.Contains(GPGSIds.achievement_test1 + ": 50%", written(manager.ShowAchievementUI));
        Assert.Contains(GPGSIds.leaderboard_ + ": 1234", written(manager.ShowLeaderboardUI));
    }

    [Fact]
    public void ReportsWhileSignedOutDoNotCallBack() {
        GooglePlayGamesManager manager = GooglePlayGamesManager.Instance;
        manager.Initialize();
        bool called = false;
        // Either callback would set called, so both reports must stay silent while signed out.
        manager.ReportAchievement(GPGSIds.achievement_test1, 100.0f, ok => called = true);
        manager.ReportScore(GPGSIds.leaderboard_, 1, ok => called = true);
        Assert.False(called);
    }

    [Fact]
    public void SavePickerShowsTheSavedSlot() {
        GooglePlayGamesManager manager = signedIn();
        manager.CloudSave("text");
        Assert.Contains("game_save_name", written(manager.ShowSaveDataUI));

        // A picker error is handed back once instead of reopening the picker.
        PlayGamesPlatform.Instance.Online = false;
        // The picker prints its title, here Player, and then the one slot; "text" is 4 bytes.
        // Carriage returns are removed so Windows line ends still match. The exact match shows
        // that the picker ran only once.
        Assert.Equal("Player\nsave game_save_name: 4 bytes\n", written(manager.ShowSaveDataUI).Replace("\r", ""));
    }

    [Fact]
    public void SetDebugLogsTheSignedOutError() {
        GooglePlayGamesManager manager = GooglePlayGamesManager.Instance;
        manager.Initialize();
        manager.SetDebug(true);
        // written also captures standard error, which is where the stub's Debug writes the
        // signed-out error.
        Assert.Contains("未認証エラー", written(() => manager.CloudSave("text")));

        manager.SetDebug(false);
        // With debug off, the same failed save writes nothing at all.
        Assert.Equal(string.Empty, written(() => manager.CloudSave("text")));
    }
}
