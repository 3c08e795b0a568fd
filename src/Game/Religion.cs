using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The favor of a priest's god (or a paladin's order): how much stronger its blessings are.
	/// A god favors the dispositions it names as positive and frowns on the negative ones; each
	/// rank the player holds in them moves the multiplier up or down by FavorPerRank.
	/// </summary>
	public static class Religion
	{
		public const float FavorPerRank = 0.1f;

		public static float GetDeityMultiplier(CharacterStats caster)
		{
			if (caster == null)
			{
				return 1f;
			}
			DeityGameData deity = caster.Deity;
			if (DataObject.IsNullOrEmpty(deity))
			{
				return 1f;
			}
			int favor = SumRanks(deity.DeityComponent.PositiveDispositions) - SumRanks(deity.DeityComponent.NegativeDispositions);
			return UnityEngine.Mathf.Max(0f, 1f + favor * FavorPerRank);
		}

		/// <summary>
		/// Orders name no dispositions in their data, so a paladin's order always stands at
		/// neutral favor.
		/// </summary>
		public static float GetPaladinOrderMultiplier(CharacterStats caster)
		{
			return 1f;
		}

		private static int SumRanks(List<DispositionGameData> dispositions)
		{
			Disposition playerDisposition = ReputationManager.Instance != null ? ReputationManager.Instance.PlayerDisposition : null;
			if (playerDisposition == null || dispositions == null)
			{
				return 0;
			}
			int sum = 0;
			for (int i = 0; i < dispositions.Count; i++)
			{
				sum += playerDisposition.GetRank(dispositions[i]);
			}
			return sum;
		}
	}
}
