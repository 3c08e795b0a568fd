using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game's clock for effects that keep running while the game is paused or slowed: the
	/// frame time not scaled by the time scale.
	/// </summary>
	public static class TimeController
	{
		public static float UnscaledDeltaTime
		{
			get { return Time.unscaledDeltaTime; }
		}
	}
}
