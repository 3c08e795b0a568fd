using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// On a party portrait of a scripted interaction: shows why the character above it cannot
	/// take part (dead or knocked out) and hides itself when the character can.
	/// </summary>
	[RequireComponent(typeof(UISprite))]
	public class UICharacterInteractionStatusIcon : UIParentSelectorListener<CharacterStats>
	{
		public string DeadSprite = "ic_status_dead";

		public string UnconsciousSprite = "ic_status_unconscious";

		private UISprite m_sprite;

		protected override bool IsParentRequired
		{
			get { return false; }
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);
			Reload();
		}

		public void Reload()
		{
			if (m_sprite == null)
			{
				m_sprite = GetComponent<UISprite>();
			}
			ISelectAnObject<CharacterStats> selector = ParentSelector;
			CharacterStats character = (selector != null) ? selector.SelectedObject : null;
			Health health = (character != null) ? character.GetComponent<Health>() : null;
			if (health != null && health.IsDead)
			{
				m_sprite.spriteName = DeadSprite;
				m_sprite.alpha = 1f;
			}
			else if (health != null && health.IsUnconscious)
			{
				m_sprite.spriteName = UnconsciousSprite;
				m_sprite.alpha = 1f;
			}
			else
			{
				m_sprite.alpha = 0f;
			}
		}
	}
}
