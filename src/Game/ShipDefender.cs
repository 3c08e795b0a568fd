using UnityEngine;

namespace Game
{
	/// <summary>
	/// A crew member who fights beside the party in a random encounter. The crew member's
	/// character object is made from their crew prefab the first time it is asked for.
	/// </summary>
	public class ShipDefender
	{
		public ShipDefender(ShipCrewMember crewMember)
		{
			CrewMember = crewMember;
		}

		public ShipCrewMember CrewMember { get; private set; }

		public bool HasSpawned { get; set; }

		private GameObject m_gameObject;

		public GameObject GetGameObject()
		{
			if (m_gameObject == null && CrewMember != null && CrewMember.CrewMemberData != null && !string.IsNullOrEmpty(CrewMember.CrewMemberData.CrewPrefab))
			{
				m_gameObject = ResourceManager.LoadAsset(CrewMember.CrewMemberData.CrewPrefab, AssetBundleHint.Characters, true) as GameObject;
				if (m_gameObject != null)
				{
					m_gameObject.SetActive(false);
					ShipCrewManager.Instance.RegisterCrewObject(m_gameObject, CrewMember);
				}
			}
			return m_gameObject;
		}

		/// <summary>
		/// Makes the defender available to the next encounter.
		/// </summary>
		public void Reset()
		{
			HasSpawned = false;
		}
	}
}
