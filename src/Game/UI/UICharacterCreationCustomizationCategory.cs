/*
 * One customization step that acts both as a selectable toggle and as a link in the chain the
 * customization manager walks. Selecting it moves the manager to it and reports its category to
 * the owner. Show activates its panel and, when the character has no personality or voice yet,
 * picks a default. Each category names its next one, and for a wild Orlan a following Face step is
 * stepped over.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationCustomizationCategory : UICharacterCreationToggleSetter, ISubcontroller
	{
		/// <summary>
		/// None is what the subcontroller manager signals after a move; Count closes the list.
		/// </summary>
		public enum CustomizationCategory
		{
			None,
			Portrait,
			Colors,
			Face,
			Voice,
			Personality,
			Count
		}
		public CustomizationCategory Category = CustomizationCategory.Portrait;

		[SerializeField]
		private UICharacterCreationCustomizationManager m_customizationManager;
		[SerializeField]
		private UICharacterCreationCustomizationCategory m_nextSubController;
		public GameObject CategoryParent;



		/// <summary>
		/// When enabled while already current, Set runs again so the owner is told the category
		/// once more.
		/// </summary>
		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if ( GetIsSelected() )
			{
				Set();
			}
		}

		public override void SignalCustomizationCategoryChanged( UICharacterCreationCustomizationCategory.CustomizationCategory category )
		{
			base.SignalCustomizationCategoryChanged( category );
		}


		public override void Set()
		{
			m_customizationManager.MoveTo( this );
			this.Owner.SignalCustomizationCategoryChanged( this.Category );
		}

		/// <summary>
		/// Selected means this category is the manager's current subcontroller.
		/// </summary>
		protected override bool GetIsSelected()
		{
			return m_customizationManager.GetCurrentSubcontroller().Equals( this );
		}

		// ISubcontroller
		public bool TryGetNext( out ISubcontroller nextSubController )
		{
			// For a wild Orlan whose next step is Face, the step after Face is returned instead;
			// the result only says whether a direct next step exists.
			if ( m_nextSubController != null &&
				 m_nextSubController.Category == CustomizationCategory.Face &&
				 m_character.Race.Type == GameData.Race.Orlan &&
				 m_character.Subrace == GameData.Subrace.Wild_Orlan )
			{
				nextSubController = m_nextSubController.m_nextSubController;
			}
			else
			{
				nextSubController = m_nextSubController;
			}

			return m_nextSubController != null;
		}

		public void Show()
		{
			CategoryParent.SetActive(true);
			if ( Category == CustomizationCategory.Personality &&
				 DataObject.IsNullOrEmpty( m_character.Personality ) )
			{
				// Sets the first active pose setter that has a pose, giving the character a
				// personality before any choice is made.
				UICharacterCreationPoseSetter[] setters = CategoryParent.GetComponentsInChildren<UICharacterCreationPoseSetter>();
				foreach ( UICharacterCreationPoseSetter setter in setters )
				{
					if ( setter.gameObject.activeSelf &&
						 !DataObject.IsNullOrEmpty( setter.Pose ) )
					{
						setter.Set();
						break;
					}
				}
			}
			else if ( Category == CustomizationCategory.Voice &&
					  DataObject.IsNullOrEmpty( m_character.Speaker ) )
			{
				// A character without a speaker gets its voice set up by the manager when the
				// Voice panel opens.
				UISingletonHudWindow<UICharacterCreationManager>.Instance.InitializeVoice();
			}
		}
		
		public void Hide()
		{
			CategoryParent.SetActive(false);
		}
	}
}
