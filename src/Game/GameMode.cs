/*
 * Holds the player's game options: named fields for difficulty, rules, display and sound, plus an
 * array of on/off flags indexed by GameOption.BoolOption and filled from GameOption's defaults in
 * the constructor. Save writes the flags, the auto-pause flags, the multisample count, five float
 * settings and the language to PlayerPrefs. Load reads those same keys back, keeps the current
 * value of any key not stored, and then raises OptionsReloaded. The other fields are not read or
 * written by these two methods.
 */
using System;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The player's game options: difficulty and game rules, on/off options, display and sound
	/// settings. They are kept in PlayerPrefs (Save, Load); loading tells OptionsReloaded listeners.
	/// </summary>
	public class GameMode
	{
		/// <summary>
		/// Each stored key is this prefix plus a name; a bool option uses its enum member's name,
		/// so VSYNC is stored as "Option_VSYNC".
		/// </summary>
		private const string PrefsPrefix = "Option_";

		public enum DisplayModeType
		{
			Windowed,
			Fullscreen,
			BorderlessWindow,
		}

		public GameDifficulty Difficulty = GameDifficulty.Normal;
		public bool TrialOfIron;
		public bool Expert;
		public bool LevelScaling;

		public AutoPauseOptions AutoPause = new AutoPauseOptions();

		public bool ShowCompletedQuests;
		public bool UseDifficultyQuestSorting;
		public bool UseClassicQuestGrouping;
		/// <summary>
		/// Has no field of its own: it reads the flag array, so SetOption on that option changes
		/// it.
		/// </summary>
		public bool DisplayCompanionRelationshipInfo
		{
			get { return GetOption(GameOption.BoolOption.DISPLAY_COMPANION_RELATIONSHIP_INFO); }
		}

		public float ScrollSpeed = 1f;
		public float AreaLootRange = 5f;
		public float CombatSpeed = 1f;
		public float VoiceFrequency = 1f;
		public float Gamma = 1f;
		public float FontScale = 1f;
		public float FXPauseOpacity = 1f;
		public float OcclusionOpacity = 0.5f;
		public int FrameRateMax = 60;
		public int UILayout;
		public DisplayModeType DisplayMode = DisplayModeType.Fullscreen;

		/// <summary>
		/// The chosen screen resolution; null until the player picks one.
		/// </summary>
		public UIDropdownResolution.MyResolution Resolution;
		public string LanguageName = "english";

		public int MultiSamples
		{
			get { return m_multiSamples; }
			// Listeners hear only real changes; assigning the current value again raises nothing.
			set
			{
				if (m_multiSamples != value)
				{
					m_multiSamples = value;
					if (OnMultiSamplesChanged != null)
					{
						OnMultiSamplesChanged(value);
					}
				}
			}
		}
		private int m_multiSamples = 1;

		private bool[] m_boolOptions;

		public event Action<GameMode> OptionsReloaded;
		public event Action<int> OnMultiSamplesChanged;

		public GameMode()
		{
			// Sized by COUNT, so every enum member before it has a slot at its integer value.
			m_boolOptions = new bool[(int)GameOption.BoolOption.COUNT];
			for (int i = 0; i < m_boolOptions.Length; i++)
			{
				m_boolOptions[i] = GameOption.GetDefault((GameOption.BoolOption)i);
			}
		}

		/// <summary>
		/// There is no range check, so passing COUNT throws IndexOutOfRangeException.
		/// </summary>
		public bool GetOption(GameOption.BoolOption option)
		{
			return m_boolOptions[(int)option];
		}

		public void SetOption(GameOption.BoolOption option, bool value)
		{
			m_boolOptions[(int)option] = value;
		}

		/// <summary>
		/// Writes the options to PlayerPrefs.
		/// </summary>
		public void Save()
		{
			for (int i = 0; i < m_boolOptions.Length; i++)
			{
				// True is stored as 1 and false as 0.
				PlayerPrefs.SetInt(PrefsPrefix + (GameOption.BoolOption)i, m_boolOptions[i] ? 1 : 0);
			}
			PlayerPrefs.SetInt(PrefsPrefix + "AutoPause", AutoPause.EventFlags);
			PlayerPrefs.SetInt(PrefsPrefix + "MultiSamples", m_multiSamples);
			PlayerPrefs.SetFloat(PrefsPrefix + "ScrollSpeed", ScrollSpeed);
			PlayerPrefs.SetFloat(PrefsPrefix + "AreaLootRange", AreaLootRange);
			PlayerPrefs.SetFloat(PrefsPrefix + "CombatSpeed", CombatSpeed);
			PlayerPrefs.SetFloat(PrefsPrefix + "VoiceFrequency", VoiceFrequency);
			PlayerPrefs.SetFloat(PrefsPrefix + "FXPauseOpacity", FXPauseOpacity);
			PlayerPrefs.SetString(PrefsPrefix + "Language", LanguageName);
			// Pushes the values set above to PlayerPrefs storage in one step.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Reads the options from PlayerPrefs (keeping the current value of any not stored) and
		/// tells the listeners.
		/// </summary>
		public void Load()
		{
			for (int i = 0; i < m_boolOptions.Length; i++)
			{
				string key = PrefsPrefix + (GameOption.BoolOption)i;
				// A flag with no stored key keeps its current value, which for a new object is its
				// default.
				if (PlayerPrefs.HasKey(key))
				{
					// Any nonzero stored integer reads as true.
					m_boolOptions[i] = PlayerPrefs.GetInt(key) != 0;
				}
			}
			AutoPause.EventFlags = PlayerPrefs.GetInt(PrefsPrefix + "AutoPause", AutoPause.EventFlags);
			// Goes through the property, so OnMultiSamplesChanged fires when the loaded count
			// differs.
			MultiSamples = PlayerPrefs.GetInt(PrefsPrefix + "MultiSamples", m_multiSamples);
			ScrollSpeed = PlayerPrefs.GetFloat(PrefsPrefix + "ScrollSpeed", ScrollSpeed);
			AreaLootRange = PlayerPrefs.GetFloat(PrefsPrefix + "AreaLootRange", AreaLootRange);
			CombatSpeed = PlayerPrefs.GetFloat(PrefsPrefix + "CombatSpeed", CombatSpeed);
			VoiceFrequency = PlayerPrefs.GetFloat(PrefsPrefix + "VoiceFrequency", VoiceFrequency);
			FXPauseOpacity = PlayerPrefs.GetFloat(PrefsPrefix + "FXPauseOpacity", FXPauseOpacity);
			LanguageName = PlayerPrefs.GetString(PrefsPrefix + "Language", LanguageName);
			// Raised only after every value has been read, so listeners see the whole loaded set.
			if (OptionsReloaded != null)
			{
				OptionsReloaded(this);
			}
		}
	}
}
