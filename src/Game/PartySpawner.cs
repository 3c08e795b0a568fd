using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Puts the party at the map's start point when the map is entered: the start point of the
	/// kind the player arrives by, found under this spawner's scene root.
	/// </summary>
	public class PartySpawner : OnyxBehavior
	{
		public StartPoint.PointLocation ArrivalLocation = StartPoint.PointLocation.NewGame;
		public string ArrivalPointName = string.Empty;

		public StartPoint SpawnPoint { get; private set; }

		protected override void OnyxStart()
		{
			base.OnyxStart();
			SpawnParty();
		}

		public void SpawnParty()
		{
			RootObjectContainer root = RootObjectContainer.GetParentRootObjectContainer(gameObject);
			GameObject searchRoot = root != null ? root.gameObject : gameObject;
			SpawnPoint = StartPoint.Find(searchRoot, ArrivalLocation, ArrivalPointName);
			if (SpawnPoint != null && PartyManager.Instance != null)
			{
				PartyManager.Instance.TeleportPartyToLocation(SpawnPoint.transform, PartyWaypoint.TeleportStyle.Active, null);
			}
		}
	}
}
