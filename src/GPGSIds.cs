/// <summary>
/// ＩＤ登録くらす
/// </summary>
public static class GPGSIds {
    // リーダーボードＩＤ
    public const string leaderboard = "YOUR_LEADERBOARD_ID";
}
