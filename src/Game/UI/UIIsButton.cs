using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of the button components: a button reacts to clicks only while it is enabled.
	/// </summary>
	public class UIIsButton : MonoBehaviour
	{
	}
}
