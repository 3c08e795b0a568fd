namespace Game.GameData
{
    /// <summary>
    /// The kind of a reputation rank.
    /// </summary>
    public enum RankType
    {
        Default,
        Good,
        Bad,
        Mixed,
    }
}
