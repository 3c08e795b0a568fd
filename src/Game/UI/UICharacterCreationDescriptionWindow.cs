/*
 * Describes whatever data object is inspected during character creation. Set shows its stat
 * bullets, a skill assist breakdown for skills and its flavor text. It also shows subrace effects
 * for subraces, and a button for classes and subclasses that opens the preview ability tree.
 * SetDefaultString shows only a plain text, and Clear hides every part. m_content keeps the last
 * shown object so the button handler knows what to preview. Characters and the selected object are
 * read from the UICharacterCreationManager singleton.
 */
using UnityEngine;
using Onyx;
using Game.GameData;
namespace Game.UI
{
	public class UICharacterCreationDescriptionWindow : OnyxBehavior
	{
		[SerializeField] private UISkillAssistContent m_skillAssistContent;
	
		[SerializeField] private TMPro.TextMeshPro m_summaryLabel;
		[SerializeField] private TMPro.TextMeshPro m_bulletsLabel;
		
		[SerializeField] private UIMultiSpriteImageButton m_button1;

		[SerializeField] private GameObject m_longDescDivider;
		[SerializeField] private UICapitularLabel m_longDescLabel;

		[SerializeField] private TMPro.TextMeshPro m_bonusDescLabel;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			// Subscribed once; the handler reads m_content at click time, not at subscription
			// time.
			m_button1.onClick += OnButton1Click;
		}

		/// <summary>
		/// Null after SetDefaultString or Set(null), so a button click then does nothing.
		/// </summary>
		private IInspectable m_content;

