using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The icon shown over a usable object in the world (a door, a container): where it stands,
	/// which sprite and name it shows and which usable it belongs to. Hiding is set while it fades
	/// out, after which its owner asks for a new icon rather than reusing it.
	/// </summary>
	public class UITriggerIcon : MonoBehaviour
	{
		public Vector3 WorldPosition { get; private set; }
		public string SpriteName { get; private set; }
		public string DisplayName { get; private set; }
		public Usable Owner { get; private set; }
		public bool Hiding { get; private set; }

		/// <summary>
		/// Whether the mouse is over the icon (set by the icon's hover event).
		/// </summary>
		public bool IsHovered { get; private set; }

		private void OnHover(bool over)
		{
			IsHovered = over;
		}

		public void Set(Vector3 worldPosition, string spriteName, string displayName, Usable owner, bool show)
		{
			WorldPosition = worldPosition;
			SpriteName = spriteName;
			DisplayName = displayName;
			Owner = owner;
			Hiding = !show;
			gameObject.SetActive(show);
		}

		public void Hide()
		{
			Hiding = true;
			IsHovered = false;
			Owner = null;
			gameObject.SetActive(false);
		}
	}
}
