/*
 * Wraps one character class record. Nearly every property and getter forwards to the
 * CharacterClassComponent found on the object, so AssignComponentLinks must run before any of them
 * is read. If no such component is attached, the shared CharacterClassComponent.Empty is used
 * instead, so reads still succeed. Conversion operators map between the record and the
 * CharacterClass enum through CustomGameDataLookup. The inspection methods build tooltip and
 * inspect-window text from the forwarded strings, the skill list and the icon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

using Onyx;
using OEIFormats;
using Game.UI;

namespace Game.GameData
{
/// <summary>
/// Game data for the CharacterClass enum.
/// </summary>
public class CharacterClassGameData
	: GameDataObject
	, IInspectableWithShort
	, IAbilityTooltipContent
	, IInspectable, IDisplayName, IIcon
{
	public const string DataTypeID = "dd0f0db4-e0a9-4767-b8da-9a1a9cfe6cdc";
	public const string BundleName = "characters";
	//////////////////////////////////////////////////////////////////////////
	#region Static Members
	private static CharacterClassGameData s_empty;
	/// <summary>
	/// Built once on first read and reused. The 'new' keyword hides the base Empty so that this
	/// returns a CharacterClassGameData. The class lookups return it when no class matches.
	/// </summary>
	public static new CharacterClassGameData Empty
	{
		get
		{
			if (s_empty == null)
			{
				s_empty = new CharacterClassGameData();
				s_empty.InitEmptyGameDataObject();
			}
			return s_empty;
		}
	}
	#endregion //Static Members

	//////////////////////////////////////////////////////////////////////////
	#region Fields and Properties
	public CharacterClassComponent CharacterClassComponent { get; private set; }
	public CharacterClass Type
	{
		get
		{
			// Reads through the component, so it throws if read before AssignComponentLinks has
			// set the component.
			return CharacterClassComponent.Type;
		}
	}
	// IDisplayName
	public int DisplayName
	{
		get
		{
			return CharacterClassComponent.DisplayName;
		}
	}
	/// <summary>
	/// Each int property here has matching Get methods that return text, one without and one with a
	/// Gender. All of them forward to the component unchanged.
	/// </summary>
	public string GetDisplayName()
	{
		return CharacterClassComponent.GetDisplayName();
	}
	public string GetDisplayName(Gender gender)
	{
		return CharacterClassComponent.GetDisplayName(gender);
	}
	public int DisplayNamePlural
	{
		get
		{
			return CharacterClassComponent.DisplayNamePlural;
		}
	}
	public string GetDisplayNamePlural()
	{
		return CharacterClassComponent.GetDisplayNamePlural();
	}
	public string GetDisplayNamePlural(Gender gender)
	{
		return CharacterClassComponent.GetDisplayNamePlural(gender);
	}
	public int SummaryText
	{
		get
		{
			return CharacterClassComponent.SummaryText;
		}
	}
	public string GetSummaryText()
	{
		return CharacterClassComponent.GetSummaryText();
	}
	public string GetSummaryText(Gender gender)
	{
		return CharacterClassComponent.GetSummaryText(gender);
	}
	public int DescriptionText
	{
		get
		{
			return CharacterClassComponent.DescriptionText;
		}
	}
	public string GetDescriptionText()
	{
		return CharacterClassComponent.GetDescriptionText();
	}
	public string GetDescriptionText(Gender gender)
	{
		return CharacterClassComponent.GetDescriptionText(gender);
	}
	public bool RequireSubclass
	{
		get
		{
			return CharacterClassComponent.RequireSubclass;
		}
	}
	public string Icon
	{
		get
		{
			return CharacterClassComponent.Icon;
		}
	}
	public string PowerPoolIcon
	{
		get
		{
			return CharacterClassComponent.PowerPoolIcon;
		}
	}
	public string AccruedResourceIcon
	{
		get
		{
			return CharacterClassComponent.AccruedResourceIcon;
		}
	}

	public SkillValue[] SkillsList
	{
		get
		{
			return CharacterClassComponent.SkillsList;
		}
	}
	public BaseStatsGameData BaseStats
	{
		get
		{
			return CharacterClassComponent.BaseStats;
		}
	}
	public Guid BaseStatsID
	{
		get
		{
			return CharacterClassComponent.BaseStatsID;
		}
	}
	public bool IsSpellcaster
	{
		get
		{
			return CharacterClassComponent.IsSpellcaster;
		}
	}
	// string ID
	public int SpellIdentifierString
	{
		get
		{
			return CharacterClassComponent.SpellIdentifierString;
		}
	}
	public string GetSpellIdentifierString()
	{
		return CharacterClassComponent.GetSpellIdentifierString();
	}
	public string GetSpellIdentifierString(Gender gender)
	{
		return CharacterClassComponent.GetSpellIdentifierString(gender);
	}
	// string ID plural
	public int SpellIdentifierStringPlural
	{
		get
		{
			return CharacterClassComponent.SpellIdentifierStringPlural;
		}
	}
	public string GetSpellIdentifierStringPlural()
	{
		return CharacterClassComponent.GetSpellIdentifierStringPlural();
	}
	public string GetSpellIdentifierStringPlural(Gender gender)
	{
		return CharacterClassComponent.GetSpellIdentifierStringPlural(gender);
	}
	public bool HasAccruedResource
	{
		get
		{
			return CharacterClassComponent.HasAccruedResource;
		}
	}
	// power pool name
	public int PowerPoolName
	{
		get
		{
			return CharacterClassComponent.PowerPoolName;
		}
	}
	public string GetPowerPoolName()
	{
		return CharacterClassComponent.GetPowerPoolName();
	}
	public string GetPowerPoolName(Gender gender)
	{
		return CharacterClassComponent.GetPowerPoolName(gender);
	}
	// accrued resource name
	public int AccruedResourceName
	{
		get
		{
			return CharacterClassComponent.AccruedResourceName;
		}
	}
	public string GetAccruedResourceName()
	{
		return CharacterClassComponent.GetAccruedResourceName();
	}
	public string GetAccruedResourceName(Gender gender)
	{
		return CharacterClassComponent.GetAccruedResourceName(gender);
	}

	public OEIColor LightColor
	{
		get
		{
			return CharacterClassComponent.LightColor;
		}
	}
	public OEIColor DarkColor
	{
		get
		{
			return CharacterClassComponent.DarkColor;
		}
	}
	public List<AttributeGameData> ProTierAttributes
	{
		get
		{
			return CharacterClassComponent.ProTierAttributes;
		}
	}
	public List<AttributeGameData> GodTierAttributes
	{
		get
		{
			return CharacterClassComponent.GodTierAttributes;
		}
	}

	public AIDecisionTreeReference DefaultDecisionTree
	{
		get
		{
			return CharacterClassComponent.DefaultDecisionTree;
		}
	}

	#endregion //Fields and Properties

	//////////////////////////////////////////////////////////////////////////
	#region Methods
    public override void AssignComponentLinks()
	{
		base.AssignComponentLinks();

		// Base linking runs first. The component is then fetched by its type and cast, and a
		// failed cast gives null.
		CharacterClassComponent = GetComponent(typeof(CharacterClassComponent)) as CharacterClassComponent;
		if (CharacterClassComponent == null)
		{
			// This fallback keeps every forwarding property non-null, even for records without a
			// class component.
			CharacterClassComponent = Game.GameData.CharacterClassComponent.Empty;
		}
	}
	#endregion //Methods

	//////////////////////////////////////////////////////////////////////////

	#region Conversion Operators
	public static implicit operator CharacterClass(CharacterClassGameData classData)
	{
		// A null record converts to CharacterClass.None instead of throwing.
		if (classData == null)
		{
			return CharacterClass.None;
		}
		return classData.Type;
	}
	public static explicit operator CharacterClassGameData(CharacterClass classType)
	{
		// Goes through the cached lookup, so an unknown class yields CharacterClassGameData.Empty,
		// never null.
		return CustomGameDataLookup.GetCharacterClassGameDataObject(classType);
	}
	#endregion Conversion Operators

	//////////////////////////////////////////////////////////////////////////

	#region IInspectable interface
	public int GetSpeedRating()
	{
		// A fixed ranking by class runs from Rogue at 10 down to Fighter at 5. Every class not
		// listed, such as None, rates 0.
		switch (Type)
		{
		case CharacterClass.Rogue:
			return 10;
		case CharacterClass.Monk:
			return 9;
		case CharacterClass.Barbarian:
			return 8;
		case CharacterClass.Ranger:
			return 7;
		case CharacterClass.Paladin:
			return 6;
		case CharacterClass.Fighter:
			return 5;
		default:
			return 0;
		}
	}

	public int GetSkillBonus(SkillGameData skill)
	{
		// Returns the Value of the first matching entry, or 0 if the skill is absent. SkillsList
		// is read from the component on each access.
		for (int i = 0; i < SkillsList.Length; ++i)
		{
			if (SkillsList[i].Skill == skill)
			{
				return SkillsList[i].Value;
			}
		}
		return 0;
	}
	public int GetMulticlassedSkillBonus(SkillGameData skill)
	{
		for (int i = 0; i < SkillsList.Length; ++i)
		{
			if (SkillsList[i].Skill == skill)
			{
				// Integer division truncates, so a bonus of 5 gives 2 and a bonus of 1 gives 0.
				return SkillsList[i].Value / 2;
			}
		}
		return 0;
	}
	
	public string GetSkillStatBlock(GameObject owner, bool isMulticlassed)
	{
		if (isMulticlassed)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(IInspectableUtility.GenerateSkillBlock(SkillsList, isMulticlassed));
			// A multiclassed block adds a line break and then string-table text 4635 after the
			// generated skill block.
			sb.AppendLine(string.Empty);
			sb.AppendLine(GuiStringTable.GetText(4635));
			// TrimEnd with an empty array trims whitespace, which drops the newline added by the
			// last AppendLine.
			return sb.ToString().TrimEnd(new char[0]);
		}
		else
		{
			return IInspectableUtility.GenerateSkillBlock(SkillsList, isMulticlassed);
		}
	}

	public string GetTooltipContent(GameObject owner, bool advancedMode)
	{
		// Tooltips show only the summary; owner and advancedMode are not used.
		return GetSummaryText();
	}
	#endregion IInspectable interface

	#region IInspectableWithShort Interface
	public string GetName(Gender gender)
	{
		return GetDisplayName(gender);
	}

	public SpriteKey GetSpriteIcon()
	{
		// The sprite key is the icon path's file name without its extension, looked up in the
		// game-system atlas. For example, a path ending in x.png gives the key x.
		return new SpriteKey(SingletonBehavior<UIAtlasManager>.Instance.GameSystemIcons, Path.GetFileNameWithoutExtension(Icon));
	}

	public string GetStatBlock(GameObject owner)
	{
		return string.Empty;
	}

	public string GetTypeBlock()
	{
		return GuiStringTable.GetText(305);
	}

	public string GetFlavorText()
	{
		// A negative DescriptionText means there is no description, so the summary is shown
		// instead.
		return DescriptionText < 0 ? GetSummaryText() : GetDescriptionText();
	}

	public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
	{
		return stringEffects;
	}

	public string GetShortDescription()
	{
		// A negative SummaryText gives an empty short description instead of a text lookup.
		return SummaryText < 0 ? string.Empty : GetSummaryText();
	}

	public InspectWindowType GetInspectWindowType()
	{
		return InspectWindowType.Small;
	}
	#endregion //IInspectableWithShort Interface
}
} //namespace Game.GameData
