/*
 * Draws one power-level row of the character-creation ability tree. The label shows the level as a
 * Roman numeral, a marker flags the current level and alternating colors stripe the rows. A locked
 * overlay can cover the row, and a badge tooltip reports the class level at which the power level
 * is reached. The populator calls Set once per row.
 */
using UnityEngine;
using Onyx;
namespace Game.UI
{
	public class UICharacterCreationAbilityTreeBackgroundRow : OnyxBehavior 
	{
		[SerializeField] private TMPro.TextMeshPro m_label;
		[SerializeField] private UIWidget m_background;
		[SerializeField] private UIWidget m_newPowerLevel;
		[SerializeField] private UIWidget m_powerLevelLocked;
		[SerializeField] private UIWidget m_lockedBackground;
		[SerializeField] private UIWidget m_powerLevelBackground;

		public Color ColorA;
		public Color ColorB;
		public Color CurrentPowerLevelColor;
		public Color DisabledColorA;
		public Color DisabledColorB;

		public void Set(int powerLevel, int currentPowerLevel, bool newPowerLevel, bool powerLevelLocked, bool isMulticlassed, int classLevel)
		{
				m_label.text = RomanNumeral.Convert(powerLevel);

				// The tooltip is disabled on every call so that only the current row, and only
				// when newPowerLevel is true, ends up with it enabled.
				UIActionBarTooltipTrigger tooltipTrigger = m_newPowerLevel.GetComponent<UIActionBarTooltipTrigger>();
				tooltipTrigger.enabled = false;
			if(powerLevel == currentPowerLevel)
			{
				//set current
				if(newPowerLevel)
				{
					tooltipTrigger.enabled = true; //enable tooltip only if a new power level
				}
				m_newPowerLevel.gameObject.SetActive(true);
			}
			else
			{
				//set non-current
				m_newPowerLevel.gameObject.SetActive(false);
			}
			// Odd levels use the A colors and even levels the B colors, with the disabled variants
			// above the current level. For example, with currentPowerLevel 3, level 3 gets ColorA
			// and level 4 gets DisabledColorB.
			if(powerLevel % 2 == 1)
			{
					m_background.color = (powerLevel <= currentPowerLevel)?ColorA:DisabledColorA;
			}
			else
			{
					m_background.color = (powerLevel <= currentPowerLevel)?ColorB:DisabledColorB;
			}

			if(powerLevelLocked)
			{
					m_lockedBackground.gameObject.SetActive(true);
					m_powerLevelLocked.gameObject.SetActive(true);
			}
			else
			{
					m_lockedBackground.gameObject.SetActive(false);
					m_powerLevelLocked.gameObject.SetActive(false);
			}

			// Level 0 has no badge, so it gets no badge tooltip either.
			if(powerLevel == 0)
			{
				m_powerLevelBackground.gameObject.SetActive(false);
			}
			else
			{
				m_powerLevelBackground.gameObject.SetActive(true);

				UIActionBarTooltipTrigger banTooltip = m_powerLevelBackground.GetComponent<UIActionBarTooltipTrigger>();
				// The badge tooltip component is optional; without it the badge shows but gets no
				// text.
				if(banTooltip)
				{
					if(isMulticlassed)
					{
						// Locked multiclass rows get fixed text, while other rows format the
						// numeral and classLevel into their string.
						if(powerLevelLocked)
						{
							banTooltip.SetText(GuiStringTable.GetText(4276));
						}
						else
						{
							banTooltip.SetText(string.Format(GuiStringTable.GetText(4705), RomanNumeral.Convert(powerLevel), classLevel));
						}
					}
					else
					{
						banTooltip.SetText(string.Format(GuiStringTable.GetText(4701), RomanNumeral.Convert(powerLevel), classLevel));
					}
				}
			}
		}
	}
}
