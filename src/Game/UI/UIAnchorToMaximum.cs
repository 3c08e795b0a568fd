using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps its object from going below a limit: each frame, if the object is lower than Maximum,
	/// it is moved up to it (e.g. to keep a line clear of a box shown under it).
	/// </summary>
	public class UIAnchorToMaximum : MonoBehaviour
	{
		[Tooltip("The object whose height is the lowest this object may sit at.")]
		public Transform Maximum;

		void LateUpdate()
		{
			if (Maximum == null)
			{
				return;
			}
			Vector3 position = transform.position;
			if (position.y < Maximum.position.y)
			{
				position.y = Maximum.position.y;
				transform.position = position;
			}
		}
	}
}
