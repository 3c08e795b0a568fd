using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Sounds of an object the player can use.
	/// </summary>
	public class UsableAudioEventListGameData : GameDataObject
	{
		public const string DataTypeID = "3e5a7c9b-1d2f-4a6e-8c0b-6f8a0c2e4b26";

		private static UsableAudioEventListGameData s_empty;

		public static UsableAudioEventListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new UsableAudioEventListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AudioEventListComponent AudioEventListComponent { get; private set; }
		public UsableAudioEventListComponent UsableAudioEventListComponent { get; private set; }

		public string SoundBank { get { return AudioEventListComponent.SoundBank; } }
		public string UsedAudioEvent { get { return UsableAudioEventListComponent.UsedAudioEvent; } }
		public float UnloadBankDelay { get { return UsableAudioEventListComponent.UnloadBankDelay; } }

		/// <summary>
		/// Loads the sound bank for an object that plays the sounds; the bank stays loaded while the
		/// shared sound bank holds it.
		/// </summary>
		public void LoadBank(UnityEngine.GameObject owner)
		{
			GameAudioManager.Instance.SoundBank.LoadBank(SoundBank);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			AudioEventListComponent = GetComponent(typeof(AudioEventListComponent)) as AudioEventListComponent;
			if (AudioEventListComponent == null)
			{
				AudioEventListComponent = Game.GameData.AudioEventListComponent.Empty;
			}

			UsableAudioEventListComponent = GetComponent(typeof(UsableAudioEventListComponent)) as UsableAudioEventListComponent;
			if (UsableAudioEventListComponent == null)
			{
				UsableAudioEventListComponent = Game.GameData.UsableAudioEventListComponent.Empty;
			}
		}
	}
}
