namespace Game.GameData
{
    /// <summary>
    /// How one team or faction treats another.
    /// </summary>
    public enum Relationship
    {
        Hostile,
        Neutral,
        Friendly,
    }
}
