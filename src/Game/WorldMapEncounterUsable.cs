/*
 * Puts a world map icon that starts its linked encounter when the party arrives at it, and keeps
 * the icon's label, scroll and difficulty badge in step with whether the icon is identified.
 * Arrive defers to the base class first and only then hands the encounter data to WorldMapGlobal.
 * Binary saves nest the base class's version number ahead of its data, and loading reads that
 * number back in the same order. JSON saving only writes base data, and JSON loading restores
 * nothing.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using Onyx;
using Newtonsoft.Json;
using Game;
using Game.GameData;
using Game.UI;

namespace Game
{
    /// <summary>
    /// A world map icon that launches a random encounter.
    /// </summary>
    [System.Serializable]
    [ClassTooltip("A world map icon that launches a random encounter.")]
    public class WorldMapEncounterUsable : WorldMapPersistentUsable
    {
        /// <summary>
        /// Version 1: initial
        /// </summary>
        public const int SaveVersion = 1;

        /// <summary>
        /// Holds the version given to the last Load call. Only Load assigns it.
        /// </summary>
        [System.NonSerialized]
        private int m_loadVersion = 0;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_difficultyParent;

        [UnityEngine.SerializeField]
        private UISprite m_difficultySprite;

        /// <summary>
        /// The encounter associated with this icon.
        /// </summary>
        [UnityEngine.Tooltip("The encounter associated with this icon.")]
        [UnityEngine.SerializeField]
        private WorldMapEncounterGameDataReference m_encounter = new WorldMapEncounterGameDataReference();

        /// <summary>
        /// The ID of this usable type.
        /// </summary>
        public static readonly System.Guid TypeID = new System.Guid("8ef9e8e8-2d07-4135-ac1e-12f8cf1d5e9b");

        public override System.Guid GetTypeID ()
        {
            return TypeID;
        }

        public override int GetSaveVersion ()
        {
            return SaveVersion;
        }

        public override void Save (BinaryWriter writer)
        {
            // Writes the base version, not this class's SaveVersion. LoadVersion1 reads this
            // number first and passes it to base.Load, so the write order here must match the read
            // order there.
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            base.Save(writer);
        }

        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }

        public override void Load (BinaryReader reader, int version)
        {
            m_loadVersion = version;

            // Only version 1 is accepted. Any other number, such as 0 or 2, throws.
            if (m_loadVersion == 1) LoadVersion1(reader);
            else throw new System.Exception("Invalid version number " + version + " passed into WorldMapEncounterUsable.");
        }

        /// <summary>
        /// Leaves the reader untouched, so no state comes back through the JSON path.
        /// </summary>
        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        private void LoadVersion1 (BinaryReader reader)
        {
            var version = PersistentUtils.ReadInt(reader);
            base.Load(reader, version);
        }

        public override bool Arrive(WorldMapInteractionPoint interactionPoint)
        {
            // If the base class rejects the arrival, no encounter fires and false is returned.
            if (!base.Arrive(interactionPoint))
                return false;

            // A missing encounter only logs a design warning. The method still returns true, so
            // the arrival counts as handled.
            if (DataReference.IsNullOrEmpty(m_encounter))
            {
                UIDebug.LogOnScreenWarning("WorldMapEncounterUsable '" + name + "' has no encounter specified.", UIDebug.Department.Design, 10f);
            }
            else
            {
                WorldMapGlobal.Instance.FireEncounter(m_encounter.Data);
            }

            return true;
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();

            // Identified icons show their label text and scroll. Unidentified icons get an empty
            // label and a hidden scroll.
            if (IsIdentifiedOnMap)
            {
                if (m_label != null)
                {
                    // The difficulty badge is refreshed only when a label exists.
                    UpdateDifficultyIcons();

                    var encounterName = m_encounter.GetMapIconName();
                    if (m_encounter.IsHostile)
                    {
                        // Hostile encounters get the tinted hostile sprite tag and a space before
                        // the name, giving tag + " " + name.
                        encounterName = TextTagging.CreateTintedSpriteTag("hostile") + " " + encounterName;
                    }

                    m_label.text = encounterName;
                }
                if (m_scroll != null)
                {
                    m_scroll.SetActive(true);
                }
            }
            else
            {
                if (m_label != null)
                {
                    m_label.text = string.Empty;
                }
                if (m_scroll != null)
                {
                    m_scroll.SetActive(false);
                }
            }
        }

        private void UpdateDifficultyIcons()
        {
            var tier = m_encounter.Data.GetDifficultyInfo();
            // The badge parent is hidden when the encounter has no difficulty tier, and the sprite
            // is changed only when a tier exists.
            m_difficultyParent.SetActive(tier != null);
            if (tier != null)
            {
                m_difficultySprite.spriteName = tier.IconName;
                // Resizes the sprite to the native size of the newly set sprite.
                m_difficultySprite.MakePixelPerfect();
            }
        }

        /// <summary>
        /// Shows the encounter data as the tooltip when it has difficulty info. Otherwise it shows
        /// this icon's own tooltip, but only when TooltipDescription is valid. Hover-out always
        /// hides the tooltip.
        /// </summary>
        private void OnHover(bool over)
        {
            if (over)
            {
                if (m_encounter.Data.GetDifficultyInfo() != null)
                {
                    UIAbilityTooltip.GlobalShow(gameObject, new IAbilityTooltipContent[] { m_encounter.Data });
                }
                else if (TooltipDescription.IsValidString)
                {
                    UIAbilityTooltip.GlobalShow(gameObject, new IAbilityTooltipContent[] { this });
                }
            }
            else
            {
                UIBaseTooltip.GlobalHide();
            }
        }

        public override string GetName(Gender gender)
        {
            // The name comes from the encounter reference for the given gender, not from this
            // object.
            return m_encounter.GetMapIconName(gender);
        }

        [System.Serializable]
        private class PersistentData
        {
        }
    }
}
