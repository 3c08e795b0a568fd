namespace Game.GameData
{
    /// <summary>
    /// Comparison used by conditionals and game data checks (symbols in OperatorExtender).
    /// </summary>
    public enum Operator
    {
        EqualTo = 0,
        GreaterThan = 1,
        LessThan = 2,
        GreaterThanOrEqualTo = 3,
        LessThanOrEqualTo = 4,
        NotEqualTo = 5,
    }
}
