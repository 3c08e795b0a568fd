/*
 * Places the puck at evenly spaced x positions between PuckMin and PuckMax, one notch per setting,
 * and maps the mouse position back to a setting.
 */
using UnityEngine;

namespace Game.UI
{
	public class UILinearPuckSlider : UIPuckSlider
	{
		/// <summary>
		/// The PixelRange that the puck will travel.
		/// </summary>
		public float	PuckMin;
		public float	PuckMax;

		public UILinearPuckSlider() {}

		public float	PixelRange { get { return PuckMax - PuckMin; } }
		private float	NotchSize  { get { return PixelRange / (Range - 1); } }

		protected override UnityEngine.Vector2 GetPuckPosition(int setting)
		{
			return new Vector2(PuckMin + setting * NotchSize, Puck.transform.localPosition.y);
		}

		protected  override int GetSettingByMousePosition()
		{
			UnityEngine.Camera c = InGameUIManager.NGUICamera;
			Vector3 mousePos     = transform.worldToLocalMatrix.MultiplyPoint3x4( c.ScreenToWorldPoint( GameInput.MousePosition ) );

			// Subtracting half a notch and then adding one rounds to the nearest notch. With
			// PuckMin 0 and NotchSize 50, x = 70 gives floor(45/50)+1 = 1, and x = 20 gives
			// floor(-5/50)+1 = 0.
			return Mathf.FloorToInt((mousePos.x - PuckMin - (NotchSize / 2)) / NotchSize) + 1;
		}
	}
}
