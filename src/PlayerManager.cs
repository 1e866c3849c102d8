/*
 * Holds the player's persisted settings and progress as PlayerPref wrappers created once per
 * PlayerManager. Language is built lazily, so its default is asked of the localization manager
 * only on first access. Level statuses and booster counts are created on demand per id and cached
 * in dictionaries.
 */
using System.Linq;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public PlayerPref<int> language => lazyLanguage.Value;
    public PlayerPref<int> starsCount = new PlayerPref<int>("starsCount", 0);
    public LevelStatuses levelStatuses = new LevelStatuses();
    public BoosterCounts boosterCounts = new BoosterCounts();
    public PlayerPref<int> coins = new PlayerPref<int>("coins", 0);
    public PlayerPref<int> activeSkinId = new PlayerPref<int>("activeSkin", 0);

    /// <summary>
    /// Four skin flags keyed purchasedSkin[0] to purchasedSkin[3]; only skin 0 defaults to
    /// purchased.
    /// </summary>
    public System.Collections.Generic.List<PlayerPref<bool>> purchasedSkins =
        Enumerable.Range(0, 4)
            .Select(id => new PlayerPref<bool>(string.Format("purchasedSkin[{0}]", id), id == 0)).ToList();

    System.Lazy<PlayerPref<int>> lazyLanguage = new System.Lazy<PlayerPref<int>>(
        () => new PlayerPref<int>("language", Managers.LocalizationManager.GetDefaultLanguage()));

    public PlayerPref<bool> musicOn = new PlayerPref<bool>("musicOn", true);
    public PlayerPref<bool> soundsOn = new PlayerPref<bool>("soundsOn", true);

    public class LevelStatuses
    {
        System.Collections.Generic.Dictionary<int, LevelStatus> data =
            new System.Collections.Generic.Dictionary<int, LevelStatus>();

        public LevelStatus this[int id]
        {
            get
            {
                // First access to a level id creates and caches its status; only level 0 is
                // unlocked by default.
                if (!data.ContainsKey(id)) data.Add(id, new LevelStatus(id, id == 0));
                return data[id];
            }
        }
    }

    public class BoosterCounts
    {
        System.Collections.Generic.Dictionary<BoosterType, PlayerPref<int>> data =
            new System.Collections.Generic.Dictionary<BoosterType, PlayerPref<int>>();

        public PlayerPref<int> this[BoosterType booster]
        {
            get
            {
                // Each booster counts 1 until another value is saved under its key.
                if (!data.ContainsKey(booster))
                    data.Add(booster, new PlayerPref<int>(string.Format("booster[{0}]", booster),
                        1));
                return data[booster];
            }
        }
    }
}
