using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Scales its object with the screen resolution, so a part of the HUD keeps its size on
	/// screen: the scale is the screen height over ReferenceHeight, times BaseScale.
	/// </summary>
	public class UIResolutionScaler : MonoBehaviour
	{
		public float ReferenceHeight = 1080f;
		public float BaseScale = 1f;

		void Update()
		{
			float scale = BaseScale;
			if (ReferenceHeight > 0f && Screen.height > 0)
			{
				scale *= Screen.height / ReferenceHeight;
			}
			transform.localScale = new Vector3(scale, scale, transform.localScale.z);
		}

		public float GetScaleX()
		{
			return transform.localScale.x;
		}
	}
}
