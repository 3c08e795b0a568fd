namespace Game
{
	/// <summary>
	/// Which group of asset bundles an asset is looked up in; ResourceManager.Init opens the
	/// bundles of each group (one per package) under its hint.
	/// </summary>
	public enum AssetBundleHint
	{
		Unknown = 0,
		Animation,
		Audio,
		Cameras,
		CharacterHD,
		Characters,
		GlobalPrefabs,
		GUI,
		Items,
		Lists,
		Materials,
		Movies,
		ProgressionTables,
		Projectiles,
		Shaders,
		Ships,
		VFX,
		WeaponHD,
		CharacterHeadAndSkinHD,
	}
}
