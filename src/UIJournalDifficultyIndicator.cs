/*
 * Supplies tooltip text for a difficulty sprite by reading the sprite name currently set on the
 * UISprite of the same object. Hovering shows a generic tooltip at the object's position, and
 * leaving hides it. The text is chosen by matching the sprite name to one of five levels; the name
 * and icon are always empty.
 */
using System;
using Game;
using Game.GameData;
using Game.UI;
using UnityEngine;

/// <summary>
/// A somewhat hacky script to use on a journal's sprite indicator.
/// </summary>
public class UIJournalDifficultyIndicator : MonoBehaviour, IAbilityTooltipContent, IDisplayName, IIcon
{
    /// <summary>
    /// Found in Awake. GetTooltipContent reads its spriteName on each call, so the text follows
    /// whatever sprite is set at hover time.
    /// </summary>
    private UISprite m_levelScaleSprite;

    // Sadly, these were hardcoded before, so it's also hardcoded there.
    private string levelScale0SpriteName = "questDifficulty_None";
    /// <summary>
    /// Levels 1 to 4 each accept two sprite names, while level 0 accepts only one.
    /// </summary>
    private string levelScale1SpriteName = "icon_levelScale_1";
    private string levelScale1SpriteNameAlt = "questDifficulty_1";
    private string levelScale2SpriteName = "icon_levelScale_2";
    private string levelScale2SpriteNameAlt = "questDifficulty_2";
    private string levelScale3SpriteName = "icon_levelScale_3";
    private string levelScale3SpriteNameAlt = "questDifficulty_3";
    private string levelScale4SpriteName = "icon_levelScale_4";
    private string levelScale4SpriteNameAlt = "questDifficulty_4";

    private void Awake()
    {
        m_levelScaleSprite = GetComponent<UISprite>();
    }

    public string GetName(Gender gender)
    {
        return string.Empty;
    }

    public SpriteKey GetSpriteIcon()
    {
        return SpriteKey.Empty;
    }

    public string GetTooltipContent(GameObject owner, bool advancedMode)
    {
        // Comparisons use the invariant culture and ignore case, so a name that differs only in
        // letter case still matches; the first matching level wins.
        if (levelScale0SpriteName.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase))
        {
            return GuiStringTable.GetText(4680);
        }

        if (levelScale1SpriteName.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase) ||
            levelScale1SpriteNameAlt.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase))
        {
            return GuiStringTable.GetText(4681);
        }

        if (levelScale2SpriteName.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase) ||
            levelScale2SpriteNameAlt.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase))
        {
            return GuiStringTable.GetText(4682);
        }

        if (levelScale3SpriteName.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase) ||
            levelScale3SpriteNameAlt.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase))
        {
            return GuiStringTable.GetText(4683);
        }

        if (levelScale4SpriteName.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase) ||
            levelScale4SpriteNameAlt.Equals(m_levelScaleSprite.spriteName, StringComparison.InvariantCultureIgnoreCase))
        {
            return GuiStringTable.GetText(4684);
        }

        // A sprite name that matches no level yields null.
        return null;
    }

    /// <summary>
    /// The tooltip rect has zero size and is placed at the transform's world position.
    /// </summary>
    void OnTooltip(bool hover)
    {
        if (hover)
            UIBaseTooltip.GlobalShowGeneric(new Rect(transform.position, Vector2.zero), this);
        else
            UIBaseTooltip.GlobalHide();
    }
}
