namespace Game.GameData
{
	/// <summary>
	/// The sounds the interface plays; each plays the audio event of the same name.
	/// </summary>
	public enum UIAudioEventType
	{
		Error,
		LevelUp,
		ActionInterrupted,
		CharacterSelectCharacterSheet,
		CharacterSelectInventoryManager,
		ConversationResponse,
		ReceiveGold,
		RemoveGold,
		ItemCrafted,
		ItemCraftedAntidote,
		ItemCraftedDrug,
		ItemCraftedExplosive,
		ItemCraftedFood,
		ItemCraftedPoison,
		ItemCraftedPotion,
		ItemCraftedScroll,
		ItemEnchanted,
	}
}
