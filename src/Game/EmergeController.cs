using System.Collections;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A creature that lurks hidden (under ground or water) until it emerges. EmergeIndex picks
	/// the emerge variation (0: the creature does not lurk). EmergeStart shows the creature and
	/// holds it still while it comes out; IsEmerged is set once it is out.
	/// </summary>
	public class EmergeController : OnyxBehavior
	{
		public int EmergeIndex;

		[Tooltip("How long coming out takes, in seconds.")]
		public float EmergeDuration = 2f;

		public bool IsEmerging { get; private set; }
		public bool IsEmerged { get; private set; }

		/// <summary>
		/// Starts the emerge; a creature that has already emerged (or is emerging) is left alone.
		/// With hideFirst, the creature's renderers are hidden until the emerge begins.
		/// </summary>
		public void EmergeStart(bool hideFirst)
		{
			if (IsEmerging || IsEmerged)
			{
				return;
			}
			if (hideFirst)
			{
				SetRenderersVisible(false);
			}
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
			StartCoroutine(EmergeRoutine());
		}

		private IEnumerator EmergeRoutine()
		{
			IsEmerging = true;
			Mover mover = GetComponent<Mover>();
			if (mover != null)
			{
				mover.Stop();
			}
			SetRenderersVisible(true);
			yield return new WaitForSeconds(EmergeDuration);
			IsEmerging = false;
			IsEmerged = true;
		}

		private void SetRenderersVisible(bool visible)
		{
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = visible;
			}
		}
	}
}
