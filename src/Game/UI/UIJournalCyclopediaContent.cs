/*
 * Shows a cyclopedia entry's text and optional image, narrowing the text's line width while an
 * image is shown.
 */
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UIJournalCyclopediaContent : MonoBehaviour
    {
        public TextMeshPro DescriptionLabel;
        public UITexture Image;
        public int MaxWidthWithImage;

        int m_DefaultMaxWidth;

        void Start()
        {
            // Records the inspector line width so Load can restore it for entries without an
            // image. If Load runs before Start, it restores 0.
            m_DefaultMaxWidth = DescriptionLabel.lineWidth; 
        }

        public void Load(CyclopediaEntry entry)
        {
            DescriptionLabel.text = entry.Text.GetText();

            if(entry.Image)
            {
                Image.mainTexture = entry.Image;
                Image.alpha = 1f;
                DescriptionLabel.lineWidth = MaxWidthWithImage;
            }
            else
            {
                Image.alpha = 0f;
                DescriptionLabel.lineWidth = m_DefaultMaxWidth;
            }
        }
    }
}
