using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The label of one choice of an options control. A disabled choice is drawn dimmed and does
	/// not take clicks.
	/// </summary>
	public class UIOptionsTag : MonoBehaviour
	{
		[Tooltip("Alpha of the widgets while the choice is disabled.")]
		public float DisabledAlpha = 0.4f;

		public bool IsEnabled { get; private set; } = true;

		public void Enable(bool enable = true)
		{
			IsEnabled = enable;
			foreach (IUIWidget widget in GetComponentsInChildren<IUIWidget>(true))
			{
				widget.alpha = enable ? 1f : DisabledAlpha;
			}
			Collider collider = GetComponent<Collider>();
			if (collider != null)
			{
				collider.enabled = enable;
			}
		}
	}
}
