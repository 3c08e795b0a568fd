namespace Game.GameData
{
    /// <summary>
    /// Tests on a set of progression categories.
    /// </summary>
    public static class ProgressionCategoryFlagExtensions
    {
        /// <summary>
        /// True when every category in flags is in the set.
        /// </summary>
        public static bool Has(this ProgressionCategoryFlag value, ProgressionCategoryFlag flags)
        {
            return (value & flags) == flags;
        }

        /// <summary>
        /// True when at least one category in flags is in the set.
        /// </summary>
        public static bool HasAny(this ProgressionCategoryFlag value, ProgressionCategoryFlag flags)
        {
            return (value & flags) != 0;
        }
    }
}
