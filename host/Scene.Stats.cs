// The characters-and-status-effects part's scene objects.
using System.IO;
using Game;
using Game.GameData;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static partial void AddComponentsStats(GameObject character, bool isPlayer)
		{
			character.AddComponent<Health>();
			character.AddComponent<StatusEffectManager>();
		}

		static partial void AfterPlayerStats(Report report, TextWriter log)
		{
			CharacterStats stats = report.Player.GetComponent<CharacterStats>();
			log.WriteLine("stats: player level " + stats.Level + ", might " + stats.CalculateAttribute(AttributeType.Might)
				+ ", max health " + stats.GetMaxHealth() + ", " + report.Player.GetComponent<StatusEffectManager>().CountStatusEffects(effect => true) + " status effect(s)");
			// The passive abilities take hold on the first frames: each effect that lands is told with the might it leaves.
			report.Player.GetComponent<StatusEffectManager>().OnAddStatusEffect.Subscribe((manager, effect) =>
				log.WriteLine("stats: " + effect.GameData.DebugName + " on the player, might " + stats.CalculateAttribute(AttributeType.Might)));
		}
	}
}
