using System;
using System.Threading;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The state of the running game session: the options, the player, the current map, combat,
	/// loading and pause, and the events that the rest of the game listens to (reset, level
	/// unload/load, scene entered, combat start/end, resting, per-frame update). One GameState
	/// object lives in the first scene; most members are static so they can be read before it wakes.
	/// </summary>
	public partial class GameState : OnyxBehavior
	{
		public enum ResetStyle
		{
			NewGame,
			LoadedGame,
			ReturnToMainMenu
		}

		public static GameState Instance { get; private set; }

		public static OnyxEvent<ResetStyle> OnReset = new OnyxEvent<ResetStyle>();
		public static OnyxEvent<string> OnLevelLoaded = new OnyxEvent<string>();
		public static OnyxEvent<string> OnSceneEntered = new OnyxEvent<string>();
		public static OnyxEvent OnCombatStart = new OnyxEvent();
		public static OnyxEvent OnCombatEnd = new OnyxEvent();
		public static OnyxEvent OnResting = new OnyxEvent();
		public static OnyxEvent OnUpdate = new OnyxEvent();

		private static bool s_inCombat = false;
		private static int s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
		private static bool s_applicationQuitting = false;
		private static int s_wordsRead = 0;

		public static bool IsLoading { get; set; }

		/// <summary>
		/// True while a saved game is being loaded: the loader restores the persistent data of
		/// the scenes it brings in.
		/// </summary>
		public static bool LoadedGame { get; set; }

		/// <summary>
		/// True until the first level has finished loading; the design global objects are loaded
		/// with that first level.
		/// </summary>
		public static bool IsFirstSceneLoad { get; private set; }

		/// <summary>
		/// True from the first level load of a new or loaded game until the return to the main menu.
		/// </summary>
		public static bool IsInGameSession { get; private set; }

		public static bool Paused { get; set; }

		public static bool BackerBetaMode = false;

		public static bool IsSoulMemoryEnabled { get; set; }

		public static bool PartyDead { get; set; }

		public static bool GameComplete { get; set; }

		public static GameObject LastPersonToUseScriptedInteraction { get; set; }

		/// <summary>
		/// Seconds spent in the current combat, counted in game time; zero outside combat.
		/// </summary>
		public static float InCombatDuration { get; private set; }

		static GameState()
		{
			IsFirstSceneLoad = true;
		}

		/// <summary>
		/// Setting it raises OnCombatStart or OnCombatEnd when the value changes.
		/// </summary>
		public static bool InCombat
		{
			get { return s_inCombat; }
			set
			{
				if (s_inCombat == value)
				{
					return;
				}
				s_inCombat = value;
				InCombatDuration = 0f;
				if (value)
				{
					OnCombatStart.Trigger();
				}
				else
				{
					OnCombatEnd.Trigger();
				}
			}
		}

		public static bool ApplicationIsPlaying
		{
			get { return Application.isPlaying && !s_applicationQuitting; }
		}

		public static bool IsMainThread
		{
			get { return Thread.CurrentThread.ManagedThreadId == s_mainThreadId; }
		}

		public bool CheatsEnabled { get; set; }

		public bool IgnoreResourceLimits { get; set; }

		public bool UnlockPets { get; set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Instance = this;
			s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (s_inCombat && !Paused)
			{
				InCombatDuration += Time.deltaTime;
			}
			OnUpdate.Trigger();
		}

		private void OnApplicationQuit()
		{
			s_applicationQuitting = true;
		}

		/// <summary>
		/// Puts the session back to its start and tells the listeners how (new game, loaded game,
		/// back to the main menu).
		/// </summary>
		public static void Reset(ResetStyle style)
		{
			s_inCombat = false;
			InCombatDuration = 0f;
			Paused = false;
			PartyDead = false;
			LastPersonToUseScriptedInteraction = null;
			LoadedGame = (style == ResetStyle.LoadedGame);
			if (style == ResetStyle.ReturnToMainMenu)
			{
				IsInGameSession = false;
				GameComplete = false;
			}
			OnReset.Trigger(style);
		}

		/// <summary>
		/// A load step failed: the session is reset and loading stops, leaving the game at the
		/// main menu state.
		/// </summary>
		public static void ReturnToMainMenuFromError()
		{
			Debug.LogError("GameState: returning to the main menu after an error.");
			IsLoading = false;
			Reset(ResetStyle.ReturnToMainMenu);
		}

		/// <summary>
		/// Adds the number of words in the text to the words read this session.
		/// </summary>
		public static void CountWords(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			s_wordsRead += text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
		}
	}
}
