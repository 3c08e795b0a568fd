using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of the widgets on the character creation pages. Each reads and writes the character
	/// being created (m_character), reports its changes through its page (Owner), and is told of
	/// every change made anywhere in the window through SignalValueChanged.
	/// </summary>
	public class UICharacterCreationElement : OnyxBehavior
	{
		/// <summary>
		/// Which part of the character changed.
		/// </summary>
		public enum ValueType
		{
			All,
			Gender,
			Race,
			Subrace,
			BodyType,
			Class,
			Subclass,
			Ability,
			Skill,
			Attribute,
			Culture,
			Background,
			Color,
			BodyPart,
			Portrait,
			Personality,
			Voice,
			Name,
			AnimalCompanionName,
		}

		private UICharacterCreationController m_owner;

		/// <summary>
		/// The page this element is on: the nearest controller above it.
		/// </summary>
		public UICharacterCreationController Owner
		{
			get
			{
				if (m_owner == null)
				{
					m_owner = GetComponentInParent<UICharacterCreationController>(true);
				}
				return m_owner;
			}
		}

		/// <summary>
		/// The type of the page this element is on.
		/// </summary>
		protected UICharacterCreationController.ControllerType m_characterCreationStage
		{
			get { return Owner != null ? Owner.Type : UICharacterCreationController.ControllerType.None; }
		}

		/// <summary>
		/// The character being created or levelled up.
		/// </summary>
		protected CharacterCreationCharacter m_character
		{
			get { return UICharacterCreationManager.Instance.ActiveCharacter; }
		}

		/// <summary>
		/// Called for every element of the window when a value of the character changed.
		/// </summary>
		public virtual void SignalValueChanged(ValueType type)
		{
		}

		/// <summary>
		/// Called for every element of the window when the customization page changed category.
		/// </summary>
		public virtual void SignalCustomizationCategoryChanged(UICharacterCreationCustomizationCategory.CustomizationCategory category)
		{
		}

		/// <summary>
		/// Called when Next is pressed on this element's page, after the page committed its values.
		/// </summary>
		public virtual void OnNextPressed()
		{
		}
	}
}
