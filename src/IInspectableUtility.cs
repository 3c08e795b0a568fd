using System.Text;
using Game;
using Game.GameData;

/// <summary>
/// Text helpers for inspectable things.
/// </summary>
public static class IInspectableUtility
{
	/// <summary>
	/// One line per skill with the bonus it gets, e.g. "Stealth +2", in the order given. The
	/// values are the same for a multiclassed character; callers add the multiclass note.
	/// </summary>
	public static string GenerateSkillBlock(SkillValue[] skills, bool isMulticlassed)
	{
		StringBuilder sb = new StringBuilder();
		if (skills == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < skills.Length; i++)
		{
			if (skills[i] == null || skills[i].Skill == null || skills[i].Value == 0)
			{
				continue;
			}
			if (sb.Length > 0)
			{
				sb.AppendLine();
			}
			sb.Append(skills[i].Skill.GetDisplayName());
			sb.Append(' ');
			sb.Append(TextUtils.NumberBonus(skills[i].Value, "#0"));
		}
		return sb.ToString();
	}
}
