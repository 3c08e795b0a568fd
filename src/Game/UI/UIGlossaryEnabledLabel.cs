using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A label whose text may hold glossary links; the links are drawn in LinkColors.
	/// </summary>
	[RequireComponent(typeof(TextMeshPro))]
	public class UIGlossaryEnabledLabel : MonoBehaviour
	{
		public UIGlobalColor.LinkColors LinkColors = new UIGlobalColor.LinkColors();
	}
}
