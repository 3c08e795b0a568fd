namespace Game.GameData
{
    /// <summary>
    /// What a soulbound item counts toward unlocking its next stage.
    /// </summary>
    public enum SoulbindUnlockType
    {
        Kills,
    }
}
