using Onyx;

namespace Game
{
	/// <summary>
	/// A place where the party starts on a map: the kind of arrival it serves (a named transition,
	/// a random encounter, the ship, a new game) and, for named ones, the name transitions use.
	/// </summary>
	public class StartPoint : OnyxBehavior
	{
		public enum PointLocation
		{
			ReferenceByName,
			RandomEncounter,
			Ship,
			NewGame,
		}

		public PointLocation Location = PointLocation.ReferenceByName;

		public string PointName = string.Empty;

		/// <summary>
		/// The start point of the kind (and for ReferenceByName, the name) under the object's scene root; null when none.
		/// </summary>
		public static StartPoint Find(UnityEngine.GameObject sceneRoot, PointLocation location, string pointName)
		{
			StartPoint[] points = sceneRoot.GetComponentsInChildren<StartPoint>(true);
			for (int i = 0; i < points.Length; i++)
			{
				if (points[i].Location == location && (location != PointLocation.ReferenceByName || points[i].PointName == pointName))
				{
					return points[i];
				}
			}
			return null;
		}
	}
}
