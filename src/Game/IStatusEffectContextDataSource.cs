using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A source of status effect values built from game data (an ability's or an attack's
	/// effects), as against a character's live effects.
	/// </summary>
	public interface IStatusEffectContextDataSource
	{
		/// <summary>
		/// Appends the source's effects to the buffer.
		/// </summary>
		void GetContextStatusEffectData( List<StatusEffectGameData> buffer );
	}
}