		public void SetDefaultString(string text)
		{
			m_content = null;

			if(m_skillAssistContent)
			{
				m_skillAssistContent.gameObject.SetActive(false);
			}

			if(m_summaryLabel)
			{
				m_summaryLabel.gameObject.SetActive(false);
			}
		
			if(m_bulletsLabel)
			{
				m_bulletsLabel.gameObject.SetActive(false);
			}

			if(m_button1)
			{
				m_button1.gameObject.SetActive(false);
			}

			if(m_longDescDivider)
			{
				m_longDescDivider.gameObject.SetActive(false);
			}
			if(m_longDescLabel)
			{
				m_longDescLabel.text = text;
				// The long description label is visible only when the given text is non-empty.
				m_longDescLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_longDescLabel.text));
			}

			if(m_bonusDescLabel)
			{
				m_bonusDescLabel.gameObject.SetActive(false);
			}
		}

		public void Set(IInspectable content)
		{
			m_content = content;

			if(content == null)
			{
				// Clear hides every part but keeps the old label texts.
				Clear();
				return;
			}

			if(m_summaryLabel)
			{
				m_summaryLabel.gameObject.SetActive(false);
			}
		
			if(m_bulletsLabel)
			{
				// Class stat bullets come from GetSkillStatBlock with the active character's
				// multiclass flag, while all other content uses GetStatBlock for the target
				// character. Both are trimmed and stripped of color symbols, and the label hides
				// when the result is empty.
				if(content is CharacterClassGameData)
				{
					// character classes need to handle stats differently from other data objects
					m_bulletsLabel.text = NGUITools.StripColorSymbols((content as CharacterClassGameData).GetSkillStatBlock(UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter, UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.IsMulticlassCharacter).Trim());

				}
				else
				{
					m_bulletsLabel.text = NGUITools.StripColorSymbols(content.GetStatBlock(UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter).Trim());
				}
				m_bulletsLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_bulletsLabel.text));

			}

			// Skills show the assist breakdown and other non-class content hides it; class content
			// leaves its visibility as it already was.
			if(content is SkillGameData)
			{
				SetSkillAssistContent((SkillGameData)content);
			}
			else if(!(content is CharacterClassGameData) && m_skillAssistContent)
			{
				m_skillAssistContent.gameObject.SetActive(false);
			}

			if(m_button1)
			{
				if(content is CharacterClassGameData  || content is CharacterSubClassGameData)
				{
					m_button1.gameObject.SetActive(true);
					// The button text comes from a DatabaseStringLabel, which is added to the
					// label on first use.
					m_button1.TextLabel.gameObject.GetOrAddComponent<DatabaseStringLabel>().SetString(StringTableType.Gui, 2912, Gender.Neuter);
				}
				else
				{
					m_button1.gameObject.SetActive(false);
				}
			}

			if(m_longDescLabel)
			{
				m_longDescLabel.text = content.GetFlavorText();
				m_longDescLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_longDescLabel.text));
			}
			if(m_longDescDivider)
			{
				//I don't want to mess with the prefab, so I am hard coding this divider to print only if there is a long description

				if(content is CharacterSubClassGameData)
				{
					m_longDescDivider.gameObject.SetActive(false);
				}
				else
				{
					m_longDescDivider.gameObject.SetActive(!string.IsNullOrEmpty(m_longDescLabel.text));
				}

			}

			if(m_bonusDescLabel)
			{
				m_bonusDescLabel.gameObject.SetActive(false);
			}

			// For subraces, when all three labels are assigned, the flavor text is replaced by the
			// subrace description, and the bonus label shows the subrace effects below a leading
			// newline.
			if(m_longDescLabel && m_bulletsLabel && m_bonusDescLabel && content is SubraceGameData)
			{
				m_longDescLabel.text = (content as SubraceGameData).GetDescriptionText();
				m_bonusDescLabel.text = "\n" + (content as SubraceGameData).GetSubraceEffects();
				m_bonusDescLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_bonusDescLabel.text));
			}			
		}



		private void OnButton1Click(GameObject sender)
		{
			// Only class and subclass content acts on a click.
			if(m_content is CharacterClassGameData || m_content is CharacterSubClassGameData)
			{
				// show this class and abilities
				var primaryClass = CharacterClass.None;
				var secondaryClass = CharacterClass.None;
				IHasCharacterClassesUtility.GetPrimarySecondaryClasses(UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject, out primaryClass, out secondaryClass);

				UICharacterCreationController.ControllerType controllerType = UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentControllerType();

				// On the second-class steps the preview opens for the secondary class; every other
				// step uses the primary class.
				if(controllerType == UICharacterCreationController.ControllerType.Cre_BaseClass2 || controllerType == UICharacterCreationController.ControllerType.Cre_SubClass2)
				{
					UISingletonHudWindow<UIAbilitySelectionManager>.Instance.ShowPreviewAbilityTreeWindow(
						UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject, 
						UIAbilitySelectionManager.ButtonLayout.Close, 
						secondaryClass);
				}
				else
				{
					UISingletonHudWindow<UIAbilitySelectionManager>.Instance.ShowPreviewAbilityTreeWindow(
						UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject, 
						UIAbilitySelectionManager.ButtonLayout.Close, 
						primaryClass);
				}
			}
		}

		/// <summary>
		/// Hides every part but leaves the label texts and m_content untouched.
		/// </summary>
		public void Clear()
		{
			if(m_skillAssistContent)
			{
				m_skillAssistContent.gameObject.SetActive(false);
			}

			if(m_summaryLabel)
			{
				m_summaryLabel.gameObject.SetActive(false);
			}
		
			if(m_bulletsLabel)
			{
				m_bulletsLabel.gameObject.SetActive(false);
			}

			if(m_button1)
			{
				m_button1.gameObject.SetActive(false);
			}

			if(m_longDescDivider)
			{
				m_longDescDivider.gameObject.SetActive(false);
			}
			if(m_longDescLabel)
			{
				m_longDescLabel.gameObject.SetActive(false);
			}

			if(m_bonusDescLabel)
			{
				m_bonusDescLabel.gameObject.SetActive(false);
			}
		}

		private void SetSkillAssistContent (SkillGameData skillData)
		{
			if (m_skillAssistContent)
			{
				// Rank is 1 when the skill is the selected object's active or passive skill
				// selection, otherwise 0.
				int rank = UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject.ActiveSkillSelection.Equals(skillData) || UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject.PassiveSkillSelection.Equals(skillData) ? 1 : 0;

				AssistBreakdown assistBreakdown = new AssistBreakdown(UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter, skillData);
				var stats = UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter.GetComponent<CharacterStats>();
				// The breakdown is filled only when the target character has CharacterStats;
				// otherwise it is shown as constructed.
				if (stats)
				{
					stats.CalculateSkillWithAssists(skillData, rank, assistBreakdown);
				}

				m_skillAssistContent.gameObject.SetActive(true);
				m_skillAssistContent.Set(assistBreakdown, Color.black, rank);
			}
		}
	}
}
