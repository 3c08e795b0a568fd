using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	///! Handle spawning of VFX
	public class VFXSpawner : MonoBehaviour
	{
		[Serializable]
		public class VFX
		{
			public string name; ///< name for this VFX
			public GameObject visualEffect; ///< effect to spawn
			public GameObject attachPoint; ///< parent object to align the effect to
			public bool attach; ///< should I attach myself to my attach point
		}

		public List<VFX> VFXList = new List<VFX>(); ///< list of VFX to spawn

		//! Spawn a VFX based on an anim event
		/*! @param[in] animEvent anim event to spawn a VFX from */
		public void AnimEventVFX(UnityEngine.AnimationEvent animEvent)
		{
			SpawnVFX(animEvent.stringParameter);
		}

		//! Spawn a VFX based on name
		/*! @param[in] name name of VFX to spawn */
		public void SpawnVFX(string name)
		{
			// Every entry whose name matches, ignoring case, is launched, so duplicate names spawn
			// several effects. A null name in the list throws.
			for (var count = 0; count < VFXList.Count; count++)
			{
				if (VFXList[count].name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					// With no attach point the effect is placed at this object.
					var attachPoint = (VFXList[count].attachPoint != null) ? VFXList[count].attachPoint : gameObject;
					if (VFXList[count].attach)
					{
						GameUtilities.LaunchEffect(VFXList[count].visualEffect, 1.0f, attachPoint.transform, null, false);
					}
					else
					{
						GameUtilities.LaunchEffect(VFXList[count].visualEffect, 1.0f, attachPoint.transform.position, null, false);
					}
				}
			}
		}
	}
}
