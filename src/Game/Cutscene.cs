using System.Collections;
using Onyx;

namespace Game
{
	/// <summary>
	/// A cutscene: runs its shot scripts one after another as a coroutine. CutsceneActive is true
	/// while any cutscene plays, which holds back AI, pathing and tutorials.
	/// </summary>
	public class Cutscene : OnyxBehavior
	{
		public static bool CutsceneActive { get; private set; }

		public CutsceneShotScript[] Shots = new CutsceneShotScript[0];

		public bool IsPlaying { get; private set; }

		/// <summary>
		/// The index of the shot playing; -1 when none is.
		/// </summary>
		public int ActiveShotIndex { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			ActiveShotIndex = -1;
		}

		public void Play()
		{
			if (!IsPlaying)
			{
				StartCoroutine(PlayRoutine());
			}
		}

		private IEnumerator PlayRoutine()
		{
			IsPlaying = true;
			CutsceneActive = true;
			try
			{
				for (int i = 0; i < Shots.Length; i++)
				{
					ActiveShotIndex = i;
					if (Shots[i] != null)
					{
						yield return Shots[i].RunScript();
					}
				}
			}
			finally
			{
				IsPlaying = false;
				ActiveShotIndex = -1;
				CutsceneActive = false;
			}
		}
	}
}
