/*
 * Builds a label that lists the selected character's values for a set of relevant attributes and
 * skills, one line per entry with a tinted icon in front. The label is rebuilt when SetSkills
 * stores a new set, when the parent selection changes and when the party portrait calls Refresh.
 * The content object is active only when the resulting label is non-empty.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using Game.GameData;

namespace Game.UI
{
	[ClassTooltipAttribute("Shows the stats of the selected character that are relevant to the current response.")]
	public class UIScriptedInteractionRelevantSkills : UIParentSelectorListener<CharacterStats>
	{
		UIScriptedInteractionPartyPortrait m_parent;
		[SerializeField] TMP_Text m_skillsLabel;
		[SerializeField] GameObject m_contentParent;
		HashSet<object> m_stats;
		protected override void OnyxAwake()
		{
			// Found before base awake because Refresh reads its IsAvailable.
			m_parent = GetComponentInParent<UIScriptedInteractionPartyPortrait>();
			base.OnyxAwake();
		}
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);
			Refresh();
		}
		public void SetSkills(HashSet<object> stats)
		{
			m_stats = stats;
			Refresh();
		}
		public void Refresh()
		{
			// With no stats set, no selected character, or an unavailable character, the label is
			// cleared and the content hidden.
			if(m_stats == null || ParentSelector.SelectedObject == null || m_parent.IsAvailable == false)
			{
				m_skillsLabel.text = string.Empty;
			}
			else
			{
				string label = string.Empty;
				foreach(object stat in m_stats)
				{
					AttributeGameData attribute = stat as AttributeGameData;
					// An entry may be AttributeGameData, an AttributeType value resolved to its
					// game data, or SkillGameData; an entry of any other type adds no line.
					if(attribute == null && stat is AttributeType)
					{
						attribute = CustomGameDataLookup.GetAttributeGameDataObject((AttributeType)stat);
					}
					SkillGameData skill = stat as SkillGameData;
					if(!Onyx.DataObject.IsNullOrEmpty(attribute))
					{	
						// Each line is the icon tag, a space and the value calculated for the
						// selected character.
						label = TextUtils.Join("\n", label,
							TextTagging.CreateTintedSpriteTag(attribute.GetSpriteIcon()) + " " 
							+ ParentSelector.SelectedObject.CalculateAttribute(attribute));
					}
					else if(!Onyx.DataObject.IsNullOrEmpty(skill))
					{
						label = TextUtils.Join("\n", label, 
							TextTagging.CreateTintedSpriteTag(skill.GetSpriteIcon()) + " " 
							+ ParentSelector.SelectedObject.CalculateSkill(skill));
					}
				}
				m_skillsLabel.text = label;
			}
			m_contentParent.SetActive(!string.IsNullOrEmpty(m_skillsLabel.text));
		}
	}
}
