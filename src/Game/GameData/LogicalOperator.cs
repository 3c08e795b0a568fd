namespace Game.GameData
{
    /// <summary>
    /// How a list of conditions (e.g. the keywords of an attack filter) is joined: all of them or
    /// any of them, or none of them. Read from the data by name.
    /// </summary>
    public enum LogicalOperator
    {
        And,
        Or,
        Not,
    }
}
