/*
 * Displays one UnlockableAbility as a row. Assigning it copies the icon, label and tooltip
 * content, forwards the ability to the row's ability setter, renames the GameObject after the
 * ability and raises the change event.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationAbilityLine : OnyxBehavior, ISelectAnObjectMutable<UnlockableAbility>
	{
		[SerializeField]
		private UISprite						m_abilityIcon;

		[SerializeField]
		private TMPro.TextMeshPro				m_label;

		[SerializeField]
		private UICharacterCreationAbilitySetter m_setter;

		[SerializeField]
		private UITooltipContentTrigger			m_tooltipTrigger;

		private UnlockableAbility				m_selectedAbility;

		#region Interface Fields

		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged {
			get { return m_onSelectedObjectChanged; }
		}

		public UnlockableAbility SelectedObject {
			get { return m_selectedAbility; }
			set {
				// Null assignments are ignored entirely, so the previous ability, its visuals and
				// the object name stay in place and no event fires.
				if(value != null) {
					m_selectedAbility = value;

					if(m_abilityIcon) {
						m_selectedAbility.GetSpriteIcon().CopyDataToSprite(m_abilityIcon);
					}

					if(m_label)
						m_label.text = IDisplayNameUtilities.GetName(m_selectedAbility);

					if(m_setter)
						m_setter.SelectedObject = this.SelectedObject;

					if(m_tooltipTrigger)
						m_tooltipTrigger.SetTooltipContent(m_selectedAbility);

					this.name = "Ability: " + IDisplayNameUtilities.GetName(m_selectedAbility);
					OnSelectedObjectChanged.Trigger();
				}
			}
		}

		#endregion
	}
}
