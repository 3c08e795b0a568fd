/*
 * A stat check of one skill: its name and icon come from the skill, and two checks are equal only
 * when they share the skill as well as the base checker, target and operator.
 */
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// A check of a character's skill during a scripted interaction.
	/// </summary>
	public class InteractionSkillCheck : InteractionStatCheck
	{
		public SkillGameData Skill;

		public override string GetName(Gender gender)
		{
			return Skill.GetDisplayName(gender);
		}

		public override SpriteKey GetSpriteIcon()
		{
			return Skill.GetSpriteIcon();
		}

		public override bool Equals(object obj)
		{
			InteractionSkillCheck check = obj as InteractionSkillCheck;
			if (check != null)
			{
				return check.Skill == Skill && base.Equals(obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// A missing skill adds nothing, so the hash is then just the base hash.
			return base.GetHashCode() + 123 * ((Skill == null) ? 0 : Skill.GetHashCode());
		}
	}
}
