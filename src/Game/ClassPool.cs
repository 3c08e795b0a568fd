namespace Game
{
    using Game.GameData;
    using UnityEngine;

    /// <summary>
    /// Tooltip for one class's power pool: the pool name, the power level, and a centred line with
    /// the points left out of the maximum, in the class colour.
    /// </summary>
    public class ClassPool : IAbilityTooltipContent, IDisplayName, IIcon
    {
        public readonly CharacterClassGameData CharacterClass;
        public readonly CharacterStats Character;

        public ClassPool(CharacterClassGameData characterClass, CharacterStats character)
        {
            this.CharacterClass = characterClass;
            this.Character = character;
        }

        public string GetName(Gender gender) =>
            this.CharacterClass.GetPowerPoolName(gender);

        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            // Points left first, then the pool maximum (the same "left/maximum" row as the spell
            // casts tooltip).
            string points = GuiStringTable.Format(0x1c3, new object[] { this.Character.GetClassPowerPoolPointsAvailable(this.CharacterClass.Type), this.Character.GetMaxPowerPoolPoints(this.CharacterClass.Type) });
            // The power level shown is the class power level plus any status-effect bonuses.
            return StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(0xbfb), StatBlockUtils.StringKeyColors.Default, new object[] { IHasCharacterClassesUtility.GetClassPowerLevel(this.Character, this.CharacterClass.Type) + this.Character.GetStatusEffectPowerLevelBonuses() }) + "\n" + TextTagging.CreateColorTag(ColorUtilities.Color(this.CharacterClass.LightColor)) + "<align=\"center\">" + points + "</align></color>";
        }

        /// <summary>
        /// This tooltip shows no icon.
        /// </summary>
        public SpriteKey GetSpriteIcon() =>
            SpriteKey.Empty;
    }
}
