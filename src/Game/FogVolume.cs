using UnityEngine;

namespace Game
{
	/// <summary>
	/// A region of the level filled with fog, shaped by its type and sized by its transform. It
	/// joins the scene's fog while it is enabled.
	/// </summary>
	public class FogVolume : MonoBehaviour
	{
		public FogVolumeType type = FogVolumeType.Box;

		void OnEnable()
		{
			if (Fog.Instance != null)
			{
				Fog.Instance.Add(this);
			}
		}

		void OnDisable()
		{
			if (Fog.Instance != null)
			{
				Fog.Instance.Remove(this);
			}
		}
	}
}
