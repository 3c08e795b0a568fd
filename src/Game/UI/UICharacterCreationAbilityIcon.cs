/*
 * Shows an ability icon whose collider opens the item inspector on right-click, examining the
 * stored ability against the creation manager's target character. Set only stores the ability, so
 * a right-click before any Set does nothing.
 */
using UnityEngine;
using Game;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationAbilityIcon : MonoBehaviour
	{
		public UITexture			Icon;
		public GameObject			Collider;

		private GenericAbilityGameData m_Ability;

		private void Awake () {
			UIEventListener.Get( Collider ).onRightClick += OnChildRightClick;
		}

		private void OnDestroy () {
			ComponentUtils.NullOutObjectReferences( this );
		}

		private void OnChildRightClick ( GameObject sender ) {
			if ( m_Ability != null ) {
				UIItemInspectManager.Examine( m_Ability, UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter, false );
			}
		}

		public void Set( GenericAbilityGameData ability )
		{
			m_Ability = ability;
		}
	}
}
