using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A live source of status effect values (a character's StatusEffectManager), as against one
	/// built from game data.
	/// </summary>
	public interface IStatusEffectContextInstanceSource
	{
		/// <summary>
		/// Appends the source's effects to the buffer.
		/// </summary>
		void GetContextStatusEffects( List<StatusEffectInstance> buffer );
	}
}
