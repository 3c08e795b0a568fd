using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Makes its object a sound emitter: the sound engine's object is added on awake, and the
	/// emitter's position follows the object each frame.
	/// </summary>
	public class AudioEmitter : OnyxBehavior
	{
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (GetComponent<AkGameObj>() == null)
			{
				gameObject.AddComponent<AkGameObj>();
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			AkSoundEngine.SetObjectPosition(gameObject, transform);
		}
	}
}
