namespace Game.GameData
{
    /// <summary>
    /// State of an openable, closable, lockable object.
    /// </summary>
    public enum OCLState
    {
        Open,
        Closed,
        Locked,
    }
}
