/*
 * Wraps a bestiary entry whose data lives in an attached BestiaryEntryComponent, and turns that
 * data into display text for the bestiary UI. GetStatByIndex is the central path. It first asks
 * BestiaryManager whether a stat is revealed. It builds description, damage, ability, immunity,
 * race, picture and kill text itself, and hands every other stat to
 * CharacterStatsGameData.GetPropertyByIndex. The class is also its own format provider, so a
 * format item naming an IndexableStat resolves through GetStatByIndex. The tree-list methods count
 * an entry as visible when it, or any entry beneath it, is visible.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using OEIFormats;

using Onyx;

using Game.UI;

namespace Game.GameData
{
	/// <summary>
	/// AssignComponentLinks must run before any forwarding property is read, because those
	/// properties dereference BestiaryEntryComponent, which is null until then.
	/// </summary>
	public class BestiaryEntryGameData : GameDataObject, IFormatProvider, ICustomFormatter, ITreeListContentWithChildren
	{
		public const string DataTypeID = "fc1cbcae-4d42-44bd-a8a0-cae9fb2cc9ce";
		public const string BundleName = "characters";

		/// <summary>
		/// Built on the first read of Empty and then shared by every caller.
		/// </summary>
		private static BestiaryEntryGameData s_empty = null;
		public static BestiaryEntryGameData Empty
		{
			get
			{
				if(s_empty == null)
				{
					s_empty = new BestiaryEntryGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BestiaryEntryGameData() : base() {}

		public BestiaryEntryComponent BestiaryEntryComponent { get; private set; }
		/// <summary>
		/// Each property below reads straight through the linked component and keeps no copy, so it
		/// reflects whatever that component holds at the time of the call.
		/// </summary>
		public CharacterStatsGameData CharacterStats { get { return this.BestiaryEntryComponent.CharacterStats; } }
		public Guid CharacterStatsID { get { return this.BestiaryEntryComponent.CharacterStatsID; } }
		public int KillsToMaster { get { return this.BestiaryEntryComponent.KillsToMaster; } }
		public float ExperienceMultiplier { get { return this.BestiaryEntryComponent.ExperienceMultiplier; } }
		public BestiaryEntryGameData ParentObject { get { return this.BestiaryEntryComponent.ParentObject; } }
		public Guid ParentObjectID { get { return this.BestiaryEntryComponent.ParentObjectID; } }
		public string PicturePath { get { return this.BestiaryEntryComponent.PicturePath; } }
		public int Description { get { return this.BestiaryEntryComponent.Description; } }
		public string GetDescription() { return this.BestiaryEntryComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return this.BestiaryEntryComponent.GetDescription(gender); }
		public bool OverrideDamage { get { return this.BestiaryEntryComponent.OverrideDamage; } }
		public DamageData PrimaryDamage { get { return this.BestiaryEntryComponent.PrimaryDamage; } }
		public DamageData SecondaryDamage { get { return this.BestiaryEntryComponent.SecondaryDamage; } }
		public BestiaryRevealPointOverride[] OverrideRevealPoints { get { return this.BestiaryEntryComponent.OverrideRevealPoints; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// Falls back to the shared empty component, so the forwarding properties have a
			// non-null target after linking even when no component is attached.
			this.BestiaryEntryComponent = GetComponent(typeof(BestiaryEntryComponent)) as BestiaryEntryComponent;
			if(this.BestiaryEntryComponent == null)
			{
				this.BestiaryEntryComponent = global::Game.GameData.BestiaryEntryComponent.Empty;
			}
		}

		public int TotalExperienceGained
		{
			get
			{
				// FloorToInt rounds down: a multiplier of 1.5 with BestiaryExperience 100 gives
				// 150, while 0.75 with 50 gives 37.5, which becomes 37.
				return Mathf.FloorToInt(this.ExperienceMultiplier * ExperienceTable.GameData.BestiaryExperience);
			}
		}

		public bool IsTopLevel
		{
			get { return IsNullOrEmpty(ParentObject); }
		}

		public bool HasChildren
		{
			// Any stops at the first child, so this does not enumerate every child.
			get { return BestiaryManager.Instance.GetChildren(this).Any(); }
		}

		public object GetStatByIndex(IndexableStat stat)
		{
			// A hidden stat returns the localized "unknown" text instead of its value, and this
			// also applies to text produced through Format and to tree-list names.
			if(!BestiaryManager.Instance.CanSeeStat(this, stat))
			{
				return GuiStringTable.GetText((int)GuiStringTable.Index.BESTIARY_SECTION_UNKNOWN);
			}

			switch(stat)
			{
				case IndexableStat.Description:
				{
					return GetDescription(Gender.Neuter);
				}
				case IndexableStat.PrimaryDamage:
				case IndexableStat.SecondaryDamage:
				{
					// With the override set, authored damage is shown only when its Maximum is
					// above 0, and otherwise the N/A text is used. Without the override, damage
					// comes from equipped weapons.
					if(this.OverrideDamage)
					{
						DamageData damage = (stat == IndexableStat.PrimaryDamage) ? this.PrimaryDamage : this.SecondaryDamage;
						if(damage.Maximum > 0)
						{
							return damage.GetString();
						}
					}
					else
					{
						return GetEquipmentDamage(stat, true);
					}
					return GuiStringTable.GetText((int)GuiStringTable.Index.No_NA);
				}
				case IndexableStat.Abilities:
				{
					StringBuilder abilitesStringBuilder = new StringBuilder();
					ProgressionUnlockableGameData unlockableGD = null;
					GenericAbilityGameData ability = null;
					IDisplayName displayName = null;

					// Each unlock that is not hidden becomes link text. When the ability has a
					// description index of 0 or more, ": " and its full description are appended.
					for(int i = 0; i < this.CharacterStats.CharacterProgressionTable.AbilityUnlocks.Length; i++)
					{
						unlockableGD = this.CharacterStats.CharacterProgressionTable.AbilityUnlocks[i].AddAbility;
						if(IsNullOrEmpty(unlockableGD)) continue;

						ability = unlockableGD as GenericAbilityGameData;
						displayName = unlockableGD as IDisplayName;

						if(ability != null && ability.HideFromUI) continue;

						if(ability != null && ability.Description >= 0)
						{
							abilitesStringBuilder.AppendLine(TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, unlockableGD.ID.ToString(), displayName.GetName()) + ": " + ability.GetFullDescription());
						}
						else
						{
							abilitesStringBuilder.AppendLine(TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, unlockableGD.ID.ToString(), displayName.GetName()));
						}
					}

					if(abilitesStringBuilder.Length == 0)
					{
						return GuiStringTable.GetText((int)GuiStringTable.Index.No_NA);
					}

					// Trim removes the newline that the last AppendLine leaves behind.
					return abilitesStringBuilder.ToString().Trim();
				}

				case IndexableStat.Immunities:
				{
					StringBuilder immunityStringBuilder = new StringBuilder();
					ProgressionUnlockableGameData unlockableGD = null;
					GenericAbilityGameData ability = null;
					IDisplayName displayName = null;

					for(int i = 0; i < this.CharacterStats.CharacterProgressionTable.AbilityUnlocks.Length; i++)
					{
						unlockableGD = this.CharacterStats.CharacterProgressionTable.AbilityUnlocks[i].AddAbility;
						if(IsNullOrEmpty(unlockableGD)) continue;

						ability = unlockableGD as GenericAbilityGameData;
						displayName = unlockableGD as IDisplayName;

						if(ability != null && ability.HideFromUI) continue;

						// Immunities are chosen here by a case-insensitive "Immunity" in the
						// display name, whereas GetEntryAbilities uses the global immunity
						// keyword.
						if(!StringUtility.Contains(displayName.GetName(), "Immunity", StringComparison.OrdinalIgnoreCase)) continue;

						if(ability != null && ability.Description >= 0)
						{
							immunityStringBuilder.AppendLine(TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, unlockableGD.ID.ToString(), displayName.GetName()) + ": " + ability.GetFullDescription());
						}
						else
						{
							immunityStringBuilder.AppendLine(TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, unlockableGD.ID.ToString(), displayName.GetName()));
						}
					}

					if(immunityStringBuilder.Length == 0)
					{
						return GuiStringTable.GetText((int)GuiStringTable.Index.No_NA);
					}

					return immunityStringBuilder.ToString().Trim();
				}
				case IndexableStat.Race:
				{
					return GuiStringTable.GetRaceString(this.CharacterStats.Race.Type, this.CharacterStats.Gender);
				}
				case IndexableStat.Picture:
				{
					return this.PicturePath;
				}
				case IndexableStat.Kills:
				{
					return BestiaryManager.Instance.GetKillCount(this);
				}
				default:
				{
					// Abilities, Immunities and both damage stats are handled above, because
					// GetPropertyByIndex throws NotSupportedException for them.
					return this.CharacterStats.GetPropertyByIndex(stat);
				}
			}
		}

		/// <summary>
		/// Returning itself lets string.Format route format items to Format below.
		/// </summary>
		public object GetFormat(Type formatType)
		{
			return this;
		}

		/// <summary>
		/// For "{0:Kills}" with an entry as the argument, format is "Kills". It is trimmed and
		/// matched case-insensitively against the enum names, and its index is cast back to
		/// IndexableStat. That cast assumes the enum values run 0, 1, 2… in name order. An unknown
		/// name logs an error and yields an empty string.
		/// </summary>
		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			BestiaryEntryGameData bestiaryEntryGD = arg as BestiaryEntryGameData;
			if(bestiaryEntryGD != null)
			{
				for(int i = 0; i < m_IndexableNames.Length; ++i)
				{
					if(StringUtility.EqualOrdinal(m_IndexableNames[i], format.Trim(), ignoreCase: true))
					{
						return bestiaryEntryGD.GetStatByIndex((IndexableStat)i).ToString();
					}
				}
				Debug.LogError("Format parameter '" + format + "' not recognized.");
				return string.Empty;
			}
			else
			{
				throw new InvalidOperationException("Tried to use BestiaryFormatter to format an object that wasn't a BestiaryEntryGameData.");
			}
		}

		private static string[] m_IndexableNames = Enum.GetNames(typeof(IndexableStat));

		/// <summary>
		/// Returns the unlocks the bestiary may show. Hidden abilities are dropped. An unlock
		/// counts as an immunity only when it is a GenericAbilityGameData carrying the global
		/// immunity keyword. abilitiesOnly drops immunities, immunitiesOnly keeps only immunities,
		/// and setting both returns an empty list. Unlocks with prerequisites must also pass the
		/// level gate and the visibility script.
		/// </summary>
		public List<ProgressionUnlockableGameData> GetEntryAbilities(bool abilitiesOnly, bool immunitiesOnly)
		{
			List<ProgressionUnlockableGameData> immunities = new List<ProgressionUnlockableGameData>();

			ProgressionUnlockableGameData unlockableGD = null;
			GenericAbilityGameData ability = null;
			for(int i = 0; i < this.CharacterStats.CharacterProgressionTable.AbilityUnlocks.Length; i++)
			{
				UnlockableAbility unlockable = this.CharacterStats.CharacterProgressionTable.AbilityUnlocks[i];

				unlockableGD = this.CharacterStats.CharacterProgressionTable.AbilityUnlocks[i].AddAbility;
				if(IsNullOrEmpty(unlockableGD)) continue;

				ability = unlockableGD as GenericAbilityGameData;
				if(ability != null && ability.HideFromUI) continue;

				bool isImmunity = ability != null && !IsNullOrEmpty(GlobalReferencesGameData.Instance.ImmunityKeyword) && ability.HasKeyword(GlobalReferencesGameData.Instance.ImmunityKeyword);

				if(isImmunity && abilitiesOnly) continue;
				if(!isImmunity && immunitiesOnly) continue;

				// Level gate example: BaseClassLevel 5 plus modifier 2 gives 7. A
				// MinimumCharacterLevel of 8 skips the unlock, and one of 7 keeps it.
				if(unlockable.Prerequisites != null && this.CharacterStats.BaseClassLevel + BestiarySettingsGameData.Instance.LevelScalingThresholdModifier < unlockable.Prerequisites.MinimumCharacterLevel)
				{
					continue;
				}

				if(unlockable.Prerequisites != null && !ScriptManager.EvaluateExpression(unlockable.Prerequisites.VisibilityConditional))
				{
					continue;
				}

				immunities.Add(unlockableGD);
			}
			return immunities;
		}

		/// <summary>
		/// Recurses through child entries. Each level scans every entry from GetAllEntries to find
		/// children, so the cost grows with both the tree depth and the total number of entries.
		/// </summary>
		public bool IsVisible()
		{
			if(BestiaryManager.Instance.GetEntryVisible(this))
			{
				return true;
			}

			foreach(var entry in BestiaryManager.GetAllEntries())
			{
				if(entry.ParentObject == this && entry.IsVisible())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Static method group passed to LINQ Where in LoadTreeListChildren.
		/// </summary>
		public static bool IsVisibleLambda(BestiaryEntryGameData data)
		{
			return data.IsVisible();
		}

		/// <summary>
		/// Two-pass lookup. The first pass reads this entry's own EquipmentSetComponent, and the
		/// second reads the one on CharacterStats. Only weapon set 0 is used. The result is the
		/// InlineRange text of minimum and maximum, followed by sprite tags for the damage types.
		/// </summary>
		private string GetEquipmentDamage(IndexableStat stat, bool firstSearch)
		{
			EquipmentSetComponent equipment = null;

			if(firstSearch)
			{
				equipment = GetComponent<EquipmentSetComponent>();
			}
			else if(!IsNullOrEmpty(this.CharacterStats))
			{
				equipment = this.CharacterStats.GetComponent<EquipmentSetComponent>();
			}
			else
			{
				return GuiStringTable.GetText((int)GuiStringTable.Index.No_NA);
			}

			if(equipment != null && equipment.WeaponSets.Length > 0)
			{
				WeaponGameData weaponGD = null;
				if(stat == IndexableStat.PrimaryDamage)
				{
					weaponGD = equipment.WeaponSets[0].PrimaryWeapon as WeaponGameData;
				}
				else
				{
					weaponGD = equipment.WeaponSets[0].SecondaryWeapon as WeaponGameData;
				}

				if(weaponGD != null)
				{
					AttackBaseGameData attack = weaponGD.Attack;
					if(attack != null)
					{
						// The "#0" format rounds each bound to a whole number.
						string damageString = GuiStringTable.Format((int)GuiStringTable.Index.InlineRange, attack.DamageData.Minimum.ToString("#0"), attack.DamageData.Maximum.ToString("#0"));
						damageString += " " + UICharacterStatIconGetter.GetDamageTypeSpriteTag(attack.DamageData.DamageType);
						if(attack.DamageData.AlternateDamageType != DamageType.NONE)
						{
							damageString += UICharacterStatIconGetter.GetDamageTypeSpriteTag(attack.DamageData.AlternateDamageType);
						}
						return damageString;
					}
				}
			}

			// Retries once with the character's equipment. The second call passes false, so the
			// recursion ends there.
			if(firstSearch)
			{
				return GetEquipmentDamage(stat, false);
			}

			return GuiStringTable.GetText((int)GuiStringTable.Index.No_NA);
		}

		public string GetTreeListDisplayName()
		{
			// Goes through GetStatByIndex, so an entry with a hidden name shows the "unknown" text
			// and is sorted by that text.
			return GetStatByIndex(IndexableStat.Name).ToString();
		}

		public void LoadTreeListChildren(UITreeListItem intoItem)
		{
			var children = BestiaryManager.Instance.GetChildren(this);
			// Keeps only visible children and orders them by display name using the default string
			// comparer.
			children = children.Where(IsVisibleLambda).OrderBy((entry) => { return entry.GetTreeListDisplayName(); });

			foreach(var entry in children)
			{
				intoItem.AddChild(entry);
			}
		}
	}
}
