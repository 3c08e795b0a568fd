/*
 * Shows one class resource count for the selected character, with a matching tooltip: class
 * power-pool points, accrued resource, or spell casts left at one spell level. The count is read
 * from the CharacterStats of the selection's master when one is found, and otherwise from the
 * selection itself. Set chooses the sprites, glow tint, label colour and which of the two tooltip
 * triggers is enabled. The count label is refreshed on every update and on each selection change,
 * and its text is rewritten only when the value differs from the last one shown.
 */
using System;
using System.IO;
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class UIAbilityBarLeaderIcon : UIParentSelectorListener<CharacterStats>
	{
		public enum Mode
		{
			None,
			ClassPool,
			Accrued,
			Spellcasts
		}

		public UISprite Background;

		public UISprite BackgroundGlow;

		public TextMeshPro Label;

		private UIActionBarTooltipTrigger m_textTooltipTrigger;

		private UITooltipContentTrigger m_abilityTooltipTrigger;

		/// <summary>
		/// Starts at -1, which no real count compares equal to, so the first refresh always writes
		/// the label.
		/// </summary>
		private OnyxInt m_lastQuantity = (OnyxInt)(-1);

		public CharacterClass CharacterClass;

		[Tooltip("If set, uses the class's accrued resource instead of the class pool.")]
		public Mode ResourceMode;

		public int SpellLevel;

		/// <summary>
		/// Both triggers live on the Background object; the content trigger is added if it is
		/// missing, but the text trigger is only looked up.
		/// </summary>
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_textTooltipTrigger = Background.GetComponent<UIActionBarTooltipTrigger>();
			m_abilityTooltipTrigger = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(Background.gameObject);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			UpdateQuantityLabel();
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);
			UpdateQuantityLabel();
		}

		/// <summary>
		/// Switching to Mode.None makes UpdateQuantityLabel return early while a character is
		/// selected, so the emptied label stays empty.
		/// </summary>
		public void Set(string sprite, string tooltip)
		{
			ResourceMode = Mode.None;
			Background.spriteName = sprite;
			BackgroundGlow.spriteName = string.Empty;
			Label.text = string.Empty;
			((Behaviour)m_abilityTooltipTrigger).enabled = false;
			((Behaviour)m_textTooltipTrigger).enabled = true;
			m_textTooltipTrigger.SetText(tooltip);
		}

		public void Set(CharacterClass characterClass, int spellLevel, Mode mode)
		{
			CharacterClassGameData characterClassGameDataObject = CustomGameDataLookup.GetCharacterClassGameDataObject(characterClass);
			SpellLevel = spellLevel;
			ResourceMode = mode;
			CharacterClass = characterClass;
			string text;
			// Only Accrued uses the accrued icon; every other mode, including Spellcasts and None,
			// uses the power-pool icon. The accrued tint keeps the class name's casing, while the
			// other tint lowercases it.
			if (ResourceMode == Mode.Accrued)
			{
				text = Path.GetFileNameWithoutExtension(characterClassGameDataObject.AccruedResourceIcon);
				BackgroundGlow.spriteName = "leaderTint_" + characterClass.ToString() + "Resource";
			}
			else
			{
				text = Path.GetFileNameWithoutExtension(characterClassGameDataObject.PowerPoolIcon);
				BackgroundGlow.spriteName = "leaderTint_" + characterClass.ToString().ToLower();
			}
			Background.spriteName = text;
			switch (mode)
			{
			case Mode.Accrued:
				m_abilityTooltipTrigger.enabled = false;
				m_textTooltipTrigger.enabled = true;
				m_textTooltipTrigger.SetText(characterClassGameDataObject.CharacterClassComponent.AccruedResourceNameStringTable, characterClassGameDataObject.AccruedResourceName);
				Label.color = ColorUtilities.Color(characterClassGameDataObject.LightColor);
				break;
			case Mode.ClassPool:
				m_abilityTooltipTrigger.enabled = true;
				m_textTooltipTrigger.enabled = false;
				// The tooltip captures the selection current at this call; NotifySelectionChanged
				// here refreshes only the label, not this content.
				m_abilityTooltipTrigger.SetTooltipContent(new ClassPool(characterClassGameDataObject, ParentSelector.SelectedObject));
				Label.color = ColorUtilities.Color(characterClassGameDataObject.LightColor);
				break;
			case Mode.Spellcasts:
				m_abilityTooltipTrigger.enabled = true;
				m_textTooltipTrigger.enabled = false;
				m_abilityTooltipTrigger.SetTooltipContent(new SpellcastsTooltip(characterClassGameDataObject, ParentSelector.SelectedObject, spellLevel));
				Label.color = ColorUtilities.Color(characterClassGameDataObject.LightColor);
				break;
			default:
				m_abilityTooltipTrigger.enabled = false;
				m_textTooltipTrigger.enabled = false;
				Label.color = Color.white;
				break;
			}
			// Clearing the cached value forces a rewrite even when the new mode's count equals the
			// old mode's count.
			m_lastQuantity = (OnyxInt)(-1);
			UpdateQuantityLabel();
		}

		private void UpdateQuantityLabel()
		{
			OnyxInt quantity;
			if (ParentSelector.SelectedObject == null)
			{
				// With nothing selected the label shows 0 rather than keeping a stale count.
				quantity = (OnyxInt)0;
			}
			else
			{
				CharacterStats stats = ParentSelector.SelectedObject;
				// When a master is found, its stats are read instead of the selection's own.
				GameObject master = GameUtilities.FindMaster(ParentSelector.SelectedObject.gameObject, false);
				if (master != null)
				{
					stats = ComponentUtils.GetComponent<CharacterStats>(master);
				}
				switch (ResourceMode)
				{
				case Mode.Accrued:
					quantity = stats.GetAccruedResource(CharacterClass);
					break;
				case Mode.ClassPool:
					quantity = stats.GetClassPowerPoolPointsAvailable(CharacterClass);
					break;
				case Mode.Spellcasts:
					quantity = stats.GetSpellCastsRemaining(CharacterClass, SpellLevel);
					break;
				default:
					// Mode.None leaves the label exactly as Set last wrote it.
					return;
				}
			}
			// Comparing first avoids rebuilding the label string on every frame.
			if (m_lastQuantity != quantity)
			{
				if (ResourceMode == Mode.Spellcasts)
				{
					// Spell casts get a multiplication-sign prefix, so 3 casts shows as "×3".
					Label.text = '×'.ToString() + quantity;
				}
				else
				{
					Label.text = quantity.ToString();
				}
				m_lastQuantity = quantity;
			}
		}
	}
}
