using System;
using System.Collections.Generic;
using OEIFormats.FlowCharts;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The game's audio settings and shared banks: it holds the audio manager settings record, the
	/// shared sound bank that items, usables and abilities load through, and the ability audio
	/// manager, whose shared bank it loads on start. It also runs the dynamic music: the area's
	/// ambient track plays outside combat and its combat track in combat. The tracks and states are
	/// read from the audio data of the map that has just loaded.
	/// </summary>
	public class GameAudioManager : SingletonBehavior<GameAudioManager>
	{
		public AudioManagerSettingsGameDataReference settingsData = new AudioManagerSettingsGameDataReference();

		private AudioSoundBank m_soundBank = new AudioSoundBank();
		private AbilityAudioManager m_abilityAudioManager = null;
		private DynamicMusicManager m_musicManager = new DynamicMusicManager();

		/// <summary>
		/// The area's music: its ambient and combat tracks and the states their conditions chose when
		/// its map loaded.
		/// </summary>
		public DynamicAmbientMusicGameData AmbientTrack { get; set; }
		public DynamicAmbientMusicStateItem AmbientState { get; set; }
		public DynamicCombatMusicGameData CombatTrack { get; set; }
		public DynamicCombatMusicStateItem CombatState { get; set; }

		public AudioSoundBank SoundBank
		{
			get { return m_soundBank; }
		}

		public AbilityAudioManager AbilityAudio
		{
			get { return m_abilityAudioManager; }
		}

		public DynamicMusicManager Music
		{
			get { return m_musicManager; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_abilityAudioManager = new AbilityAudioManager();
			m_musicManager.InitializeDefaultValues(gameObject);
			GameState.OnLevelLoaded.Subscribe(OnLevelLoaded);
		}

		protected override void OnyxDestroy()
		{
			GameState.OnLevelLoaded.UnsubscribeSafe(OnLevelLoaded);
			base.OnyxDestroy();
		}

		/// <summary>
		/// The loaded map's audio data names its music: of each list, the first track or state whose
		/// condition passes (a map without audio data plays none).
		/// </summary>
		private void OnLevelLoaded(string sceneName)
		{
			MapGameData map = GameState.Instance != null ? GameState.Instance.CurrentMap : null;
			AudioSceneGameData audioData = map != null ? map.AudioData : AudioSceneGameData.Empty;
			AmbientTrack = FirstPassing(audioData.EnvironmentMusicTracks, track => track.TrackCondition)?.DynamicTrack;
			AmbientState = FirstPassing(audioData.DynamicAmbientMusicStates, state => state.StateCondition);
			CombatTrack = FirstPassing(audioData.CombatMusicTracks, track => track.TrackCondition)?.DynamicTrack;
			CombatState = FirstPassing(audioData.DynamicCombatMusicStates, state => state.StateCondition);
		}

		private static T FirstPassing<T>(IEnumerable<T> items, Func<T, ConditionalExpression> condition) where T : class
		{
			foreach (T item in items)
			{
				if (ScriptManager.EvaluateExpression(condition(item)))
				{
					return item;
				}
			}
			return null;
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_abilityAudioManager.PreloadDefaultData(m_soundBank);
			// The music's sync callbacks come back to the dynamic music.
			if (SingletonBehavior<GlobalMusicManager>.Instance != null)
			{
				SingletonBehavior<GlobalMusicManager>.Instance.PostGlobalMusicEvent(gameObject, m_musicManager.MusicEventCallbackTypes, m_musicManager.MusicEventCallback);
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			m_soundBank.Update();

			bool inCombat = GameState.InCombat;
			m_musicManager.Update(!inCombat && AmbientTrack != null, AmbientTrack, AmbientState,
				inCombat && CombatTrack != null, CombatTrack, CombatState);
		}
	}
}
