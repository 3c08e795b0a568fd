using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The breakdown of a skill value of one character (the primary character) together with the
	/// assists the rest of the party gives to it.
	/// </summary>
	public class AssistBreakdown : StatBreakdown
	{
		public GameObject PrimaryCharacter { get; private set; }

		public SkillGameData Skill { get; private set; }

		public AssistBreakdown(GameObject primaryCharacter, SkillGameData skill) : base(skill)
		{
			PrimaryCharacter = primaryCharacter;
			Skill = skill;
		}
	}
}
