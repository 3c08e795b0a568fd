/*
 * Joins a shield's own sound events with a general sound bank. AssignComponentLinks looks up a
 * ShieldAudioEventListComponent and an AudioEventListComponent on the record and substitutes each
 * one's Empty when it is absent; the four string properties read straight through to those
 * components.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Sound events for switching, equipping and holstering a shield.
	/// </summary>
	public class ShieldAudioEventListGameData : GameDataObject
	{
		public const string DataTypeID = "9d4a7b1c-2e5f-4a6b-8c3d-0f1e2a3b4c05";

		private static ShieldAudioEventListGameData s_empty;

		public static ShieldAudioEventListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShieldAudioEventListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Both component properties are set only in AssignComponentLinks, so that call must run
		/// before the pass-throughs below are read, or they dereference null.
		/// </summary>
		public ShieldAudioEventListComponent ShieldAudioEventListComponent { get; private set; }
		public AudioEventListComponent AudioEventListComponent { get; private set; }

		public string SwitchAudioEvent { get { return ShieldAudioEventListComponent.SwitchAudioEvent; } }
		public string EquipAudioEvent { get { return ShieldAudioEventListComponent.EquipAudioEvent; } }
		public string HolsterAudioEvent { get { return ShieldAudioEventListComponent.HolsterAudioEvent; } }
		/// <summary>
		/// SoundBank comes from the general audio component, not from the shield one.
		/// </summary>
		public string SoundBank { get { return AudioEventListComponent.SoundBank; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ShieldAudioEventListComponent = GetComponent(typeof(ShieldAudioEventListComponent)) as ShieldAudioEventListComponent;
			if (ShieldAudioEventListComponent == null)
			{
				ShieldAudioEventListComponent = Game.GameData.ShieldAudioEventListComponent.Empty;
			}

			// The two lookups are independent, so a record may have either component, both or
			// neither; each missing one gets its own Empty.
			AudioEventListComponent = GetComponent(typeof(AudioEventListComponent)) as AudioEventListComponent;
			if (AudioEventListComponent == null)
			{
				AudioEventListComponent = Game.GameData.AudioEventListComponent.Empty;
			}
		}
	}
}
