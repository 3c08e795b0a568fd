namespace Game
{
	/// <summary>
	/// The layers a level's stream tiles come in: colour layers (background, albedo, specular) are
	/// stored as RGB plus alpha images, the two-channel layers (height, normal) as X and Y images.
	/// </summary>
	public enum StreamTileType
	{
		Background,
		Albedo,
		Specular,
		Height,
		Normal,
	}
}
