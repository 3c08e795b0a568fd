using UnityEngine;

namespace Game {
	[System.Serializable]
	public class SceneActor {
		/// <summary>
		/// Inspector-assigned object that the other fields position and toggle.
		/// </summary>
		public GameObject Actor;
		public CutsceneWaypoint SpawnLocation;
		public CutsceneWaypoint MoveLocation;
		public bool UseSpawnLocation;
		public bool UseMoveLocation;
		public bool DeactivateAtEnd;
		/// <summary>
		/// Defaults to true, so a newly added actor is activated unless cleared.
		/// </summary>
		public bool ActivateAtStart = true;

		/// <summary>
		/// If true, do not include this character in the cutscene if he is dead.
		/// </summary>
		[Tooltip("If true, do not include this character in the cutscene if he is dead.")]
		public bool IgnoreIfDead = true;
	}
}
