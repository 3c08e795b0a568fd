// Stand-in for the NGUI UI toolkit: UICamera, the UI event camera. It keeps the camera that sent the
// latest event and the tooltip delay; input events are not raised here (no input device).

using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Camera that sent the latest UI event; this object's camera once it is enabled.
	/// </summary>
	public static Camera currentCamera = null;

	/// <summary>
	/// Seconds the pointer must rest on an object before its tooltip shows.
	/// </summary>
	public static float tooltipDelay = 1f;

	void OnEnable()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}
}
