/*
 * Holds a character's starting overrides, its event hooks and its runtime fields, and saves and
 * restores the part of its state that lives in a shared PersistentData object. Most saved values
 * are wrapper properties that read and write m_persistentCharacterStats, so Save, SaveJson and the
 * LoadVersion methods work on that object directly. Save writes a fixed binary layout that
 * LoadVersion2 reads back in the same order. Load picks the reader from the version number it is
 * given. Static debug switches are kept in PlayerPrefs, and the player level cap comes from a
 * beta-mode check or the global game settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;
using Onyx;
using Game.GameData;
using FriendlynessType = Game.GameData.SpeakerGameData.FriendlynessType;
using System.Linq;

namespace Game
{
	[Serializable]
	[ScriptEventType(ScriptEvent.ScriptEvents.OnScriptStatusEffectApplied)]
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		/// <summary>
		/// Set by Load to the version it was given; NonSerialized keeps Unity from storing it with
		/// the component.
		/// </summary>
		[NonSerialized] private int m_loadVersion;
		/// <summary>
		/// Load only handles versions 1 and 2, so raising this constant needs a new case in Load's
		/// switch and a matching reader.
		/// </summary>
		public const int SaveVersion = 2;
		public virtual System.Guid GetTypeID()
		{
			return TypeID;
		}
		
		/// <summary>
		/// Whatever this returns must remain a version that Load's switch accepts, or loading will
		/// throw.
		/// </summary>
		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}
		
		// Starting Overrides
		[FormerlySerializedAs("OverrideLevel")]
		[Tooltip("If non-zero, this overrides the Game Data Level")]
		[Range(0, 20)]
		public int OverrideStartingLevel;
		
		/// <summary>
		/// Race.None is the default and means no override, so the game data race is used.
		/// </summary>
		[Tooltip("If not None, the character's race will be this, not the Game Data Race")]
		[FormerlySerializedAs("OverrideRace")]
		public Race OverrideStartingRace = Race.None;
		
		/// <summary>
		/// Neuter is the default and counts as no override, so Neuter itself can never be forced
		/// through this field.
		/// </summary>
		[FormerlySerializedAs("OverrideGender")]
		[Tooltip("If Male or Female, the character's gender will be this, not the Game Data gender")]
		public Gender OverrideStartingGender = Gender.Neuter;
		
		[FormerlySerializedAs("OverrideSubrace")]
		[Tooltip("If not None, the character's subrace will be this, not the Game Data Subrace")]
		public Subrace OverrideStartingSubrace = Subrace.None;
		
		/// <summary>
		/// Hidden from the inspector and null by default, unlike the reference-based
		/// OverrideStartingSpeaker below, which can be set per instance in the editor.
		/// </summary>
		[HideInInspector]
		public SpeakerGameData OverrideStartingSpeakerData = null;
		
		[Tooltip("If set, will override the character's speaker on the Game Data. Useful for setting different speaker on an instance (for chatter).")]
		public SpeakerGameDataReference OverrideStartingSpeaker = new SpeakerGameDataReference();
		
		/// <summary>
		/// ExposedGameDataValues names the fields of the referenced game data to show alongside
		/// this reference.
		/// </summary>
		[Tooltip("The GameData object this creature will pull its stats from.")]
		[ExposedGameDataValues ("Race", "Subrace", "Gender", "CreatureTypeGD", "BaseClassLevel", "CharacterProgressionTable", "Speaker")]
		public CharacterStatsGameDataReference CharacterStatsData = new CharacterStatsGameDataReference();
		
		[Tooltip("If set, will override the character's display string id on the Game Data. Useful for setting a different name on an instance.")]
		public DatabaseString OverrideStartingDisplayName = new DatabaseString(StringTableType.Characters);
		/// <summary>
		/// Backing store for every value that Save and Load handle; the private and public wrapper
		/// properties in this class read and write straight through it.
		/// </summary>
		[HideInInspector]
		private PersistentData m_persistentCharacterStats = new PersistentData();
		

		
		
		// #################################################
		#region Events
		// #################################################
		
		public static event EventHandler		OnRoundStart;
		/// <summary>
		/// OnRoundStart above is static and shared by every CharacterStats, but these events are
		/// raised per character instance.
		/// </summary>
		public event EventHandler				OnInitialized;
		public event AbilityEventHandler		OnActivationStarted;
		public event CombatEventHandler			OnAttackStarted;
		public event CombatEventHandler			OnProcessingAttack;
		public event CombatEventHandler			OnAttackEnded;
		public event CombatEventHandler			OnDamageApplied;
		public event CombatEventHandler			OnDealtDamage;
		public event CombatEventHandler			OnTookDamage;
		public event CombatEventHandler			OnHealApplied;
		public event CombatEventHandler			OnHealed;
		public event CombatEventHandler			OnHealed_NotifyOnly;
		public event CombatEventHandler			OnDeath;
		public event CombatEventHandler			OnDefenseCheck;
		public event CombatEventHandler			OnInterrupted;
		public event CombatEventHandler			OnStatusEffectAdded;
		public event CombatEventHandler			OnAttackResolved;
		
		/// <summary>
		/// Reports the defense used against an attack and its adjusted value, with both the
		/// attacker and the target objects.
		/// </summary>
		public delegate void DefenseEvent(GameObject attacker, GameObject target, DefenseType defenseType, AdjustedValue defenseAV);
		public event DefenseEvent				OnDefenseResult;
		
		public event CombatEventHandler			OnProcessingIncomingAttack;
		public event CombatEventHandler			OnProcessingAttackOnSelf;
		public event CombatEventHandler			OnIncomingAttackAvoided;
		public event CombatEventHandler			OnIncomingAttackResolved;
		
		public event EventHandler				OnStealthed;
		public event EventHandler				OnDetected;
		public event EventHandler				OnInvisibilityEnabled;
		public event EventHandler				OnInvisibilityDisabled;
		public event EventHandler				OnFlourish;
		public event AbilityEventHandler		OnGrimoireAvailable;
		
		#endregion Events
		// #################################################
		
		
		
		// #################################################
		#region Character Stat Data
		// #################################################
		
		#region Character Level Info
		public int Level
		{
			// Level reads and writes the persistent store, so it survives save and load without a
			// separate field.
			get { return m_persistentCharacterStats.Level; }
			set { m_persistentCharacterStats.Level = value; }
		}
		
		// Used to determine if we have leveled up
		private int m_notifiedLevel { get { return m_persistentCharacterStats.m_notifiedLevel; } set { m_persistentCharacterStats.m_notifiedLevel = value; } }
		/// <summary>
		/// Experience and fatigue are private views onto the persistent store; Save writes them
		/// first, right after each other.
		/// </summary>
		private int m_experience { get { return m_persistentCharacterStats.m_experience; } set { m_persistentCharacterStats.m_experience = value; } }
		private float m_fatigueAccrued { get { return m_persistentCharacterStats.m_fatigueAccrued; } set { m_persistentCharacterStats.m_fatigueAccrued = value; } }
		#endregion
		/// <summary>
		/// Not part of the persistent store, so Save does not write it, unlike m_notifiedLevel.
		/// </summary>
		private float m_notifyLevelUpAt;
		
		protected Mover m_mover;
		protected Equipment m_equipment;
		protected ScaledContent m_scaledContent;
		protected AIController m_aiController;
		protected Health m_health;
		
		private ReadOnlyCollection<GenericTalentGameData> m_talentsReadonly;
		
		// #################################################
		#region Character Class Info
		// #################################################
		
		protected Dictionary<CharacterClass, CharacterClassLevelData> m_allClassLevelData = new Dictionary<CharacterClass, CharacterClassLevelData>(12);
		
		/// <summary>
		/// Keyed by character class with room for 12 entries at the start; this map is not written
		/// by Save.
		/// </summary>
		protected Dictionary<Game.GameData.CharacterClass, int> m_classAbilityPoolPointsUsed = new Dictionary<CharacterClass, int>(12);
		// Max health that this characterstats obtains from class levels
		private AdjustedValue m_baseMaxHealthFromClass = 1f;
		/// <summary>
		/// Starts true, so the 1f starting value of m_baseMaxHealthFromClass is marked stale from
		/// the start.
		/// </summary>
		private bool m_baseMaxHealthFromClassDirty = true;		// are base max health from class levels dirty?
		protected int m_classTitleStringID;
		/// <summary>
		/// OnClassChanged is readonly, but the other OnyxEvent fields here are not readonly and can
		/// be replaced by other code.
		/// </summary>
		public readonly Onyx.OnyxEvent<CharacterStats> OnClassChanged = new Onyx.OnyxEvent<CharacterStats>();
		public Onyx.OnyxEvent<GameObject, RestEventArgs> OnResting = new Onyx.OnyxEvent<GameObject, RestEventArgs>();
		public Onyx.OnyxEvent<Game.GameData.CharacterClass> OnPowerPoolChanged = new Onyx.OnyxEvent<Game.GameData.CharacterClass>();
		public Onyx.OnyxEvent<Game.GameData.CharacterClass, int> OnSpellcastsChanged = new Onyx.OnyxEvent<Game.GameData.CharacterClass, int>();
		public Onyx.OnyxEvent<GameObject, StatusEffectInstance> OnCausedStatusEffect = new Onyx.OnyxEvent<GameObject, StatusEffectInstance>();
		
		#endregion Character Class Info
		// #################################################
		
		#region Status Effect Manager Access
		
		private StatusEffectManager m_statusEffectManager;
		
		#endregion Status Effect Manager Access
		
		// #################################################
		#region Status Effect Enablers
		// #################################################
		
		public bool EvadeEverything
		{
			// Stored in the persistent data and written by both Save and SaveJson.
			get { return m_persistentCharacterStats.EvadeEverything; }
			set { m_persistentCharacterStats.EvadeEverything = value; }
		}
		
		#endregion Status Effect Enablers
		// #################################################
		
		
		// #################################################
		#region Spell Slots
		// #################################################
		
		public Dictionary<CharacterClass, int[]>	m_spellCastCounts =	DictionaryHelper.CreateWithEnumKey< CharacterClass, int[] >(12);
		
		#endregion Spell Slots
		// #################################################
		

		// #################################################
		#region Defenses And Armor Ratings
		// #################################################
		
		public BitArray DefensesKnown = new BitArray( 4 );
		/// <summary>
		/// DefensesKnown holds 4 flags and this holds 8; neither BitArray is written by Save.
		/// </summary>
		public BitArray ArmorRatingsKnown = new BitArray( 8 );

		#endregion Defenses And Armor Ratings
		// #################################################
		
		
		// #################################################
		// Combat system
		// #################################################
		
		private uint m_EquipmentLock = 0;
		/// <summary>
		/// Other CharacterStats currently counted as flanking this one; this list is not saved.
		/// </summary>
		private List<CharacterStats> m_flankers = new List<CharacterStats>();
		
		private AttackBase m_primaryUnarmedAttack;
		private AttackBase m_secondaryUnarmedAttack;
		private AttackBase m_recoveringFromAttack;
		private AbilityList m_abilityList;
		protected int m_empowerUsedPerEncounterCount = 0; // Track how many times a character has used an Empower ability this encounter 
		

		/// <summary>
		/// Both flanking events carry two GameObjects.
		/// </summary>
		public Onyx.OnyxEvent<UnityEngine.GameObject, UnityEngine.GameObject> OnBeginFlanking = new Onyx.OnyxEvent<UnityEngine.GameObject, UnityEngine.GameObject>();
		public Onyx.OnyxEvent<UnityEngine.GameObject, UnityEngine.GameObject> OnEndFlanking = new Onyx.OnyxEvent<UnityEngine.GameObject, UnityEngine.GameObject>();
		
		
		#region Time Knowledge
		
		// Do we have detect? Detect lingering after invisible state ends
		private float m_detectTimer { get { return m_persistentCharacterStats.m_detectTimer; } set { m_persistentCharacterStats.m_detectTimer = value; } }
		/// <summary>
		/// Invisibility state and linger timing are plain fields, so only m_detectTimer among them
		/// is saved.
		/// </summary>
		private int m_invisState;
		#endregion
		
		// #################################################
		// Timers
		// #################################################
		
		#region Recovery
		public float RecoveryTimer { get { return m_persistentCharacterStats.RecoveryTimer; } set { m_persistentCharacterStats.RecoveryTimer = value; } }
		private float m_totalRecoveryTime;						// total recovery time of the last ability we used.
		/// <summary>
		/// Saved along with RecoveryTimer; m_totalRecoveryTime above is not saved.
		/// </summary>
		public float CurrentGrimoireCooldown { get { return m_persistentCharacterStats.CurrentGrimoireCooldown; } set { m_persistentCharacterStats.CurrentGrimoireCooldown = value; } }
		
		/// <summary>
		/// The weapon switch and interrupt timers are plain fields and start again from zero on
		/// each new instance.
		/// </summary>
		private float m_weaponSwitchingTimer;
		private float m_interruptTimer;
		#endregion
		
		private bool m_initialized;
		private float m_perEncounterResetTimer;
		
		
		// ModalCooldownTimers time is also saved/loaded with client game data.
		private Dictionary<ModalGroupGameData, float> ModalCooldownTimers { get { return m_persistentCharacterStats.ModalCooldownTimers; } set { m_persistentCharacterStats.ModalCooldownTimers = value; } }
		/// <summary>
		/// Talents are saved as a count followed by each talent's Guid, and they are resolved back
		/// to game data on load.
		/// </summary>
		protected List<GenericTalentGameData> m_talents { get { return m_persistentCharacterStats.m_talents; } set { m_persistentCharacterStats.m_talents = value; } }
		
		// EmpowerPointsUsed is an OnyxInt to allow safer save/load.
		private OnyxInt EmpowerPointsUsed { get { return m_persistentCharacterStats.EmpowerPointsUsed; } set { m_persistentCharacterStats.EmpowerPointsUsed = value; } }
		
		// AI helpers
		private float m_idleTimer;
		
		/// <summary>
		/// All of these caches start at -1 and none is saved, so every new instance starts with
		/// these values.
		/// </summary>
		private float m_cachedMaxHealth = -1.0f;
		private float m_cachedMaxHealthNoInjuries = -1.0f;
		private int m_cachedEngageableCount = -1;
		private int m_cachedPauseRecovery = -1;
		private int m_cachedDisableModalAbilities = -1;
		private int m_cachedHideHealth = -1;
		
		// Cached attacker object to hit roll value
		public int AttackerToHitRollOverride { get { return m_persistentCharacterStats.AttackerToHitRollOverride; } set { m_persistentCharacterStats.AttackerToHitRollOverride = value; } }
		
		// Timer keeps track of how long we've stayed invisible for,
		// used to "linger" detection for a bit after invisibility fails.
		private float m_invisibleLingerDuration;
		
		/// <summary>
		/// Null by default and kept outside the persistent store.
		/// </summary>
		private RaceGameData m_overrideRaceData = null;

		// ##############################################
		public readonly OnyxEvent<CombatEventArgs> OnPreAttackRollCalculated = new OnyxEvent<CombatEventArgs>();
		/// <summary>
		/// OnAttackRollCalculated also passes the CharacterStats that raised it, while the
		/// pre-calculation events pass only the CombatEventArgs.
		/// </summary>
		public readonly OnyxEvent<CharacterStats, CombatEventArgs> OnAttackRollCalculated = new OnyxEvent<CharacterStats, CombatEventArgs>();
		public OnyxEvent<CombatEventArgs> OnPreIncomingAttackRollCalculated = new OnyxEvent<CombatEventArgs>();
		// ##############################################
		
		
		#endregion Character Stat Data
		
		#region Cached Health Stuff
		private Dictionary<int, float> m_trapCooldownTimers = new Dictionary<int, float>();
		private bool m_hasChangeFormEffect;
		#endregion
		
		/// <summary>
		/// Saved as the last plain value before the modal cooldown block in both Save and SaveJson.
		/// </summary>
		private bool m_hasStartingAbilities { get { return m_persistentCharacterStats.m_hasStartingAbilities; } set { m_persistentCharacterStats.m_hasStartingAbilities = value; } }

		/// <summary>
		/// Always true here; a derived class can override it to take part in saving differently.
		/// </summary>
		public virtual bool ShouldSave() { return true; }
		
		/// <summary>
		/// The binary layout has no field names, so every value must be written in exactly the
		/// order LoadVersion2 reads it: experience, level, notified level, fatigue, evade flag,
		/// roll override, grimoire cooldown, detect timer, recovery timer, starting-abilities flag,
		/// modal timers, talents, then the OnyxInt.
		/// </summary>
		public virtual void Save( System.IO.BinaryWriter writer )
		{
			PersistentUtils.WriteInt( writer, m_persistentCharacterStats.m_experience);
			PersistentUtils.WriteInt( writer, m_persistentCharacterStats.Level);
			PersistentUtils.WriteInt( writer, m_persistentCharacterStats.m_notifiedLevel);
			
			PersistentUtils.WriteFloat( writer, m_persistentCharacterStats.m_fatigueAccrued);
			
			PersistentUtils.WriteBool( writer, m_persistentCharacterStats.EvadeEverything );
			PersistentUtils.WriteInt( writer, m_persistentCharacterStats.AttackerToHitRollOverride );
			
			PersistentUtils.WriteFloat( writer, m_persistentCharacterStats.CurrentGrimoireCooldown );
			
			PersistentUtils.WriteFloat( writer, m_persistentCharacterStats.m_detectTimer );
			
			PersistentUtils.WriteFloat( writer, m_persistentCharacterStats.RecoveryTimer );
			
			PersistentUtils.WriteBool( writer, m_persistentCharacterStats.m_hasStartingAbilities );
			
			// Writes the count, then every key, then every value, as two separate blocks; this
			// relies on Dictionary enumerating Keys and Values in the same order, which holds
			// while the dictionary is not changed.
			PersistentUtils.WriteInt( writer, m_persistentCharacterStats.ModalCooldownTimers.Count );
			foreach ( ModalGroupGameData data in this.ModalCooldownTimers.Keys )
			{
				// Only the group's ID is written; on load it is turned back into game data through
				// ResourceManager.
				PersistentUtils.WriteGuid( writer, data.ID );
			}
			foreach ( float value in this.ModalCooldownTimers.Values )
			{
				PersistentUtils.WriteFloat( writer, value );
			}
			
			PersistentUtils.WriteInt( writer, m_persistentCharacterStats.m_talents.Count );
			for ( int i = 0; i < m_persistentCharacterStats.m_talents.Count; i++ )
			{
				PersistentUtils.WriteGuid( writer, m_persistentCharacterStats.m_talents[i].ID );
			}
			
			// Write out the version of the OnyxInt class
			PersistentUtils.WriteInt(writer, m_persistentCharacterStats.EmpowerPointsUsed.GetSaveVersion());
			// The OnyxInt's version goes first so the loader can pass it to OnyxInt.Load; PreSave
			// runs before Save.
			m_persistentCharacterStats.EmpowerPointsUsed.PreSave();
			m_persistentCharacterStats.EmpowerPointsUsed.Save(writer);
		}

		/// <summary>
		/// Writes the same values as the binary Save, but as named JSON entries separated by
		/// WriteJsonComma. No comma follows the OnyxInt output, which comes last.
		/// </summary>
		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonInt(writer, "m_experience", m_persistentCharacterStats.m_experience);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Level", m_persistentCharacterStats.Level);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "m_notifiedLevel", m_persistentCharacterStats.m_notifiedLevel);
			PersistentUtils.WriteJsonComma(writer);
			
			PersistentUtils.WriteJsonFloat(writer, "m_fatigueAccrued", m_persistentCharacterStats.m_fatigueAccrued);
			PersistentUtils.WriteJsonComma(writer);
			
			PersistentUtils.WriteJsonBool(writer, "EvadeEverything", m_persistentCharacterStats.EvadeEverything);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "AttackerToHitRollOverride", m_persistentCharacterStats.AttackerToHitRollOverride);
			PersistentUtils.WriteJsonComma(writer);
			
			PersistentUtils.WriteJsonFloat(writer, "CurrentGrimoireCooldown", m_persistentCharacterStats.CurrentGrimoireCooldown);
			PersistentUtils.WriteJsonComma(writer);
			
			PersistentUtils.WriteJsonFloat(writer, "m_detectTimer", m_persistentCharacterStats.m_detectTimer);
			PersistentUtils.WriteJsonComma(writer);
			
			PersistentUtils.WriteJsonFloat(writer, "RecoveryTimer", m_persistentCharacterStats.RecoveryTimer);
			PersistentUtils.WriteJsonComma(writer);
			
			PersistentUtils.WriteJsonBool(writer, "m_hasStartingAbilities", m_persistentCharacterStats.m_hasStartingAbilities);
			PersistentUtils.WriteJsonComma(writer);
			
			// Json dictionays cannot have non-primitive keys.
			// ModalGroupGameData can bet set as the key because that is an ID.
			PersistentUtils.WriteJsonArrayBegin(writer, "ModalCooldownTimers");
			// Puts a comma before every entry except the first; with three modal groups this
			// writes two commas.
			bool first = true;
			foreach (ModalGroupGameData data in this.ModalCooldownTimers.Keys)
			{
				if (first) {
					first = false;
				}
				else {
					PersistentUtils.WriteJsonComma(writer);
				}
				
				// Each entry pairs the group's ID with the timer's ToString text, since JSON keys
				// must be primitive.
				PersistentUtils.WriteJsonKeyValuePair(writer, data.ID, ModalCooldownTimers[data].ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);

			
			PersistentUtils.WriteJsonArrayBegin(writer, "m_talents");
			for ( int i = 0; i < m_persistentCharacterStats.m_talents.Count; i++ )
			{
				// Same comma pattern as above: with talents at index 0, 1 and 2, commas go before
				// 1 and 2 only.
				if (i != 0) {
					PersistentUtils.WriteJsonComma(writer);
				}
				
				PersistentUtils.WriteJsonArrayValue(writer, m_persistentCharacterStats.m_talents[i].ID.ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			// This trailing comma separates the talent array from whatever the OnyxInt's SaveJson
			// writes next.
			PersistentUtils.WriteJsonComma(writer);

			
			// Unlike the binary Save, no OnyxInt version number is written ahead of its data here.
			m_persistentCharacterStats.EmpowerPointsUsed.PreSave();
			m_persistentCharacterStats.EmpowerPointsUsed.SaveJson(writer);
		}

		/// <summary>
		/// Any version other than 1 or 2 throws; a version of 3, for example, reaches the default
		/// case. Registration happens before the switch, so it still takes place when the version
		/// is rejected.
		/// </summary>
		public virtual void Load(System.IO.BinaryReader reader, int version)
		{
			m_loadVersion = version;
			
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			
			switch (m_loadVersion) 
			{
			case 2: LoadVersion2(reader); break;
			case 1: LoadVersion1(reader); break;
			default: throw new Exception("Invalid version number " + version + " passed into CharacterStats.");
			}
		}

		public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}
		
		/// <summary>
		/// Reads the fields in exactly the order Save writes them.
		/// </summary>
		private void LoadVersion2(System.IO.BinaryReader reader)
		{
			m_persistentCharacterStats.m_experience = PersistentUtils.ReadInt(reader);
			m_persistentCharacterStats.Level = PersistentUtils.ReadInt(reader);
			m_persistentCharacterStats.m_notifiedLevel = PersistentUtils.ReadInt(reader);
			
			m_persistentCharacterStats.m_fatigueAccrued = PersistentUtils.ReadFloat(reader);
		
			m_persistentCharacterStats.EvadeEverything = PersistentUtils.ReadBool(reader);
			m_persistentCharacterStats.AttackerToHitRollOverride = PersistentUtils.ReadInt(reader);
			
			m_persistentCharacterStats.CurrentGrimoireCooldown = PersistentUtils.ReadFloat(reader);

			m_persistentCharacterStats.m_detectTimer = PersistentUtils.ReadFloat(reader);
			
			m_persistentCharacterStats.RecoveryTimer = PersistentUtils.ReadFloat(reader);
			m_persistentCharacterStats.m_hasStartingAbilities = PersistentUtils.ReadBool(reader);
			// Clearing first means the loaded timers replace any existing ones instead of being
			// merged with them.
			this.ModalCooldownTimers.Clear();
			int count = PersistentUtils.ReadInt(reader);
			List<ModalGroupGameData> tempModals = new List<ModalGroupGameData> ();
			for ( int i = 0; i < count; i++ )
			{
				// A Guid that resolves to no ModalGroupGameData gives null, which is then swapped
				// for ModalGroupGameData.Empty, because a null Dictionary key would throw when the
				// timers are stored.
				tempModals.Add(ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as ModalGroupGameData);
				if (tempModals[i] == null) tempModals[i] = ModalGroupGameData.Empty;
			}
			
			// The timers are read only after all the Guids, to match Save's separate key and value
			// blocks.
			List <float> tempTimers = new List<float> ();
			for ( int i = 0; i < count; i++ )
			{
				tempTimers.Add(PersistentUtils.ReadFloat( reader ));
			}
			
			for (int i = 0; i < count; i++)
			{
				// Assigning through the indexer overwrites instead of throwing on duplicates. If
				// two Guids both fail to resolve, both become Empty and the second timer replaces
				// the first.
				ModalCooldownTimers[tempModals[i]] = tempTimers[i];
			}
			// Unresolved talents are stored as GenericTalentGameData.Empty and stay in the list,
			// so the count matches what was saved.
			m_talents.Clear();
			count = PersistentUtils.ReadInt( reader );
			for ( int i = 0; i < count; i++ )
			{
				m_persistentCharacterStats.m_talents.Add(ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as GenericTalentGameData);
				if (m_persistentCharacterStats.m_talents[i] == null) m_persistentCharacterStats.m_talents[i] = GenericTalentGameData.Empty;
			}
			
			// Read in the version of the Save/Load Data for this OnyxInt.
			int m_PPVersion = PersistentUtils.ReadInt(reader);
			// Load the OnyxInt as it is at an expected point
			m_persistentCharacterStats.EmpowerPointsUsed.Load(reader, m_PPVersion);
		}
		
		/// <summary>
		/// Version 1 matches version 2 up to the talents. After them come a class-points block and
		/// an IntArray block, which are read only to move past their bytes, and then the OnyxInt.
		/// </summary>
		private void LoadVersion1(System.IO.BinaryReader reader)
		{
			m_persistentCharacterStats.m_experience = PersistentUtils.ReadInt(reader);
			m_persistentCharacterStats.Level = PersistentUtils.ReadInt(reader);
			m_persistentCharacterStats.m_notifiedLevel = PersistentUtils.ReadInt(reader);
			
			m_persistentCharacterStats.m_fatigueAccrued = PersistentUtils.ReadFloat(reader);
			
			m_persistentCharacterStats.EvadeEverything = PersistentUtils.ReadBool(reader);
			m_persistentCharacterStats.AttackerToHitRollOverride = PersistentUtils.ReadInt(reader);
			
			m_persistentCharacterStats.CurrentGrimoireCooldown = PersistentUtils.ReadFloat(reader);
			
			m_persistentCharacterStats.m_detectTimer = PersistentUtils.ReadFloat(reader);
			
			m_persistentCharacterStats.RecoveryTimer = PersistentUtils.ReadFloat(reader);
			
			m_persistentCharacterStats.m_hasStartingAbilities = PersistentUtils.ReadBool(reader);
			
			this.ModalCooldownTimers.Clear();
			int modalCD_count = PersistentUtils.ReadInt ( reader );
			List<ModalGroupGameData> tempModalList = new List<ModalGroupGameData> ();
			for ( int i = 0; i < modalCD_count; i++ )
			{
				tempModalList.Add ( 
					ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as ModalGroupGameData 
				);
				if ( tempModalList[i] == null ) tempModalList[i] = ModalGroupGameData.Empty;
			}
			
			List <float> tempTimers = new List<float> ();
			for ( int i = 0; i < modalCD_count; i++ )
			{
				tempTimers.Add (PersistentUtils.ReadFloat ( reader ) );
			}
			
			for ( int i = 0; i < modalCD_count; i++ )
			{
				this.ModalCooldownTimers[ tempModalList[i] ] = tempTimers[i];
			}
			
			m_talents.Clear();
			int num_talents_count = PersistentUtils.ReadInt( reader );
			for ( int i = 0; i < num_talents_count; i++ )
			{
				m_persistentCharacterStats.m_talents.Add( 
					ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as GenericTalentGameData 
				);
				if (m_persistentCharacterStats.m_talents[i] == null) m_persistentCharacterStats.m_talents[i] = GenericTalentGameData.Empty;
			}
			
			// Each entry is a CharacterClass enum followed by an int; both are read and then
			// dropped, so none of this data is restored.
			int num_classesPoints_count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < num_classesPoints_count; ++i)
			{
				PersistentUtils.ReadEnum(reader, typeof(CharacterClass));
				PersistentUtils.ReadInt(reader);
			}
			
			// Here we are trying to read the save data of an IntArray (abstract) and we don't know which derivertive (Power Point) type are we 
			// reading. The Guid is saved so that we can create right instance of PowerPoints during Load process.
			// Now read past the custom PP Pools if any.
			int intArrayCnt = PersistentUtils.ReadInt(reader);
			// Each entry starts with a bool. When it is true, a version and a type Guid follow,
			// and an instance of that type loads its own bytes so the reader moves past them. The
			// instance is then discarded. When it is false, nothing more is read for that entry.
			for (int i = 0; i < intArrayCnt; ++i)
			{
				bool isValid = PersistentUtils.ReadBool(reader);
				if (isValid)
				{
					int version = PersistentUtils.ReadInt(reader);
					Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
				IntArray array = Activator.CreateInstance(type) as IntArray;
				array.Load(reader, version);
				}
			}
			
			// Read in the version of the Save/Load Data for this OnyxInt.
			int m_PPVersion = PersistentUtils.ReadInt(reader);
			// Load the OnyxInt as it is at an expected point
			m_persistentCharacterStats.EmpowerPointsUsed.Load(reader, m_PPVersion);
		}
		
		
		/// <summary>
		/// Sets or clears only the Sticky bit, keeping the other flags, and stores the result
		/// through ActiveDebugFlags.
		/// </summary>
		public static bool DebugSticky
		{
			get { return ((ActiveDebugFlags & DebugFlags.Sticky) != 0); }
			set { if (value) ActiveDebugFlags |= DebugFlags.Sticky; else ActiveDebugFlags &= ~DebugFlags.Sticky; }
		}
		
		/// <summary>
		/// Every get and set goes through PlayerPrefs, so the flags carry over between sessions;
		/// 111 is returned when the key has never been set.
		/// </summary>
		public static DebugFlags ActiveDebugFlags {
			get {
				return (DebugFlags)PlayerPrefs.GetInt("DEBUG_CStatsDebugFlags", 111);
			}
			set {
				PlayerPrefs.SetInt("DEBUG_CStatsDebugFlags", (int)value);
			}
		}

		/// <summary>
		/// The tag under which UIDebug text for these stats is removed when DebugStats is turned
		/// off.
		/// </summary>
		public const string CharacterStatsDebugTag = "Character Stats Debug";
		
		public static bool DebugStats
		{
			get { return s_debugStats; }
			// Turning DebugStats off also removes any debug text shown under
			// CharacterStatsDebugTag; turning it on removes nothing.
			set
			{
				s_debugStats = value;
				if ( !value )
				{
					UIDebug.Instance.RemoveText( CharacterStatsDebugTag );
				}
			}
		}
		
		
		// #################################################
		#region Level Caps and Player Level Retrieval
		// #################################################
		
		public static int PlayerLevelCap
		{
			// Returns 9 in backer beta mode and the global BasePlayerLevelCap otherwise. This is
			// separate from the 0–20 range allowed for OverrideStartingLevel.
			get
			{
				if ( GameState.BackerBetaMode )
				{
					return 9;
				}
				else
				{
				    return GlobalGameSettingsGameData.Instance.BasePlayerLevelCap; 
				}
			}
		}
		#endregion Level Caps Retrieval
		// #################################################
	}
}
