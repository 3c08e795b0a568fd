using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A map exit: using it takes the party to the target map, where it starts at the start point
	/// of the given name. The party walks to the first interaction point to use it.
	/// </summary>
	public class SceneTransition : Usable
	{
		public MapGameDataReference TargetMap = new MapGameDataReference();

		public string TargetStartPoint = string.Empty;

		public Transform[] PartyInteractionPoints = new Transform[0];

		public float InteractionRadius = 2f;

		public override float UsableRadius
		{
			get { return InteractionRadius; }
		}

		public override float ArrivalRadius
		{
			get { return InteractionRadius; }
		}

		public override bool Use(GameObject user)
		{
			if (!base.Use(user))
			{
				return false;
			}
			if (!Onyx.DataReference.IsNullOrEmpty(TargetMap))
			{
				GameState.ChangeLevel(TargetMap.Data);
			}
			return true;
		}
	}
}
