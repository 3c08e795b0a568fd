using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A character selector that can hold several characters at once (e.g. the party's current
	/// selection); listeners act on all of them.
	/// </summary>
	public interface IMultiselectCharacters
	{
		GameObject[] MultiselectedCharacters { get; }
	}
}
