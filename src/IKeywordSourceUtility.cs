using System.Collections.Generic;
using Game.GameData;

public static class IKeywordSourceUtility
{
	/// <summary>
	/// True when the source carries any of the keywords.
	/// </summary>
	public static bool HasKeyword(this IKeywordSource source, IEnumerable<KeywordGameData> keywords)
	{
		if (source == null || keywords == null)
		{
			return false;
		}
		foreach (KeywordGameData keyword in keywords)
		{
			if (source.HasKeyword(keyword))
			{
				return true;
			}
		}
		return false;
	}
}
