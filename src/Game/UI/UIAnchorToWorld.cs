using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps a UI object over a point of the world (AnchorTransform's position when set, else
	/// AnchorPosition), as the world camera sees it, each frame.
	/// </summary>
	public class UIAnchorToWorld : MonoBehaviour
	{
		[Tooltip("Followed when set; AnchorPosition is used otherwise.")]
		public Transform AnchorTransform;

		public Vector3 AnchorPosition;

		[Tooltip("Offset on screen, in pixels.")]
		public Vector2 ScreenOffset = Vector2.zero;

		private void LateUpdate()
		{
			UpdatePosition();
		}

		public void UpdatePosition()
		{
			if (AnchorTransform != null)
			{
				AnchorPosition = AnchorTransform.position;
			}
			Camera worldCamera = Camera.main;
			Camera uiCamera = UICamera.currentCamera;
			if (worldCamera == null || uiCamera == null)
			{
				return;
			}
			Vector3 screen = worldCamera.WorldToScreenPoint(AnchorPosition);
			screen.x += ScreenOffset.x;
			screen.y += ScreenOffset.y;
			Vector3 uiPosition = uiCamera.ScreenToWorldPoint(screen);
			transform.position = new Vector3(uiPosition.x, uiPosition.y, transform.position.z);
		}
	}
}
