/*
 * Fills a picture and a description from a bestiary entry; content must not be null.
 */
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UIJournalSimpleBestiary : MonoBehaviour
    {
        public UIDynamicLoadTexture Picture;
        public TextMeshPro Description;
        
        public void Load(Game.GameData.BestiaryEntryGameData content)
        {
            Picture.SetPath(content.PicturePath);
            Description.text = content.GetDescription();
        }
   
    }
}
