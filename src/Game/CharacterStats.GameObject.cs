using UnityEngine;

namespace Game
{
	public partial class CharacterStats
	{
		/// <summary>
		/// The character's object.
		/// </summary>
		public GameObject GameObject()
		{
			return gameObject;
		}
	}
}
