using System;
using UnityEngine;

/// <summary>
/// The player's saved coins, settings, items and progress, kept in PlayerPrefs.
/// </summary>
public static class PersistenData
{
    public static Action<int> OnCoinChange;

    public static int Coin
    {
        get { return PlayerPrefs.GetInt("Coin", 0); }
        set
        {
            PlayerPrefs.SetInt("Coin", value);
            if (OnCoinChange != null)
                OnCoinChange(value);
        }
    }

    public static bool Sound
    {
        get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
        set { PlayerPrefs.SetInt("Sound", value ? 1 : 0); }
    }

    public static bool Music
    {
        get { return PlayerPrefs.GetInt("Music", 1) == 1; }
        set { PlayerPrefs.SetInt("Music", value ? 1 : 0); }
    }

    public static int Language
    {
        get { return PlayerPrefs.GetInt("Language", 0); }
        set { PlayerPrefs.SetInt("Language", value); }
    }

    #region Items
    /// <summary>
    /// Id of the equipped weapon, -1 for none.
    /// </summary>
    public static int UsingWeapon
    {
        get { return PlayerPrefs.GetInt("UsingWeapon", -1); }
    }

    public static void UseWeapon(int weaponID)
    {
        PlayerPrefs.SetInt("UsingWeapon", weaponID);
    }

    // Prefixed, since Weapon keeps its level under the bare PrefKey.
    public static bool checkHasItem(string key)
    {
        return PlayerPrefs.GetInt("Purchased" + key, 0) == 1;
    }

    public static void addNewPurchaseData(string key)
    {
        PlayerPrefs.SetInt("Purchased" + key, 1);
    }

    public static int HealPowerUps
    {
        get { return GetPowerUps(0); }
        set { SetPowerUps(0, value); }
    }

    public static int ImmoPowerUps
    {
        get { return GetPowerUps(1); }
        set { SetPowerUps(1, value); }
    }

    public static int FreezePowerUps
    {
        get { return GetPowerUps(2); }
        set { SetPowerUps(2, value); }
    }

    // One count per power-up id, shared with PowerUp.Amount.
    internal static int GetPowerUps(int id)
    {
        return PlayerPrefs.GetInt("PowerUp" + id, 0);
    }

    internal static void SetPowerUps(int id, int amount)
    {
        PlayerPrefs.SetInt("PowerUp" + id, amount);
    }
    #endregion

    #region Adventure
    /// <summary>
    /// One entry per level of the adventure: its best star count, or -1 while locked.
    /// </summary>
    public static int[] GetAdventureStars(int adventureID)
    {
        int[] stars = new int[Storage.instance.adventures[adventureID].connectedPrefabID.Length];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = PlayerPrefs.GetInt(LevelKey(adventureID, i), -1);
        }
        return stars;
    }

    /// <summary>
    /// Keeps the higher of the stored and the new value, so unlocking with 0 never lowers a won level.
    /// </summary>
    public static void SetLevelStar(int adventureID, int levelID, int star)
    {
        string key = LevelKey(adventureID, levelID);
        PlayerPrefs.SetInt(key, Mathf.Max(PlayerPrefs.GetInt(key, -1), star));
    }

    /// <summary>
    /// Sum of the adventure's stars; locked levels count 0.
    /// </summary>
    public static int GetAdventureStarCount(int adventureID)
    {
        int total = 0;
        foreach (int star in GetAdventureStars(adventureID))
        {
            if (star > 0)
                total += star;
        }
        return total;
    }

    static string LevelKey(int adventureID, int levelID)
    {
        return "Adventure" + adventureID + "Level" + levelID;
    }
    #endregion

    #region Daily reward
    /// <summary>
    /// The date of the last collected reward, DateTime.MinValue before the first.
    /// </summary>
    public static DateTime DailyRewardDay
    {
        get { return new DateTime(long.Parse(PlayerPrefs.GetString("DailyRewardDay", "0"))); }
    }

    /// <summary>
    /// Index of the last collected reward day, -1 before the first.
    /// </summary>
    public static int DailyRewardProgress
    {
        get { return PlayerPrefs.GetInt("DailyRewardProgress", -1); }
    }

    public static void SaveRewardProgress(int index)
    {
        PlayerPrefs.SetInt("DailyRewardProgress", index);
        PlayerPrefs.SetString("DailyRewardDay", DateTime.Today.Ticks.ToString());
    }
    #endregion
}
