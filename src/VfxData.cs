using UnityEngine;

///! A marker component added to certain VFX provide
public class VfxData : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Read by other code; this class holds only the value.
	/// </summary>
	[Tooltip("Indicate the time in this effect at which a creature should be spawned, in seconds.")]
	public float SpawnTime = 0.3f;
}
