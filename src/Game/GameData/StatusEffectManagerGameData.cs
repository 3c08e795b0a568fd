using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the status effect system: display data per effect type and keyword chatter.
	/// </summary>
	public class StatusEffectManagerGameData : GameDataObject
	{
		private static StatusEffectManagerGameData s_empty;

		public static StatusEffectManagerGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectManagerGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public StatusEffectManagerComponent StatusEffectManagerComponent { get; private set; }

		public StatusEffectTypeData[] StatusEffectTypeData { get { return StatusEffectManagerComponent.StatusEffectTypeData; } }
		public KeywordChatterPair[] KeywordToChatter { get { return StatusEffectManagerComponent.KeywordToChatter; } }

		private static StatusEffectManagerGameData s_instance;

		/// <summary>
		/// The first loaded record of this type; looked up again while none is loaded.
		/// </summary>
		public static StatusEffectManagerGameData Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<StatusEffectManagerGameData>();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			StatusEffectManagerComponent = GetComponent(typeof(StatusEffectManagerComponent)) as StatusEffectManagerComponent;
			if (StatusEffectManagerComponent == null)
			{
				StatusEffectManagerComponent = Game.GameData.StatusEffectManagerComponent.Empty;
			}
		}
	}
}
