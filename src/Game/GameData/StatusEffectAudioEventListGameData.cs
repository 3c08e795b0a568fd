/*
 * Holds one StatusEffectAudioEventListComponent, which AssignComponentLinks looks up among the
 * object's components after the base links are set, substituting the shared Empty when none is
 * found.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class StatusEffectAudioEventListGameData : GameDataObject
	{
		private static StatusEffectAudioEventListGameData s_empty;

		public static StatusEffectAudioEventListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectAudioEventListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public StatusEffectAudioEventListComponent StatusEffectAudioEventListComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			StatusEffectAudioEventListComponent = GetComponent(typeof(StatusEffectAudioEventListComponent)) as StatusEffectAudioEventListComponent;
			// Either a null lookup or a result of another type leaves null after the as cast, and
			// both fall back to Empty.
			if (StatusEffectAudioEventListComponent == null)
			{
				StatusEffectAudioEventListComponent = Game.GameData.StatusEffectAudioEventListComponent.Empty;
			}
		}
	}
}
