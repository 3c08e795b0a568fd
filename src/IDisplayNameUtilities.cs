public static class IDisplayNameUtilities
{
	public static string GetNameLambda(IDisplayName obj)
	{
		return GetName(obj);
	}

	/// <summary>
	/// Always asks for the neuter form, so gendered names never vary with the viewer.
	/// </summary>
	public static string GetName(this IDisplayName obj)
	{
		return obj.GetName(Game.GameData.Gender.Neuter);
	}
}
