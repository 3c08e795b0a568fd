using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The party's rest: every active member gets its health, spells and abilities back (a full
	/// restore also clears injuries and fatigue), then the game announces the rest.
	/// </summary>
	public static class Resting
	{
		/// <summary>
		/// Rests the party. Every kind of rest is a full restore; the kind and the movie are passed
		/// to listeners of OnRest, such as the screen that plays the rest movie.
		/// </summary>
		public static void Rest(RestMode mode, MovieType movie)
		{
			if (PartyManager.Instance != null)
			{
				List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
				for (int i = 0; i < members.Count; ++i)
				{
					CharacterStats stats = (members[i] != null) ? members[i].GetComponent<CharacterStats>() : null;
					if (stats != null)
					{
						stats.HandleGameOnResting(true);
					}
				}
			}

			OnRest.Trigger(mode, movie);
			GameState.OnResting.Trigger();
		}

		/// <summary>
		/// Raised after the party has rested, with the kind of rest and its movie.
		/// </summary>
		public static readonly OnyxEvent<RestMode, MovieType> OnRest = new OnyxEvent<RestMode, MovieType>();
	}
}
