/*
 * Describes a keyword whose display strings and icon all come from an attached KeywordComponent,
 * which AssignComponentLinks finds and caches. Most text and icon members forward to that
 * component, so they rely on AssignComponentLinks having run first. String ids below zero mean "no
 * string". Names prefer the GUI string over the abilities string, and nouns and plurals either use
 * an override id or build on that adjective. Icon helpers turn the icon path into an inline sprite
 * tag and fall back to the display name. The static helpers take the keyword as a parameter so
 * they can be passed as method groups.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	public class KeywordGameData : GameDataObject, IAbilityTooltipContent, IDisplayName, IIcon
	{
		/// <summary>
		/// Backing field for Empty, created on first access and then reused.
		/// </summary>
		static private KeywordGameData s_empty = null;
		
		public const string DataTypeID = "09e6580a-15ce-451c-9abc-210d2dcfddb4";
		public const string BundleName = "gui";
		
		public static readonly ReadOnlyCollection<KeywordGameData> EmptyList = 
			new ReadOnlyCollection<KeywordGameData>(new List<KeywordGameData>());
		
		public KeywordGameData()
			: base()
		{
		}
		
		public static KeywordGameData Empty
		{
			get
			{
				// The shared empty instance is built and initialised only once, so every caller
				// gets the same object.
				if (s_empty == null)
				{
					s_empty = new KeywordGameData();
					s_empty.InitEmptyGameDataObject();
				}
			
				return s_empty;
			}
		}
		
		public KeywordComponent KeywordComponent
		{
			get;
			private set;
		}
		
		/// <summary>
		/// These are string-table ids, and a value below zero means the keyword has no such string,
		/// as HasName checks.
		/// </summary>
		public int GuiDisplayString { get { return KeywordComponent.GuiDisplayString; } }
		public string GetGuiDisplayString() { return KeywordComponent.GetGuiDisplayString(); }
		public string GetGuiDisplayString(Gender gender) { return KeywordComponent.GetGuiDisplayString(gender); }
		
		public int AbilitiesDisplayString { get { return KeywordComponent.AbilitiesDisplayString; } }
		public string GetAbilitiesDisplayString() { return KeywordComponent.GetAbilitiesDisplayString(); }
		public string GetAbilitiesDisplayString(Gender gender) { return KeywordComponent.GetAbilitiesDisplayString(gender); }
		
		public int OverridePluralEffect { get { return KeywordComponent.OverridePluralEffect; } }
		public string GetOverridePluralEffect() { return KeywordComponent.GetOverridePluralEffect(); }
		public string GetOverridePluralEffect(Gender gender) { return KeywordComponent.GetOverridePluralEffect(gender); }
		
		public string Icon { get { return KeywordComponent.Icon; } }
		
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			
			KeywordComponent = GetComponent(typeof(KeywordComponent)) as KeywordComponent;
			
			// Falling back to KeywordComponent.Empty keeps every forwarding member from
			// dereferencing null when no component is attached.
			if (KeywordComponent == null)
			{
				KeywordComponent = Game.GameData.KeywordComponent.Empty;
			}
		}
		
		/// <summary>
		/// Picks the GUI string when its id is valid and otherwise the abilities string. For
		/// example, GuiDisplayString -1 and AbilitiesDisplayString 12 return string 12 for the
		/// given gender.
		/// </summary>
		public string GetAdjective(Gender gender = Gender.Neuter)
		{
			if (GuiDisplayString >= 0)
			{
				return GetGuiDisplayString( gender );
			}
			else
			{
				return GetAbilitiesDisplayString( gender );
			}
		}
		
		public bool HasName()
		{
			return GuiDisplayString >= 0 || AbilitiesDisplayString >= 0;
		}
		
		public static bool HasNameLambda(KeywordGameData keyword) { return keyword.HasName(); }
		public static bool HasNameOrIconLambda(KeywordGameData keyword) { return keyword.HasName() || keyword.HasIcon(); }
		public static bool HasNameAndIconLambda(KeywordGameData keyword) { return keyword.HasName() && keyword.HasIcon(); }
		
		/// <summary>
		/// An override id is returned as-is and ignores gender. Otherwise the neuter adjective is
		/// formatted into string-table entry 1504, and GetNounPlural uses entry 1505.
		/// </summary>
		public string GetNoun()
		{
			if (OverridePluralEffect >= 0)
			{
				return GuiStringTable.GetText(OverridePluralEffect);
			}
			
			return GuiStringTable.Format(1504, GetAdjective());
		}
		
		public string GetNounPlural()
		{
			if (OverridePluralEffect >= 0)
			{
				return GuiStringTable.GetText(OverridePluralEffect);
			}
			
			return GuiStringTable.Format(1505, GetAdjective());
		}
		
		public bool HasIcon()
		{
			return !string.IsNullOrEmpty(Icon);
		}
		
		/// <summary>
		/// Sprite tags use the icon file name without folder or extension, so "Icons/burn.png"
		/// becomes "burn".
		/// </summary>
		public string GetInlineIcon()
		{
			if (!HasIcon())
			{
				return IDisplayNameUtilities.GetName(this);
			}
			
			return TextTagging.CreateSpriteTag(System.IO.Path.GetFileNameWithoutExtension(Icon));
		}
		
		/// <summary>
		/// With no icon this gives the name alone, with an icon but no name it gives the tag alone,
		/// and with both it gives the tag, a space and the name.
		/// </summary>
		public string GetInlineIconAndName()
		{
			if (!HasIcon())
			{
				return IDisplayNameUtilities.GetName(this);
			}
			
			if (!HasName())
			{
				return TextTagging.CreateSpriteTag(System.IO.Path.GetFileNameWithoutExtension(Icon));
			}
			
			return TextTagging.CreateSpriteTag(System.IO.Path.GetFileNameWithoutExtension(Icon)) + " " + IDisplayNameUtilities.GetName(this);
		}
		
		// Decide what mode to show the keyword in if it should be in advanced mode
		public bool HasAdvancedMode { get { return HasIcon() && HasName(); } }
		
		public static string GetInlineIconLambda(KeywordGameData keyword) { return keyword.GetInlineIcon(); }
		public static string GetInlineIconAndNameLambda(KeywordGameData keyword) { return keyword.GetInlineIconAndName(); }
		public static bool HasAdvancedModeLambda(KeywordGameData keyword) { return keyword.HasAdvancedMode; }
		
		public string GetName(Gender gender)
		{
			return GetAdjective(gender);
		}
		
		public SpriteKey GetSpriteIcon()
		{
			// The sprite is looked up in the ability-icon atlas by the icon's bare file name.
			return new SpriteKey(Onyx.SingletonBehavior<Game.UI.UIAtlasManager>.Instance.AbilityIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}
		
		public string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode)
		{
			// A keyword adds no tooltip body of its own.
			return string.Empty;
		}
	}
}
