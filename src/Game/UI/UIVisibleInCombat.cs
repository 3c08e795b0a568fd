using Onyx;
using UnityEngine;

namespace Game.UI
{
	// Determines if a particular panel/widget is visible in combat or out of combat
	// based on the component on the game object.
	public class UIVisibleInCombat : MonoBehaviour
	{
		private UIWidget m_Widget;
		private UIPanel m_Panel;

		public bool Invert = false;	// Only visible out of combat.

		private void Awake()
		{
			m_Widget = GetComponent< UIWidget >();
			m_Panel = GetComponent< UIPanel >();
		}

		private void OnDestroy()
		{
			ComponentUtils.NullOutObjectReferences( this );
		}

		void Update()
		{
			// Alpha is 1 when InCombat differs from Invert. With Invert false it shows only in
			// combat; with Invert true, only out of combat.
			float alpha = ( GameState.InCombat != Invert ) ? 1f : 0f;

			// Either component may be missing, and both are set when both exist.
			if ( m_Panel )
			{
				m_Panel.alpha = alpha;
			}
			if ( m_Widget )
			{
				m_Widget.alpha = alpha;
			}
		}
	}
}
