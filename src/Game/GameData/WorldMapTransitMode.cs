namespace Game.GameData
{
    /// <summary>
    /// How the party travels the world map; Any matches either.
    /// </summary>
    public enum WorldMapTransitMode
    {
        Any,
        Walking,
        Sailing,
    }
}
