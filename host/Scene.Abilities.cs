// The abilities-and-attacks part's scene objects: the ability manager, which runs the live abilities in
// the frame loop, and each character's ability list; the player's list holds its ability from data/.
using System;
using System.IO;
using Game;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The ability that the player carries (data/exported/design/gamedata/abilities).</summary>
		public static readonly Guid PlayerAbilityID = new Guid("00000000-0000-4000-8000-000000000051");

		static partial void BuildAbilities(Report report, TextWriter log)
		{
			CreateManager<AbilityManager>("AbilityManager");
			// The abilities' status effects take their icons from the ability icon atlas, which the UI's
			// atlas manager holds; the scene has one whichever part builds it first.
			if (UIAtlasManager.Instance == null)
			{
				CreateManager<UIAtlasManager>("UIAtlasManager");
			}
		}

		static partial void AddComponentsAbilities(GameObject character, bool isPlayer)
		{
			// The list is set up as the prefab holds it, before the object wakes and adds its permanent abilities.
			AbilityList abilities = character.AddComponent<AbilityList>();
			if (isPlayer)
			{
				GenericAbilityGameDataReference ability = new GenericAbilityGameDataReference();
				ability.ID = PlayerAbilityID;
				abilities.PermanentAbilities.Add(ability);
			}
		}

		static partial void AfterPlayerAbilities(Report report, TextWriter log)
		{
			AbilityList abilities = report.Player.GetComponent<AbilityList>();
			log.WriteLine("abilities: player carries " + abilities.Count + " ability(ies)"
				+ (abilities.Count > 0 ? ": " + abilities[0].DebugName : string.Empty));
		}
	}
}
