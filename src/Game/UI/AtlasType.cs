namespace Game.UI
{
	/// <summary>
	/// The sprite atlases that game data can name for its icons (see UIAtlasManager.GetAtlas).
	/// </summary>
	public enum AtlasType
	{
		None,
		FreeWorldMap,
		WorldMapStampOutlines,
		Ship,
	}
}
