namespace Game.GameData
{
    /// <summary>
    /// Where the game reads its experience rules: the loaded experience table record.
    /// </summary>
    public static class ExperienceTable
    {
        public static ExperienceTableGameData GameData
        {
            get { return ExperienceTableGameData.Instance; }
        }
    }
}
