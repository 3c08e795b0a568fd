namespace Game
{
    using System.Text;
    using Game.GameData;
    using Game.UI;
    using Onyx;
    using UnityEngine;

    /// <summary>
    /// Tooltip of the empower button: the character's empower points left out of the maximum, and
    /// the class resources that empowering the character would restore.
    /// </summary>
    public class EmpowerTooltip : IAbilityTooltipContent, IDisplayName, IIcon
    {
        public readonly CharacterStats Character;

        public EmpowerTooltip(CharacterStats character)
        {
            this.Character = character;
        }

        /// <summary>
        /// The Gui row named for the empower button, or "Empower" when the table has none.
        /// </summary>
        public string GetName(Gender gender) =>
            GuiStringTable.GetEnumText("AbilityBarButtonType_", AbilityBarButtonType.Empower, gender);

        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            StringBuilder builder = new StringBuilder();
            if (this.Character == null)
            {
                return string.Empty;
            }
            // Points left first, then the maximum (the same "left/maximum" row as the spell casts
            // tooltip).
            builder.AppendLine("<align=\"center\">" + GuiStringTable.Format(0x1c3, new object[] { this.Character.EmpowerPoints, this.Character.MaxEmpowerPoints }) + "</align>");
            foreach (AccruedResourceTrait trait in this.Character.AbilityList.FindAbilitiesByType<AccruedResourceTrait>())
            {
                OnyxInt restore = trait.GetSelfEmpowerRestoreCount();
                if (restore > 0)
                {
                    CharacterClassGameData classData = CustomGameDataLookup.GetCharacterClassGameDataObject(trait.GetResourceClass());
                    builder.AppendGuiFormatLine(2586, classData.GetAccruedResourceName(), TextTagging.CreateColorTag(Color.green) + "+" + restore + "</color>");
                }
            }
            return builder.ToString().Trim();
        }

        /// <summary>
        /// This tooltip shows no icon.
        /// </summary>
        public SpriteKey GetSpriteIcon() =>
            SpriteKey.Empty;
    }
}
