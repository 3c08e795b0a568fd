/*
 * Lists the stats tracked toward achievements as a plain enum. Members get implicit values
 * counting up from 0 in declaration order, so reordering them renumbers them.
 */
namespace Game.GameData
{
    /// <summary>
    /// Counters kept for achievements.
    /// </summary>
    public enum TrackedAchievementStat
    {
        MaxLevelReached,
        BerkanasFollyComplete,
        AssignedCrewToAllSlotsOfAShip,
        FullyEnchantedItem,
        NumBombsCreated,
        NumTrapItemsUsed,
        NumUniqueEnchantmentsCreated,
        NumUniqueFoodItemsCreated,
        NumUniquePotionsCreated,
        NumUniqueScrollsCreated,
    }
}
