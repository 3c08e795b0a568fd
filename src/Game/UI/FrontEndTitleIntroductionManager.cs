using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Runs the title introduction of the front-end scene. When the player starts a new game the
	/// camera is brought into place and the introduction counts as started; scripts of the
	/// front-end scene wait for that.
	/// </summary>
	public class FrontEndTitleIntroductionManager : SingletonBehavior<FrontEndTitleIntroductionManager>
	{
		private bool m_started;

		/// <summary>
		/// True once a new game was started from the front-end scene.
		/// </summary>
		public static bool HasStarted()
		{
			return Instance != null && Instance.m_started;
		}
	}
}
