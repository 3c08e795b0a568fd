/*
 * Every frame, activates Container while the world map is active, or while it is inactive when
 * Invert is set.
 */
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip( "Enables the specified Game Object only while the world map is active." )]
	public class UIWorldMapVisibility : MonoBehaviour
	{
		public GameObject Container;
		public bool Invert = false;
		void Update()
		{
			Container.SetActive( !( Invert == ( WorldMapGlobal.Instance && WorldMapGlobal.Instance.IsWorldMapActive ) ) );
		}
	}
}
