// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): TextMeshPro text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public float fontSize = 36;
        public Material fontMaterial;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
