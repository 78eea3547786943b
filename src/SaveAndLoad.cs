using UnityEngine;

/// <summary>
/// Keeps each game's money total in PlayerPrefs under that game's id.
/// </summary>
public static class SaveAndLoad
{
    public static void SaveMoneyCount(int count, int gameId)
    {
        PlayerPrefs.SetInt("MoneyCount" + gameId, count);
    }

    /// <summary>
    /// False, with count 0, while nothing is saved for the game.
    /// </summary>
    public static bool LoadMoneyCount(int gameId, out int count)
    {
        count = PlayerPrefs.GetInt("MoneyCount" + gameId);
        return PlayerPrefs.HasKey("MoneyCount" + gameId);
    }
}
