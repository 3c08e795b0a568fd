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

	/// <summary>
	/// The name of inspectable content that has one; empty for content without a name. (Generic,
	/// so that content that is both named and inspectable does not make the call ambiguous.)
	/// </summary>
	public static string GetName<T>(T obj) where T : IInspectable
	{
		IDisplayName displayName = obj as IDisplayName;
		return displayName != null ? GetName(displayName) : string.Empty;
	}
}
