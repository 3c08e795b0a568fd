namespace Game.GameData
{
    /// <summary>
    /// Whether a map shows on the world map and can be entered.
    /// </summary>
    public enum MapVisibilityType
    {
        Hidden,
        Unlocked,
    }
}
