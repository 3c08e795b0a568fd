using Game.GameData;
using Newtonsoft.Json;
using Onyx;
using System;
using System.Text;
using System.IO;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An item the player uses once and which is then removed from inventory.
	/// 
	/// @ingroup Items
	/// </summary>
	[System.Serializable]
	public class Consumable : Item
	{
		// All item versions must be known since the abilities require recreation
		public const int SaveVersion = 2;
		/// <summary>
		/// Set on load to the version that was read; it is not written back out.
		/// </summary>
		[NonSerialized]
		private int m_loadVersion = 0;
		
		/// <summary>
		/// Every field is marked NonSerialized, so Unity serialisation keeps none of this state; it
		/// persists only through Save and Load.
		/// </summary>
		[System.Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public int UsageCounter;
			[NonSerialized]
			public float m_triggerTimer;
			[NonSerialized]
			public GenericAbility m_ability;
			[NonSerialized]
			public GenericAbility m_pickpocketAbility;
		}

		[HideInInspector]
		private PersistentData m_persistentConsumable = new PersistentData();
		
		public Consumable()
		{
		}

		/// @copydoc Game::IPersistentGuid::GetTypeID()
		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// @copydoc Game::IPersistent::GetSaveVersion()
		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		protected int UsageCounter
		{
			get { return m_persistentConsumable.UsageCounter; }
			set { m_persistentConsumable.UsageCounter = value; }
		}

		private float m_triggerTimer
		{
			get { return m_persistentConsumable.m_triggerTimer; }
			set { m_persistentConsumable.m_triggerTimer = value; }
		}

		private GenericAbility m_ability
		{
			get { return m_persistentConsumable.m_ability; }
			set { m_persistentConsumable.m_ability = value; }
		}

		private GenericAbility m_pickpocketAbility
		{
			get { return m_persistentConsumable.m_pickpocketAbility; }
			set { m_persistentConsumable.m_pickpocketAbility = value; }
		}
		/// @copydoc Game::IPersistent::Save()
		public override void Save(BinaryWriter writer)
		{
			//============
			// VERSION 2
			//============
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());

			base.Save(writer); // Inherit Parent Data

			PersistentUtils.WriteInt(writer, m_persistentConsumable.UsageCounter);
			PersistentUtils.WriteFloat(writer, m_persistentConsumable.m_triggerTimer);

			// A presence flag comes before each ability so Load knows whether the version, type id
			// and ability body follow.
			if (m_persistentConsumable.m_ability == null)
			{
				PersistentUtils.WriteBool(writer, false);
			}
			else
			{
				PersistentUtils.WriteBool(writer, true);

				// Write out the ability version and typeid because its a structure (not a monobehavior) and has been altered from its guid allocation.
				// This allows it to be reloaded from the save data (rather than having its default settings validated).
				PersistentUtils.WriteInt(writer, m_persistentConsumable.m_ability.GetSaveVersion());
				PersistentUtils.WriteGuid(writer, m_persistentConsumable.m_ability.GetTypeID());
				m_persistentConsumable.m_ability.PreSave();
				m_persistentConsumable.m_ability.Save(writer);
			}

			if (m_persistentConsumable.m_pickpocketAbility == null)
			{
				PersistentUtils.WriteBool(writer, false);
			}
			else
			{
				PersistentUtils.WriteBool(writer, true);

				// Write out the ability version and typeid because its a structure (not a monobehavior) and has been altered from its guid allocation.
				// This allows it to be reloaded from the save data (rather than having its default settings validated).
				PersistentUtils.WriteInt(writer, m_persistentConsumable.m_pickpocketAbility.GetSaveVersion());
				PersistentUtils.WriteGuid(writer, m_persistentConsumable.m_pickpocketAbility.GetTypeID());
				m_persistentConsumable.m_pickpocketAbility.PreSave();
				m_persistentConsumable.m_pickpocketAbility.Save(writer);
			}
		}

		/// <summary>
		/// Ability fields are written with no flag, so a null ability leaves only the separating
		/// commas.
		/// </summary>
		public override void SaveJson(System.Text.StringBuilder writer)
		{
			base.SaveJson(writer); // Inherit Parent Data

			PersistentUtils.WriteJsonInt(writer, "UsageCounter", m_persistentConsumable.UsageCounter);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "m_triggerTimer", m_persistentConsumable.m_triggerTimer);
			PersistentUtils.WriteJsonComma(writer);

			if (m_persistentConsumable.m_ability != null)
			{
				PersistentUtils.WriteJsonGuid(writer, "Type", m_persistentConsumable.m_ability.GetTypeID());
				m_persistentConsumable.m_ability.PreSave();
				m_persistentConsumable.m_ability.SaveJson(writer);
			}
			PersistentUtils.WriteJsonComma(writer);
			if (m_persistentConsumable.m_pickpocketAbility != null)
			{
				PersistentUtils.WriteJsonGuid(writer, "Type", m_persistentConsumable.m_pickpocketAbility.GetTypeID());
				m_persistentConsumable.m_pickpocketAbility.PreSave();
				m_persistentConsumable.m_pickpocketAbility.SaveJson(writer);
			}
		}

		/// @copydoc Game::IPersistent::Load()
		public override void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;

			// Each case must match the byte order Save produced for that version; a new layout
			// needs its own case.
			switch (m_loadVersion)
			{
				case 2: LoadVersion2(reader); break;
				case 1: LoadVersion1(reader); break;
				default: throw new Exception("Invalid version number " + version.ToString() + " passed into Consumable.");
			}
		}


		public override void LoadJson(JsonTextReader jsonReader)
		{
			//!!!!!!!NOTE: we haven't actually implemented loading json files for this to work
			//so nothing is here
			return;
		}

		/// <summary>
		/// Mirrors Save field for field: the base version, the base data, the counter, the timer,
		/// then the two flagged abilities.
		/// </summary>
		private void LoadVersion2(BinaryReader reader)
		{
			System.Int32 loadVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, loadVersion); // Inherit Parent Data

			m_persistentConsumable.UsageCounter = PersistentUtils.ReadInt(reader);
			m_persistentConsumable.m_triggerTimer = PersistentUtils.ReadFloat(reader);

			if (PersistentUtils.ReadBool(reader))
			{
				int abilityVersion = PersistentUtils.ReadInt(reader);
				Guid typeID = PersistentUtils.ReadGuid(reader);
				// The ability type comes from its saved type id, so subclasses are rebuilt as
				// their real type rather than as GenericAbility.
				Type abilityType = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeID);
				m_persistentConsumable.m_ability = Activator.CreateInstance(abilityType) as GenericAbility;   // Activator needed to support partial versions
				m_persistentConsumable.m_ability.Load(reader, abilityVersion);
			}

			if (PersistentUtils.ReadBool(reader))
			{
				int abilityVersion = PersistentUtils.ReadInt(reader);
				Guid typeID = PersistentUtils.ReadGuid(reader);
				Type abilityType = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeID);
				m_persistentConsumable.m_pickpocketAbility = Activator.CreateInstance(abilityType) as GenericAbility; // Activator needed to support partial versions
				m_persistentConsumable.m_pickpocketAbility.Load(reader, abilityVersion);
			}
		}

		/// <summary>
		/// Version 1 had no presence flag for the pickpocket ability, so it is always read and
		/// always created.
		/// </summary>
		private void LoadVersion1(BinaryReader reader)
		{
			System.Int32 loadVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, loadVersion); // Inherit Parent Data

			m_persistentConsumable.UsageCounter = PersistentUtils.ReadInt(reader);
			m_persistentConsumable.m_triggerTimer = PersistentUtils.ReadFloat(reader);
			if (PersistentUtils.ReadBool(reader))
			{
				int abilityVersion = PersistentUtils.ReadInt(reader);
				Guid typeID = PersistentUtils.ReadGuid(reader);
				Type abilityType = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeID);
				m_persistentConsumable.m_ability = Activator.CreateInstance(abilityType) as GenericAbility;   // Activator needed to support partial versions
				m_persistentConsumable.m_ability.Load(reader, abilityVersion);
			}

			int pickpocketVersion = PersistentUtils.ReadInt(reader);
			Guid pickpocketTypeID = PersistentUtils.ReadGuid(reader);
			Type pickpocketAbilityType = SaveLoadManager.GetObjectTypeForIPersistentGuid(pickpocketTypeID);
			m_persistentConsumable.m_pickpocketAbility = Activator.CreateInstance(pickpocketAbilityType) as GenericAbility; // Activator needed to support partial versions
			m_persistentConsumable.m_pickpocketAbility.Load(reader, pickpocketVersion);
		}

		/// @brief Get the game data associated with the consumable.
		/// @return The game data.
		public ConsumableGameData ConsumableGameData
		{
			// Throws on a cast failure if ItemData is not consumable data; Initialize reallocates
			// such items first.
			get { return (ConsumableGameData)ItemData; }
		}

		/// @brief Gets the ability this consumable will cast when used.
		/// @return The ability.
		public GenericAbility Ability
		{
			get { return m_ability; }
		}

		public GenericAbility PickpocketAbility
		{
			get { return m_pickpocketAbility; }
		}

		/// @brief Gets the type of the consumable e.g. potion, magic item.
		/// @return The consumable type.
		public ConsumableType ConsumableType
		{
			get { return ConsumableGameData.Type; }
		}

		/// @brief Gets the number of times this consumable can be used.
		/// @return The usage count.
		public int UsageCount
		{
			get { return ConsumableGameData.UsageCount; }
		}

		/// @brief Gets the restriction on how frequently this consumable can be used.
		/// @return The usage type.
		public ConsumableUsageType UsageType
		{
			get { return ConsumableGameData.UsageType; }
		}

		/// @brief Gets the minimum skill a character should have to use this consumable.
		/// @return The skill value (value of 0 if no skill requirement).
		public SkillValue SkillRequirement
		{
			get { return ConsumableGameData.SkillRequirement; }
		}

		public int AnimationVariation
		{
			get { return ConsumableGameData.AnimationVariation; }
		}

		///@cond INTERNAL
		/**
		Makes sure the consumable was setup correctly.
		*/
		public override void Initialize()
		{
			// Returns early without base initialisation when the data is the wrong type, leaving
			// that to Reallocate.
			if (!(ItemData is ConsumableGameData))
			{
				Debug.LogWarning("Consumable '" + ItemData.DebugName + "' does not have Consumable gamedata. Reallocating.");
				Reallocate();
				return;
			}

			base.Initialize();
		}
		///@endcond INTERNAL

		///@cond INTERNAL

		public override void Update()
		{
			base.Update();

			// The timer only counts down while a pickpocket ability exists. When it reaches zero
			// it casts from the holding inventory's object and destroys one item.
			if (m_triggerTimer > 0 && m_pickpocketAbility != null)
			{
				m_triggerTimer -= Time.deltaTime;
				if (m_triggerTimer <= 0)
				{
					m_pickpocketAbility.CastImmediately(StoredInventory.GetGameObject());
					DestroyOne();
				}
			}
		}
		///@endcond INTERNAL

		///@cond INTERNAL
		/** Sets up the consumable ability. */
		public override void FirstTimeInitialize(bool mirrored)
		{
			// A loaded save already carries its abilities, so allocation happens only when none
			// were restored.
			if (m_ability == null)
			{
				if (!DataObject.IsNullOrEmpty(ConsumableGameData.Ability))
				{
					m_ability = AbilityManager.AllocateAbility(ConsumableGameData.Ability, null, true);
					m_ability.Origin = this;
				}
				else
				{
					Debug.LogError("Consumable '" + ConsumableGameData.DebugName + "' does not have an Ability.");
				}
			}

			if (m_pickpocketAbility == null
			&& !DataObject.IsNullOrEmpty(ConsumableGameData.PickpocketAbility))
			{
				m_pickpocketAbility = AbilityManager.AllocateAbility(ConsumableGameData.PickpocketAbility, null, true);
				m_pickpocketAbility.Origin = this;
			}

			// don't allow stacks of consumables with limited uses
			if (StackSize > 1)
			{
				// Stacked items share one usage counter, so stacking is allowed only for
				// single-use, per-item consumables; anything else is forced to a stack of 1.
				if (UsageCount > 1 || UsageType != ConsumableUsageType.Fixed)
				{
					Debug.LogError("Stacks of multi-use, per encounter or per rest consumables are not allowed. Stack size set to 1 for '" + ItemData.DebugName + "'.");
					StackSize = 1;
				}
			}

			base.FirstTimeInitialize(mirrored);
		}
		///@endcond INTERNAL

		/// @copydoc Game::Item::Clone()
		public override Item Clone()
		{
			Item clone = base.Clone();

			Consumable c = clone as Consumable;

			if (c == null)
			{
				// don't think we should actually ever get to this point
				// but this removes the optional warning that pops up
				// on some compilation methods
				return clone;
			}
			// Usage count is per-instance state that base.Clone does not carry over here.
			c.UsageCounter = UsageCounter;

			return c;
		}

		/// @copydoc Game::Item::HasSameUniqueData()
		public override bool HasSameUniqueData(Item other)
		{
			Consumable consumable = other as Consumable;

			// Items with different usage counts never count as the same, which stops them merging
			// into one stack.
			return consumable != null
			&& UsageCounter == consumable.UsageCounter
			&& base.HasSameUniqueData(other);
		}

		/// @brief Notifies the consumable that combat has finished.
		/// This is necessary in order to track this consumable's per-combat usage count.
		public void NotifyCombatEnd()
		{
			if (UsageType == ConsumableUsageType.PerEncounter)
			{
				UsageCounter = 0;
			}
		}

		/// @brief Notifies the consumable that the player camped in the open or inn.
		/// This is necessary in order to track this consumable's per-rest usage count.
		public void NotifyRest()
		{
			if (UsageType == ConsumableUsageType.PerRest)
			{
				UsageCounter = 0;
			}
		}

		/// @brief Gets whether or not the consumable is a Food or Drug (excludes potions).
		/// This will return the same result for equipped consumables and consumable
		/// items in inventory.
		/// @return Whether or not the item type is considered food or drugs.
		public bool IsFoodOrDrug
		{
			get { return ConsumableType == ConsumableType.Drug || IsFoodType(ConsumableType); }
		}
		/// @brief Gets whether or not the consumable is a food, drug, or potion.
		/// This will return the same result for equipped consumables and consumable
		/// items in inventory.
		/// @return Whether or not the item type can be considered edible or drinkable.
		public bool IsFoodDrugOrPotion
		{
			get { return IsIngestibleType(ConsumableType); }
		}
		/// @brief Gets the type of this consumable type is edibe or drinkable.
		/// This will return the same result for equipped consumables and consumable
		/// @return If the consumable type is edible or drinkable.
		static public bool IsIngestibleType(ConsumableType type)
		{
			return type == ConsumableType.Drug || type == ConsumableType.Potion || IsFoodType(type);
		}
		/// @brief Gets whether or not the consumable type is considered food.
		/// This will return the same result for equipped consumables and consumable
		/// items in inventory.
		/// @return If the consumable type is considered food.
		static public bool IsFoodType(ConsumableType type)
		{
			return type == ConsumableType.Food || type == ConsumableType.Drink;
		}

		/// @brief Gets whether or not the consumable can be consumed outside of combat from inventory.
		/// This will return the same result for equipped consumables and consumable
		/// items in inventory.
		/// @return If the consumable can be consumed from the inventory.
		public bool CanConsumeFromInventory
		{
			get
			{
				return IsFoodType(ConsumableType) // Includes Food or Drink
				&& !ConsumableGameData.Ability.IsCombatOnly // Cannot consume any for consumption requiring combat
				&& DataObject.IsNullOrEmpty(ConsumableGameData.Ability.Attack); // Cannot consume requiring an attack (e.g. AI drinking potion)
			}
		}

		/// @brief Gets whether or not the consumable type exceeds a character's minimum required skill.
		/// This will return the same result for equipped consumables and consumables in
		/// player-usable state, but stored in inventory.
		/// @param character		The character stats.
		/// @return Whether the character's required skill for this consumable is met.
		public bool SkillIsEnough(CharacterStats character)
		{
			return ConsumableGameData.SkillRequirement.IsSkillEnough(character);
		}

		/// @brief Gets tells as to whether or not character can use this scroll.
		/// This will return the same result for equipped consumables and consumables in
		/// player-usable state, located in inventory.
		/// @param character The character stats.
		/// @return Whether or not this can be used.
		public bool CanUse(CharacterStats character)
		{
			// Food and drink always fail here; they take the CanConsumeFromInventory path instead.
			if (!character)
			{
				return false;
			}

			if (IsFoodType(ConsumableType))
			{
				return false;
			}

			// If scroll and insufficient skill, then cannot use.
			if (ConsumableType == ConsumableType.Scroll
				&& !SkillIsEnough(character))
			{
				return false;
			}

			if (character.StatusEffectManager.HasStatusEffectByType(StatusEffectType.CannotUseFoodDrinkDrugs)
			&& IsFoodOrDrug)
			{
				return false;
			}

			if (character.StatusEffectManager.HasStatusEffectByType(StatusEffectType.CannotUsePotions)
			&& ConsumableType == ConsumableType.Potion)
			{
				return false;
			}

			if (character.StatusEffectManager.HasStatusEffectByType(StatusEffectType.CannotUseScrolls)
			&& ConsumableType == ConsumableType.Scroll)
			{
				return false;
			}

			if (ConsumableGameData.Ability.IsCombatOnly
			&& !GameState.InCombat)
			{
				return false;
			}

			if (ConsumableGameData.Ability.IsNonCombatOnly
			&& GameState.InCombat)
			{
				return false;
			}

			// With a counter of 0 and UsageCount 1 this allows one use; after that the counter
			// equals the count and use is refused.
			return UsageCounter < UsageCount;
		}

		/// <summary>Determines why a character with the given stats cannot use this consumable.</summary>
		/// <returns>A clear-text description of why the character cannot use this consumable, or 'string.Empty' if it can be used.</returns>
		public string WhyCannotUse(CharacterStats stats)
		{
			// The checks run in a different order from CanUse, so the skill message appears only
			// after every other reason has been ruled out.
			if (stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.CannotUseFoodDrinkDrugs)
			&& IsFoodOrDrug)
			{
				return GuiStringTable.Format(2230, CharacterStatsUtility.Name(stats));
			}

			if (stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.CannotUsePotions)
			&& ConsumableType == ConsumableType.Potion)
			{
				return GuiStringTable.Format(3187, CharacterStatsUtility.Name(stats));
			}

			if (stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.CannotUseScrolls)
			&& ConsumableType == ConsumableType.Scroll)
			{
				return GuiStringTable.Format(3189, CharacterStatsUtility.Name(stats));
			}

			if (ConsumableGameData.Ability.IsCombatOnly
			&& !GameState.InCombat)
			{
				return GuiStringTable.GetText(1753, CharacterStatsUtility.GetGender(stats));
			}

			if (ConsumableGameData.Ability.IsNonCombatOnly
			&& GameState.InCombat)
			{
				return GuiStringTable.GetText(1887, CharacterStatsUtility.GetGender(stats));
			}

			if (UsesRemaining <= 0)
			{
				return GuiStringTable.GetText(456, CharacterStatsUtility.GetGender(stats)) + ": " + ItemData.GetDisplayName();
			}

			if (ConsumableType == ConsumableType.Scroll
				&& !SkillIsEnough(stats))
			{
				return GuiStringTable.Format(
					CharacterStatsUtility.GetGender(stats), 1715,
					SkillRequirement.Value,
					stats.GetName(),
					stats.CalculateSkill(SkillRequirement.Skill),
					SkillRequirement.Skill.GetDisplayName());
			}

			// An empty result means no reason was found; food types and a null character are not
			// checked here.
			return string.Empty;
		}

		/// @brief Gets the number of uses remaining.
		/// @return The usage total adjusted by current usage.
		public int UsesRemaining
		{
			get { return UsageCount - UsageCounter; }
		}

		/// @brief Calculates the level of a scroll the player can use based on his skill.
		/// @return The maximum usable scroll level.
		public static int GetMaxUsableScrollLevel(int skill)
		{
			// Integer division rounds down: a skill of 7 gives level 3.
			return skill / 2;
		}

		public void SetUpAbility(GameObject caster)
		{
			m_ability.Owner = caster;
		}

		/** @brief Updates the remaining uses, discarding if needed.
		 * @return Whether the item was able to be discarded correctly.
		 * Blocked from calling on Consumables that are being used when they don't exist in inventory by checking location != dragged */
		public bool ExpendUse(GameObject caster)
		{
			// On the last per-item use the item itself is removed. Otherwise one instance is split
			// off, its counter is increased, and it is restacked.
			if (UsageType == ConsumableUsageType.Fixed
			&& UsageCounter + 1 >= UsageCount)
			{
				// A dragged item sits in no inventory, so it is destroyed through the global
				// inventory UI.
				if (Location == ItemLocation.Dragged)
				{
					UI.UIGlobalInventory inventory = UI.UIGlobalInventory.Instance;
					inventory.DestroyItem(this, 1);
				}
				else if (StoredInventory.IsNotNullGeneric())
				{
					DestroyOne();
				}

				if (AnalyticsManager.Instance != null)
					AnalyticsManager.Instance.ItemUsed(this, caster);
			}
			else
			{
				Consumable remaining = UnstackInstance() as Consumable;
				if (remaining != null)
				{
					++remaining.UsageCounter;
					RestackInstance(remaining);
				}
				else // item couldn't not be restacked so it probably doesn't exist in an inventory
				{
					// False means the use could not be recorded; the caller should not treat it as
					// spent.
					return false;
				}
			}

			if (ConsumableType == GameData.ConsumableType.Trap
			&& PartyManager.Instance.IsActivePartyMember(caster)
			&& AchievementTracker.Instance)
			{
				AchievementTracker.Instance.IncrementTrackedStat(Game.GameData.TrackedAchievementStat.NumTrapItemsUsed);
			}

			return true;
		}

		public void SetTrigger(GameObject userObject)
		{
			if (m_pickpocketAbility != null)
			{
				m_pickpocketAbility.Owner = userObject;
				// Starts the countdown that Update checks; the pickpocket ability fires when it
				// runs out.
				m_triggerTimer = ConsumableGameData.Timer;
			}
		}

		public void StopTrigger()
		{
			// A timer of zero stops the Update countdown without firing.
			m_triggerTimer = 0;
		}

		///@cond INTERNAL
		/** Used to provide the item effects for a stat block using proper 5e language. */
		public override StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			if (Ability != null)
			{
				stringEffects = Ability.GetStatBlockEffects(stringEffects, owner);
			}

			return stringEffects;
		}
		///@endcond INTERNAL

		///@cond INTERNAL
		/** Used to rebuild quest item list */
		public override void PostLoad()
		{
			base.PostLoad();

			// Destroyed items stay out of the consumable tracking list.
			if (Location == ItemLocation.Destroyed)
				return; // destroyed so no need to track it

			ItemManager.TrackConsumable(this);
		}

		///@endcond INTERNAL
		public static readonly Guid TypeID = new Guid("44065611-64e0-49fa-a6bb-f61ccb1158fc");
	}
}
