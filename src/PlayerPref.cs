/*
 * Wraps one PlayerPrefs key, storing every value as a string and converting back to T on each
 * read. LevelStatus builds on it to keep one int per level: -1 means locked, and a non-negative
 * value is a mask of earned stars, of which GetStarCount counts indexes 0 to 2.
 */
using System;
using UnityEngine;

public class PlayerPref<T> where T : IConvertible
{
    public T Value
    {
        // A missing key yields the stored default string; each read goes to PlayerPrefs, nothing
        // is cached here.
        get => (T)Convert.ChangeType(PlayerPrefs.GetString(name, defaultValue), typeof(T));
        set
        {
            PlayerPrefs.SetString(name, Convert.ToString(value));
            // Every write is saved at once, then OnChanged listeners are notified.
            PlayerPrefs.Save();
            OnChanged?.Invoke();
        }
    }

    public delegate void PlayerSettingChangedAction();

    public event PlayerSettingChangedAction OnChanged;

    protected string name;
    protected string defaultValue;

    public PlayerPref(string name, T defaultValue)
    {
        this.name = name;
        this.defaultValue = Convert.ToString(defaultValue);
    }
}

public class LevelStatus
{
    PlayerPref<int> playerPref;

    public LevelStatus(int id, bool unlockedByDefault)
    {
        playerPref = new PlayerPref<int>(string.Format("lvl[{0}]", id), unlockedByDefault ? 0 : -1);
    }

    public bool GetStar(int index)
    {
        int starsMask = playerPref.Value;
        if (starsMask < 0) return false;
        return starsMask.GetBit(index);
    }

    public bool GetIsUnlocked()
    {
        return playerPref.Value >= 0;
    }

    public int GetStarCount()
    {
        int starsMask = playerPref.Value;
        if (starsMask < 0) return 0;

        int count = 0;
        for (int i = 0; i < 3; i++)
            count += starsMask.GetBit(i) ? 1 : 0;

        return count;
    }

    public void SetUnlocked()
    {
        if (!GetIsUnlocked())
            playerPref.Value = 0;
    }

    public void SetStar(int index, bool shouldUpdateStarsCount)
    {
        int starsMask = playerPref.Value;
        // Locked levels and stars already earned are skipped, so starsCount grows at most once per
        // star.
        if (starsMask < 0 || starsMask.GetBit(index)) return;

        playerPref.Value = starsMask.SetBit(index);

        if (shouldUpdateStarsCount) Managers.PlayerManager.starsCount.Value++;
    }
}
