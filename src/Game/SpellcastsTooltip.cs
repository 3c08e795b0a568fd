/*
 * Builds the tooltip for one class's spell-cast pool. The name comes from the class's power pool.
 * The body shows the class name, its power level, and the remaining casts out of the maximum for
 * one spell level, tinted in the class's light colour.
 */
namespace Game
{
    using Game.GameData;
    using Onyx;
    using UnityEngine;

    public class SpellcastsTooltip : IAbilityTooltipContent, IDisplayName, IIcon
    {
        public readonly CharacterClassGameData CharacterClass;
        public readonly CharacterStats Character;
        public readonly int SpellLevel;

        public SpellcastsTooltip(CharacterClassGameData characterClass, CharacterStats character, int spellLevel)
        {
            this.CharacterClass = characterClass;
            this.Character = character;
            this.SpellLevel = spellLevel;
        }

        public string GetName(Gender gender) => 
            this.CharacterClass.GetPowerPoolName(gender);

        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            // The remaining casts and the cap from the SpellMax singleton fill the two slots of
            // the formatted string.
            string castsText = GuiStringTable.Format(0x1c3, new object[] { this.Character.GetSpellCastsRemaining((Game.GameData.CharacterClass) this.CharacterClass, this.SpellLevel), SingletonBehavior<SpellMax>.Instance.GetSpellCastMax(this.Character, this.CharacterClass.Type, this.SpellLevel) });
            // The power level adds status-effect bonuses to the class power level; the casts line
            // is wrapped in a colour tag and centre alignment.
            return ("" + GuiStringTable.Format(0x11d9, new object[] { this.CharacterClass.GetDisplayName() }) + "\n" + StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(0xbfb), StatBlockUtils.StringKeyColors.Default, new object[] { IHasCharacterClassesUtility.GetClassPowerLevel(this.Character, (Game.GameData.CharacterClass) this.CharacterClass) + this.Character.GetStatusEffectPowerLevelBonuses() }) + "\n" + TextTagging.CreateColorTag(ColorUtilities.Color(this.CharacterClass.LightColor)) + "<align=\"center\">" + castsText + "</align></color>");
        }

        public SpriteKey GetSpriteIcon() => 
            SpriteKey.Empty;
    }
}
