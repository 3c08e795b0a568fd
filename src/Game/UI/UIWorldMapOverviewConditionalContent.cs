/*
 * Activates this object only while the given world map and stage both match ForMap and ForStage.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIWorldMapOverviewConditionalContent : OnyxBehavior
	{
		public WorldMapGameDataReference ForMap;
		public int ForStage;

		public void UpdateEnabled(WorldMapGameData map, int stage)
		{
			gameObject.SetActive(map == ForMap.Data && stage == ForStage);
		}
	}
}
