/*
 * Places a slider's puck on a circle grid's child positions, maps the mouse to the nearest of
 * them, and rotates the puck to point away from the local origin.
 */
using UnityEngine;

namespace Game.UI
{
	public class UICircularPuckSlider : UIPuckSlider
	{
	
		[Tooltip("If set, pulls settings from the specified circle grid.")]
		[SerializeField] private UICircleGrid m_mimicGrid;
		[Tooltip("Offset (degrees) to apply to the puck angle.")]
		[SerializeField] private float m_puckAngleOffset;

		public override int Range
		{
			get { return m_mimicGrid ? m_mimicGrid.ChildCount : base.Range; }
		}

		protected override Vector2 GetPuckPosition(int setting)
		{
			return m_mimicGrid.GetChildPosition(setting);
		}

		protected override int GetSettingByMousePosition()
		{
			Camera cam = InGameUIManager.NGUICamera;
			// The mouse moves from screen space through the NGUI camera into this slider's local
			// space, where the grid positions are compared.
			Vector3 mouseNgui = transform.worldToLocalMatrix.MultiplyPoint3x4(cam.ScreenToWorldPoint(GameInput.MousePosition));

			// Get closest grid entry. This isn't perfectuely accurate because the circles will have weird grid points, but it will work as a first implementation.
			float bestDistance = float.MaxValue;
			int bestIndex = 0;
			for (int iChild = 0; iChild != m_mimicGrid.ChildCount; ++iChild)
			{
				// Squared distance keeps the same ordering without a square root, and ties keep
				// the lower index.
				float dist = ((Vector2)m_mimicGrid.GetChildPosition(iChild) - (Vector2)mouseNgui).sqrMagnitude;
				if (dist < bestDistance)
				{
					bestIndex = iChild;
					bestDistance = dist;
				}
			}
			return bestIndex;
		}

		protected override void SetPuckPosition(int setting)
		{
			base.SetPuckPosition(setting);
			// Atan2 of the puck's local position gives its angle, for example (0, 10) gives 90
			// degrees; the offset is then added and the result is applied about the z axis.
			Puck.transform.localRotation = Quaternion.AngleAxis(Mathf.Atan2(Puck.transform.localPosition.y, Puck.transform.localPosition.x) * Mathf.Rad2Deg + m_puckAngleOffset, Vector3.forward);
		}
	}
}
