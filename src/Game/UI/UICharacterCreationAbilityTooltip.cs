/*
 * Wraps an unlockable ability so character creation can show it in a tooltip. Name, icon, stat
 * block, type, flavor text and inspect window type are forwarded to the ability or to its tooltip
 * object. GetTooltipContent adds a status line and a cost line above the ability's own tooltip
 * text. The status says the character already has the ability, checked against CharacterStats when
 * present and otherwise against the creation character's known unlockables. Failing that, it says
 * the ability was upgraded when the public Upgraded flag is set; the flag starts false and callers
 * set it.
 */
using UnityEngine;
using System;
using System.Text;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	public class UICharacterCreationAbilityTooltip : IAbilityTooltipContent
	{
		private UnlockableAbility m_ability;
		private CharacterStats m_stats;
		private CharacterCreationCharacter m_character;

		/// <summary>
		/// Read only when AlreadyHasAbility is false, so the "already have" message takes
		/// precedence over the "upgraded" one.
		/// </summary>
		public bool Upgraded;
		public UICharacterCreationAbilityTooltip(UnlockableAbility ability, CharacterStats stats, CharacterCreationCharacter character)
		{
			m_ability = ability;
			m_stats = stats;
			m_character = character;

			Upgraded = false;
		}
		public string GetName(Gender gender)
		{
			IAbilityTooltipContent content = m_ability.GetTooltipObject();
			// Returns null when the ability has no tooltip object; GetSpriteIcon falls back to
			// SpriteKey.Empty in the same case.
			return content != null ? content.GetName(gender) : null;
		}

		public SpriteKey GetSpriteIcon()
		{
			IAbilityTooltipContent content = m_ability.GetTooltipObject();
			return content != null ? content.GetSpriteIcon() : SpriteKey.Empty;
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			IAbilityTooltipContent content = m_ability.GetTooltipObject();
			if (content != null)
			{
				StringBuilder sb = new StringBuilder();
				if (AlreadyHasAbility())
				{
					sb.AppendLine(GuiStringTable.AlreadyHaveAbility());
					sb.AppendLine();
				}
				else if (Upgraded)
				{
					sb.AppendLine(GuiStringTable.AlreadyUpgradedAbility());
					sb.AppendLine();
				}

				// An empty cost string adds nothing, so abilities without a cost get no gap
				// between the status line and their content.
				string cost = GetCostString();
				if(!string.IsNullOrEmpty(cost))
				{
					sb.AppendLine(cost);
					sb.AppendLine();
				}

				sb.Append(content.GetTooltipContent(owner, advancedMode));

				// Trim removes the blank line left after the header when the ability's own content
				// is empty.
				return sb.ToString().Trim();
			}
			return null;
		}

		private string GetCostString()
		{
			// Only GenericAbilityGameData supplies a cost; every other AddAbility type yields
			// string.Empty, which GetTooltipContent skips.
			GenericAbilityGameData genericAbility = m_ability.AddAbility as GenericAbilityGameData;
			if(!DataObject.IsNullOrEmpty(genericAbility))
			{
				return genericAbility.GetCostString(null, null);
			}
			return string.Empty;
		}

		private bool AlreadyHasAbility()
		{
			// Stats take precedence and the creation character is consulted only when stats is
			// null; with neither, the ability counts as not owned.
			if (m_stats != null)
			{
				return BaseProgressionTableGameData.CharacterHasAbility(m_ability.AddAbility, m_stats);
			}
			else if (m_character != null)
			{
				return m_character.CoreData.KnownUnlockables.Contains(m_ability.AddAbility);
			}
			return false;
		}

		public string GetStatBlock(GameObject owner)
		{
			return m_ability.GetStatBlock(owner);
		}

		public string GetTypeBlock()
		{
			return m_ability.GetTypeBlock();
		}

		public string GetFlavorText()
		{
			return m_ability.GetFlavorText();
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return m_ability.GetStatBlockEffects(stringEffects, owner);
		}

		public InspectWindowType GetInspectWindowType()
		{
			return m_ability.GetInspectWindowType();
		}
	}
}
