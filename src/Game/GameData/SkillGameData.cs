/*
 * Exposes a skill record by forwarding its properties and text lookups to its SkillComponent. It
 * also supplies what the name, icon and inspect interfaces ask for. AssignComponentLinks must run
 * before any pass-through is read; after that, a record without the component reads
 * SkillComponent.Empty.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A skill: its name, icon and glossary entry, and whether it is an active or a passive skill.
	/// </summary>
	public class SkillGameData : GameDataObject, IDisplayName, IIcon, IInspectable
	{
		public const string DataTypeID = "90b913bb-960f-4f6c-8394-d01796148367";

		private static SkillGameData s_empty;

		/// <summary>
		/// Created on the first read and reused afterwards; InitEmptyGameDataObject runs only when
		/// the instance is created.
		/// </summary>
		public static SkillGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SkillGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SkillComponent SkillComponent { get; private set; }

		public string Icon { get { return SkillComponent.Icon; } }
		public bool ActiveSkill { get { return SkillComponent.ActiveSkill; } }
		public GlossaryEntryGameData GlossaryEntry { get { return SkillComponent.GlossaryEntry; } }
		public Guid GlossaryEntryID { get { return SkillComponent.GlossaryEntryID; } }
		public int DisplayName { get { return SkillComponent.DisplayName; } }
		public string GetDisplayName() { return SkillComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return SkillComponent.GetDisplayName(gender); }
		public int Description { get { return SkillComponent.Description; } }
		public string GetDescription() { return SkillComponent.GetDescription(); }

		public SpriteKey GetSpriteIcon()
		{
			// The key name is Icon's file name without folder or extension, looked up in the
			// game-system icons atlas; a null Icon gives a null name.
			return new SpriteKey(UI.UIAtlasManager.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		#region IInspectable interface
		/// <summary>
		/// A skill has no stat block; this and the type block below are empty strings.
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			return string.Empty;
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		/// <summary>
		/// The inspect window shows the skill's description as its flavor text.
		/// </summary>
		public string GetFlavorText()
		{
			return GetDescription();
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			// Returns the caller's effects unchanged, since there is no stat block to style.
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			// Skills always open the small inspect window.
			return InspectWindowType.Small;
		}
		#endregion

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			SkillComponent = GetComponent(typeof(SkillComponent)) as SkillComponent;
			if (SkillComponent == null)
			{
				SkillComponent = Game.GameData.SkillComponent.Empty;
			}
		}
	}
}
