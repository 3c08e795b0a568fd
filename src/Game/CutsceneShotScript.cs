using System.Collections;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// One scripted shot of a cutscene. RunScript is the shot as a coroutine; the base shot only
	/// waits out its duration, and scripted shots yield it at their end.
	/// </summary>
	public class CutsceneShotScript : MonoBehaviour
	{
		public float Duration;

		public bool Finished { get; private set; }

		public virtual IEnumerator RunScript()
		{
			if (Duration > 0f)
			{
				yield return new WaitForSeconds(Duration);
			}
			Finished = true;
		}
	}
}
