/*
 * Exposes a chanter phrase as a progression unlockable. It forwards name and icon data from its
 * PhraseComponent and builds a sprite key for the ability icon atlas.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A chanter phrase.
	/// </summary>
	public class PhraseGameData : ProgressionUnlockableGameData, IDisplayName, IIcon
	{
		private static PhraseGameData s_empty;

		public static PhraseGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PhraseGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PhraseComponent PhraseComponent { get; private set; }

		public string Icon { get { return PhraseComponent.Icon; } }
		public int DisplayName { get { return PhraseComponent.DisplayName; } }
		public string GetDisplayName() { return PhraseComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return PhraseComponent.GetDisplayName(gender); }

		public SpriteKey GetSpriteIcon()
		{
			// The key uses the file name without directory or extension, e.g. an Icon of
			// "Phrases/phrase_a.png" gives "phrase_a"; a null Icon gives a null name.
			return new SpriteKey(UI.UIAtlasManager.Instance.AbilityIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			// The base call links ProgressionUnlockableComponent before this type links its
			// PhraseComponent.
			base.AssignComponentLinks();

			PhraseComponent = GetComponent(typeof(PhraseComponent)) as PhraseComponent;
			if (PhraseComponent == null)
			{
				PhraseComponent = Game.GameData.PhraseComponent.Empty;
			}
		}
	}
}
