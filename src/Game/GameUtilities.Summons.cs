using Game.GameData;
using UnityEngine;

namespace Game
{
	public partial class GameUtilities
	{
		/// <summary>
		/// The character that summoned this one (or whose animal companion it is); with recursive,
		/// the top of that chain. Null for a character nobody summoned.
		/// </summary>
		public static GameObject FindMaster(GameObject character, bool recursive = true)
		{
			AIController aiController = ComponentUtils.GetComponent<AIController>(character);
			if (aiController == null || aiController.SummonType == AISummonType.None)
			{
				return null;
			}
			GameObject master = aiController.Summoner;
			if (recursive && master != null)
			{
				GameObject higherMaster = FindMaster(master, true);
				if (higherMaster != null)
				{
					return higherMaster;
				}
			}
			return master;
		}

		/// <summary>
		/// The animal companion among the creatures the character summoned, or null.
		/// </summary>
		public static GameObject FindAnimalCompanion(GameObject character)
		{
			AIController aiController = ComponentUtils.GetComponent<AIController>(character);
			if (aiController == null)
			{
				return null;
			}
			for (int i = 0; i < aiController.SummonedCreatureList.Count; ++i)
			{
				GameObject summoned = aiController.SummonedCreatureList[i];
				AIController summonedAI = ComponentUtils.GetComponent<AIController>(summoned);
				if (summonedAI != null && summonedAI.SummonType == AISummonType.AnimalCompanion)
				{
					return summoned;
				}
			}
			return null;
		}

		/// <summary>
		/// True for a summoned creature (an animal companion is not one).
		/// </summary>
		public static bool IsSummon(GameObject character)
		{
			AIController aiController = ComponentUtils.GetComponent<AIController>(character);
			return aiController != null && aiController.SummonType == AISummonType.Summoned;
		}
	}
}
