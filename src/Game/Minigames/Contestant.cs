namespace Game.Minigames
{
    /// <summary>
    /// The two sides of a minigame; the values index the per-contestant arrays.
    /// </summary>
    public enum Contestant
    {
        PLAYER = 0,
        OPPONENT = 1,
    }
}
