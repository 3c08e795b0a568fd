namespace Game
{
    /// <summary>
    /// How a ship was lost; None while it floats.
    /// </summary>
    public enum ShipDeathType
    {
        None,
        Exploded,
        Flooded,
    }
}
