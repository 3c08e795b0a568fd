namespace Game.GameData
{
	/// <summary>
	/// The ground a character walks on, as the footstep map gives it; each has its own footstep
	/// sounds. Default is used where the map has no material.
	/// </summary>
	public enum GroundMaterialType
	{
		Default,
		Dirt,
		Grass,
		Gravel,
		Sand,
		Snow,
		Stone,
		Water,
		Wood,
	}
}
