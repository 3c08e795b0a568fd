using System.Collections;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The look of a spawned ship: which configuration it shows, whether it sails or drifts, and,
	/// when it stands where it would block the view, the meshes hidden for that.
	/// </summary>
	public class ShipAppearance : OnyxBehavior
	{
		[Tooltip("Meshes hidden while the ship stands at a blocking spawn point.")]
		public List<Renderer> HideWhenBlocking = new List<Renderer>();

		public ShipConfiguration ShipConfig { get; private set; }

		public bool IsBlocking { get; private set; }

		public ShipMovementType SailingType { get; private set; }

		public bool IsGenerated { get; private set; }

		public void InitData(ShipConfiguration ship, bool isBlocking, ShipMovementType sailingType)
		{
			ShipConfig = ship;
			IsBlocking = isBlocking;
			SailingType = sailingType;
			IsGenerated = false;
		}

		/// <summary>
		/// Applies the appearance over as many frames as it takes.
		/// </summary>
		public IEnumerator GenerateRoutine()
		{
			for (int i = 0; i < HideWhenBlocking.Count; i++)
			{
				if (HideWhenBlocking[i] != null)
				{
					HideWhenBlocking[i].enabled = !IsBlocking;
				}
			}
			if (ShipConfig != null && ShipConfig.ShipData != null)
			{
				gameObject.name = ShipConfig.ShipData.DebugName;
			}
			IsGenerated = true;
			yield break;
		}
	}
}
