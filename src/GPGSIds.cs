/// <summary>
/// Holds the string identifiers passed to the Play Games achievement and leaderboard calls; the
/// sample reports progress to achievement_test1 and a score to leaderboard_.
/// </summary>
public static class GPGSIds {
    public const string achievement_test1 = "ACHIEVEMENT_TEST1_ID";
    public const string achievement_test2 = "ACHIEVEMENT_TEST2_ID";
    public const string leaderboard_ = "LEADERBOARD_ID";
    public const string achievement_test5 = "ACHIEVEMENT_TEST5_ID";
    public const string package_name = "sf.test";
    public const string achievement_1 = "ACHIEVEMENT_1_ID";
    public const string achievement_test3 = "ACHIEVEMENT_TEST3_ID";
    public const string achievement_test4 = "ACHIEVEMENT_TEST4_ID";
}
