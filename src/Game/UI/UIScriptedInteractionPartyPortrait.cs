/*
 * Presents one party member as a selectable portrait in a scripted interaction. It exposes its
 * character through SelectedObject and forwards frame clicks to the parent selector. Reload
 * redraws the frame sprite, portrait saturation, status icon and skills preview, and it runs
 * whenever the parent's selection changes. The component's enabled flag acts as its clickable
 * state: it is true only when selection is switched on and the member passes the availability
 * checks, and enabling or disabling switches the frame button and the emphasis pulse. Injury icons
 * are handed to the injury populator, and UpdateInjuryTween flips their visibility.
 */
using UnityEngine;
using System.Linq;

namespace Game.UI
{
	public class UIScriptedInteractionPartyPortrait : UIParentSelectorListener<CharacterStats>, ISelectAnObjectMutable<CharacterStats>
	{
		CharacterStats m_loadedCharacter;
		public CharacterStats SelectedObject
		{
			get { return m_loadedCharacter; }
			set
			{
				// The change event fires on every assignment, even when the same character is set
				// again.
				m_loadedCharacter = value;
				OnSelectedObjectChanged.Trigger();
			}
		}
		Onyx.OnyxEvent m_onSelectedObjectChanged = new Onyx.OnyxEvent();
		public Onyx.OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}
		const string kSelected = "SI_Book_Portrait_Border_Selected";
		const string kNotSelected = "SI_Book_Portrait_Border";
		public UISprite Frame;
		public UITexture Portrait;
		public UICharacterAbilitySelector AbilitySelector;
		public UIScriptedInteractionInjuryPopulator InjuryPopulator;
		public UICharacterInteractionStatusIcon StatusIcon;
		public UITweener EmphasisTweener;
		public UIScriptedInteractionRelevantSkills SkillsPreview;
		UIImageButtonRevised m_frameButton;
		bool m_selectionEnabled = false;

		#region IsAvailable
		public bool IsAvailable
		{
			get
			{
				// The checks run in order. Stats without a PartyMember fail first. The member must
				// then be allowed in the active interaction and be valid for forced selection. An
				// ability requirement needs at least one active child under AbilitySelector, and a
				// class requirement needs HasRequiringClass to accept the character.
				PartyMember member = ComponentUtils.GetComponent<PartyMember>(SelectedObject);
				if(member == null)
				{
					return false;
				}
				if(ScriptedInteraction.IsPartyMemberAvailable(ScriptedInteraction.ActiveInteraction, member) == false || 
					UISingletonHudWindow<UIScriptedInteractionManager>.Instance.InteractionManager.IsValidForcedSelection(member) == false)
				{
					return false;
				}
				if(UISingletonHudWindow<UIScriptedInteractionManager>.Instance.InteractionManager.IsRequiringAbility() && 
					AbilitySelector.ActiveChildren.Any() == false)
				{
					return false;
				}
				if(UISingletonHudWindow<UIScriptedInteractionManager>.Instance.InteractionManager.IsRequiringClass() && UISingletonHudWindow<UIScriptedInteractionManager>.Instance.InteractionManager.HasRequiringClass(SelectedObject) == false)
				{
					return false;
				}
				return true;
			}
		}
		#endregion

		#region Engine Callbacks + MonoBehavior
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			// Cached once; OnyxEnable and OnyxDisable switch this button, so they depend on this
			// lookup.
			m_frameButton = Frame.GetComponent<UIImageButtonRevised>();
			UIEventListener.Get(Frame).onClick += OnChildClick;
			Reload();
		}
		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			m_frameButton.enabled = true;
			EmphasisTweener.style = UITweener.Style.PingPong;
			EmphasisTweener.Play(true);
		}
		protected override void OnyxDisable()
		{
			base.OnyxDisable();
			HideAbilitySelector();
			m_frameButton.enabled = false;
			EmphasisTweener.style = UITweener.Style.Once;
			EmphasisTweener.Play(false);
		}
		#endregion

		#region Parent Selection
		void OnChildClick(GameObject go)
		{
			// Clicks while disabled, meaning selection is off or the member is unavailable, are
			// ignored.
			if(enabled == false)
			{
				return;
			}
			// Only a mutable parent selector can take the new selection; with any other parent the
			// click does nothing.
			ISelectAnObjectMutable<CharacterStats> parentSelector = ParentSelector as ISelectAnObjectMutable<CharacterStats>;
			if(parentSelector != null)
			{
				parentSelector.SelectedObject = SelectedObject;
			}
		}
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			Reload();
		}
		#endregion
		public void Reload()
		{
			FindParent();
			// FindParent runs first so the comparison uses the current parent. The selected border
			// is shown only when this portrait's character is the parent's selection.
			Frame.spriteName = m_loadedCharacter == ParentSelector.SelectedObject ? kSelected : kNotSelected;
			Frame.MakePixelPerfect();
			// Unavailable characters are drawn grey: saturation 0, against 1 for available ones.
			Portrait.material.SetFloat("_Saturation", IsAvailable ? 1 : 0);
			UpdateEnabledState();
			StatusIcon.Reload();
			SkillsPreview.Refresh();
		}
		#region Ability Selector
		public void ShowAbilitySelector()
		{
			AbilitySelector.gameObject.SetActive(true);
		}
		public void HideAbilitySelector()
		{
			AbilitySelector.gameObject.SetActive(false);
		}
		#endregion
		public void SetSelectionEnabled(bool state)
		{
			m_selectionEnabled = state;
			UpdateEnabledState();
		}
		void UpdateEnabledState()
		{
			// Changing enabled drives the enable and disable handlers above, which turn the frame
			// button and emphasis tween on or off.
			enabled = m_selectionEnabled && IsAvailable;
		}
		#region Injury
		public void AddInjury(StatusEffectInstance instance)
		{
			InjuryPopulator.AddInjury(instance);
		}
		public void UpdateInjuryTween()
		{
			// If the injuries are visible this hides them; otherwise it shows them, and Show does
			// nothing when there are no icons.
			if(InjuryPopulator.IsVisible)
			{
				InjuryPopulator.Hide();
			}
			else
			{
				InjuryPopulator.Show();
			}
		}
		#endregion
	}
}
