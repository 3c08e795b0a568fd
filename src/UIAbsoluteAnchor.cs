/*
 * Forces its transform's local position and rotation back to the inspector values every frame, in
 * edit mode as well as play mode. Rotation comes from LocalEuler when UseEuler is set and from
 * LocalRotation otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAbsoluteAnchor : MonoBehaviour
{
	public bool UseEuler;

	public Vector3 LocalPosition = Vector3.zero;

	public Quaternion LocalRotation = Quaternion.identity;

	public Vector3 LocalEuler = Vector3.zero;

	private void Update()
	{
		// Each value is compared first, so the transform is written only when it differs.
		if (base.transform.localPosition != LocalPosition)
		{
			base.transform.localPosition = LocalPosition;
		}
		if (UseEuler)
		{
			Quaternion quaternion = Quaternion.Euler(LocalEuler);
			if (base.transform.localRotation != quaternion)
			{
				base.transform.localRotation = quaternion;
			}
		}
		else if (base.transform.localRotation != LocalRotation)
		{
			base.transform.localRotation = LocalRotation;
		}
	}
}
