using UnityEngine;

namespace Game
{
	/// <summary>
	/// A spot in a scene that the party can be teleported to; which members go is given by the
	/// TeleportStyle.
	/// </summary>
	public class PartyWaypoint : MonoBehaviour
	{
		public enum TeleportStyle
		{
			/// <summary>Every active party member.</summary>
			Active,
			/// <summary>The members available to the running scripted interaction.</summary>
			Available,
			/// <summary>The members in a list the caller gives.</summary>
			FromProvidedList
		}

		[Tooltip("Which party members are moved here.")]
		public TeleportStyle Style = TeleportStyle.Active;
	}
}
