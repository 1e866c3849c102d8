/*
 * Gives static, lazily cached access to the game's manager components, all found on one object
 * tagged "Managers". Each property looks up its component only when its cached field is empty or
 * destroyed, and then stores the result.
 */
using UnityEngine;

public static class Managers
{
    private static GameObject managersObject;
    /// <summary>
    /// Uses Unity's bool conversion, so a destroyed object counts as missing and the tag search
    /// runs again.
    /// </summary>
    private static GameObject ManagersObject => managersObject ? managersObject : managersObject = GameObject.FindGameObjectWithTag("Managers");
    
    /// <summary>
    /// Never searches, so this stays false until some property has cached the object, and turns
    /// false again once that object is destroyed.
    /// </summary>
    public static bool IsActive => managersObject != null;

    /// <summary>
    /// If no object carries the tag, ManagersObject is null and this call throws.
    /// </summary>
    private static T GetManager<T>() where T : MonoBehaviour => ManagersObject.GetComponent<T>();
    
    
    // Specific

    private static PlayerManager playerManager;
    public static PlayerManager PlayerManager => playerManager ? playerManager : playerManager = GetManager<PlayerManager>();

    private static LevelDataManager levelDataManager;
    public static LevelDataManager LevelDataManager => levelDataManager ? levelDataManager : levelDataManager = GetManager<LevelDataManager>();
    
    private static NavigationManager navigationManager;
    public static NavigationManager NavigationManager =>
        navigationManager ? navigationManager : navigationManager = GetManager<NavigationManager>();
    
    private static SoundManager soundManager;
    public static SoundManager SoundManager =>
        soundManager ? soundManager : soundManager = GetManager<SoundManager>();
    
    private static MusicManager musicManager;
    public static MusicManager MusicManager =>
        musicManager ? musicManager : musicManager = GetManager<MusicManager>();
    
    private static LocalizationManager localizationManager;
    public static LocalizationManager LocalizationManager =>
        localizationManager ? localizationManager : localizationManager = GetManager<LocalizationManager>();
}
