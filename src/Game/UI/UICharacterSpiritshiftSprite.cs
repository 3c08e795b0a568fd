/*
 * Shows the selected character's spiritshift ability icon and toggles an optional object to match.
 * On each selection change it reads the parent selector's current character. If that character has
 * an active ChangeForm status effect, the object is hidden. Otherwise the ability is looked up by
 * the global spiritshift keyword, and the object is shown only when the ability exists. When the
 * ability is found, its icon is copied into the sprite. With no character selected, the object is
 * hidden.
 */
using UnityEngine;
using Onyx;
using Game;
using Game.GameData;

namespace Game.UI
{
	//-----------------------------------------------------------------------------
	// UICharacterSpiritshiftSprite
	//-----------------------------------------------------------------------------
	[ExecuteInEditMode]
	public class UICharacterSpiritshiftSprite : UIParentSelectorListener<CharacterStats>
	{
		#region constructors

		//-----------------------------------------------------------------------------
		// constructor
		//-----------------------------------------------------------------------------
		public UICharacterSpiritshiftSprite()
		{
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// OnyxAwake (override method)
		//-----------------------------------------------------------------------------
		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			if(m_sprite==null)
			{
				// Falls back to the first UISprite in this object or its children when none was
				// assigned in the inspector.
				m_sprite=GetComponentInChildren<UISprite>();
			}
		}

		//-----------------------------------------------------------------------------
		// NotifySelectionChanged
		//-----------------------------------------------------------------------------
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			// Reads the parent selector's current object rather than the selection argument.
			if(ParentSelector.SelectedObject!=null)
			{
				StatusEffectInstance statusEffectForm=ParentSelector.SelectedObject.StatusEffectManager.FindFirstStatusEffectByType(StatusEffectType.ChangeForm);
				if(statusEffectForm!=null)
				{
					// disable if in another form
					if(m_disableIfNone)
					{
						// Hides the object even when the character has the ability, because a form
						// change is already in effect.
						m_disableIfNone.SetActive(false);
					}
				}
				else
				{
					GenericAbility abilitySpiritShift=ParentSelector.SelectedObject.AbilityList.FindAbilityByKeyword(GlobalReferencesGameData.Instance.SpiritshiftKeyword);

					// disable if ability is missing
					if(m_disableIfNone)
					{
						// Shown exactly when the keyword lookup found an ability; a missing
						// ability hides it.
						m_disableIfNone.SetActive(abilitySpiritShift!=null);
					}

					// set sprite
					if(abilitySpiritShift!=null)
					{
						SpriteKey spriteKey=abilitySpiritShift.GetSpriteIcon();
						// The sprite is left unchanged when the ability is missing, so it keeps
						// whatever icon it last showed.
						m_sprite.spriteName=spriteKey.SpriteName;
					}
				}
			}
			else
			{
				// diable if no valid character
				if(m_disableIfNone)
				{
					m_disableIfNone.SetActive(false);
				}
			}
		}

		#endregion

		#region fields

		/// <summary>
		/// Optional in the inspector; OnyxAwake fills it from children when left empty.
		/// </summary>
		[SerializeField]
		private UISprite m_sprite;

		/// <summary>
		/// Optional object whose active state follows the rules above; every use is skipped when it
		/// is unassigned.
		/// </summary>
		[SerializeField]
		private GameObject m_disableIfNone;

		#endregion
	}
}
