/*
 * Shows a flag sprite for the saved language and, on click, moves to the next language in the
 * inspector list, wrapping at the end. It refreshes whenever the saved language changes,
 * subscribing only while enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    [System.Serializable]
    public class SpritesEntry
    {
        public SystemLanguage language;
        public Sprite sprite;
    }

    [SerializeField]
    private List<SpritesEntry> spritesArr;

    private Dictionary<SystemLanguage, Sprite> sprites;

    private Image image;

    private void Awake()
    {
        sprites = spritesArr.ToDictionary(e => e.language, e => e.sprite);
        image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        Managers.PlayerManager.language.OnChanged += ResetUI;
        ResetUI();
    }

    private void OnDisable()
    {
        if (Managers.IsActive)
            Managers.PlayerManager.language.OnChanged -= ResetUI;
    }

    private void ResetUI()
    {
        var language = (SystemLanguage)Managers.PlayerManager.language.Value;
        
        // Throws if the saved language has no entry in the list.
        image.sprite = sprites[language];
    }

    public void HandleClick()
    {
        var language = (SystemLanguage)Managers.PlayerManager.language.Value;
        for (int i = 0; i < spritesArr.Count; i++)
        {
            if (spritesArr[i].language == language)
            {
                // With three entries and the current one at index 2, (2 + 1) % 3 gives 0, wrapping
                // to the first. If the current language is not listed, nothing changes.
                int nextIndex = (i + 1) % spritesArr.Count;
                Managers.PlayerManager.language.Value = (int)spritesArr[nextIndex].language;
                Managers.LocalizationManager.ResetLanguage();
                return;
            }
        }
    }
}
