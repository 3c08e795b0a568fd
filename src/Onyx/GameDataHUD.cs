using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The debug display of game data. While it is shown, game data debug names are written as
	/// links that open the record.
	/// </summary>
	public class GameDataHUD : MonoBehaviour
	{
		public static bool IsVisible { get; private set; }

		private void OnEnable()
		{
			IsVisible = true;
		}

		private void OnDisable()
		{
			IsVisible = false;
		}
	}
}
