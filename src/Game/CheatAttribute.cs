using UnityEngine;

namespace Game {
	/// <summary>
	/// Designates a method to be a cheat that can be triggered from the Cheats window.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public sealed class CheatAttribute : System.Attribute {
		/// <summary>
		/// Carries no data; its presence on a method is the whole signal.
		/// </summary>
		public CheatAttribute() { }
	}
}
