// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): TextMeshPro text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] float m_fontSize = 36;
        [SerializeField] Material m_fontMaterial;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public virtual Material fontMaterial
        {
            get => m_fontMaterial;
            set => m_fontMaterial = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
