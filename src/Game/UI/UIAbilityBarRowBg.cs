using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The background of one row of the action bar; rows of the next level are placed against it.
	/// </summary>
	public class UIAbilityBarRowBg : MonoBehaviour
	{
	}
}
