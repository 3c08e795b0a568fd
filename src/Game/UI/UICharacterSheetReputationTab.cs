using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The reputation tab of the character sheet. IsEnabled tells whether it is the tab being
	/// shown: the sheet then limits which party members can be selected.
	/// </summary>
	public class UICharacterSheetReputationTab : MonoBehaviour
	{
		public static bool IsEnabled { get; private set; }

		void OnEnable()
		{
			IsEnabled = true;
		}

		void OnDisable()
		{
			IsEnabled = false;
		}
	}
}
