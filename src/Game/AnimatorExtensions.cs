using UnityEngine;

namespace Game
{
	/// <summary>
	/// Finding a character's animator.
	/// </summary>
	public static class AnimatorExtensions
	{
		/// <summary>
		/// The object's own animator, or else the first one among its children.
		/// </summary>
		public static Animator GetAnimator(this GameObject gameObject)
		{
			Animator animator = gameObject.GetComponent<Animator>();
			if (animator == null)
			{
				animator = gameObject.GetComponentInChildren<Animator>(true);
			}
			return animator;
		}
	}
}
