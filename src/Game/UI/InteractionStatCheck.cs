using System.Text;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One stat check made during a scripted interaction: who was checked (a character or a ship),
	/// the checked value with its breakdown, and the value it was compared against. Subclasses name
	/// the checked stat and give its icon.
	/// </summary>
	public abstract class InteractionStatCheck : IAbilityTooltipContent
	{
		public IDisplayName Checker;

		/// <summary>
		/// The value the checked stat was compared against.
		/// </summary>
		public int Target;

		/// <summary>
		/// The checked stat's value; its Total is the value compared.
		/// </summary>
		public StatBreakdown Breakdown;

		public Operator Operator;

		public abstract string GetName(Gender gender);

		public abstract SpriteKey GetSpriteIcon();

		/// <summary>
		/// The checked value, as its breakdown adds up (the checks fill the breakdown, not its Total).
		/// </summary>
		public int Value
		{
			get
			{
				return (Breakdown == null) ? 0 : Mathf.RoundToInt(Breakdown.CalculateMinValue());
			}
		}

		public bool IsSuccess
		{
			get
			{
				return Conditionals.CompareInt(Value, Target, Operator);
			}
		}

		/// <summary>
		/// Checks of the same stat share one icon, whoever was checked.
		/// </summary>
		public virtual bool CollapsesWith(InteractionStatCheck other)
		{
			return other != null && other.GetType() == GetType() && other.GetName(Gender.Neuter) == GetName(Gender.Neuter);
		}

		/// <summary>
		/// The checker's name, the stat, the checked value against its target and whether it
		/// passed; in advanced mode also the breakdown of the value.
		/// </summary>
		public virtual string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			StringBuilder builder = new StringBuilder();
			if (Checker != null)
			{
				builder.Append(Checker.GetName(Gender.Neuter));
				builder.Append(": ");
			}
			builder.Append(GetName(Gender.Neuter));
			builder.Append(' ');
			builder.Append(Value);
			builder.Append(' ');
			builder.Append(OperatorExtender.GetSymbol(Operator));
			builder.Append(' ');
			builder.Append(Target);
			builder.Append(" (");
			builder.Append(UIScriptedInteractionSuccessNotification.GetSuccessTypeString(IsSuccess ? ScriptedInteractionSuccessType.Success : ScriptedInteractionSuccessType.Failure));
			builder.Append(')');
			if (advancedMode && Breakdown != null)
			{
				builder.AppendLine();
				builder.Append(Breakdown.GetString("\n", false));
			}
			return builder.ToString();
		}

		public override bool Equals(object obj)
		{
			InteractionStatCheck check = obj as InteractionStatCheck;
			return check != null && check.GetType() == GetType() && check.Checker == Checker && check.Target == Target && check.Operator == Operator;
		}

		public override int GetHashCode()
		{
			int hash = (Checker == null) ? 0 : Checker.GetHashCode();
			hash = hash * 31 + Target;
			return hash * 31 + (int)Operator;
		}
	}
}
