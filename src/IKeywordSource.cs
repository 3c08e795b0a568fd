using System.Collections.Generic;
using Game.GameData;

/// <summary>
/// Anything that carries keywords (an ability, an item, a status effect).
/// </summary>
public interface IKeywordSource
{
	bool HasKeyword(KeywordGameData keyword);

	IEnumerable<KeywordGameData> GetKeywords();
}
