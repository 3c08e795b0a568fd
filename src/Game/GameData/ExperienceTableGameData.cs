using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Global experience settings: level thresholds, quest weights, stored-experience percentages,
	/// bonus awards and per-category multipliers.
	/// </summary>
	public class ExperienceTableGameData : GameDataObject
	{
		public const string		DataTypeID = "ec27d4be-f7b2-429e-a919-cd4e12c8c2a5";		// This CANNOT be changed without breaking everything!
		public const string BundleName = "global";

		#region Properties and Fields

		// Only use this to access a non-binding empty instance
		// Be careful maintaining global state -- always turn off collision!
		static ExperienceTableGameData s_empty;
		public static ExperienceTableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					// Built on first access and then reused by every later caller.
					s_empty = new ExperienceTableGameData();
					s_empty.InitEmptyGameDataObject();
				}

				return s_empty;
			}
		}

		static ExperienceTableGameData s_instance;
		public static ExperienceTableGameData Instance
		{
			get
			{
				// Cached only once found. If no table is loaded, the lookup repeats on every
				// access and callers receive null.
				if (s_instance == null)
				{
					// Only the first table found is used. Any others are ignored.
					s_instance = ResourceManager.GetFirstGameDataObject<ExperienceTableGameData>();
				}

				return s_instance;
			}
		}

		public ExperienceTableComponent		ExperienceTableComponent	{ get; private set; }		// If this object has a ExperienceTableComponent, this field will access it.
		#endregion Properties and Fields

		public ExperienceStructure[]	ExperienceReference { get { return ExperienceTableComponent.ExperienceReference; } }							// The experience values as they relate to each level.
		public uint						MajorQuestWeight { get { return ExperienceTableComponent.MajorQuestWeight; } }									// The major quest weight in experience points.
		public uint						StandardQuestWeight { get { return ExperienceTableComponent.StandardQuestWeight; } }								// The standard quest weight in experience points.
		public uint						MinorQuestWeight { get { return ExperienceTableComponent.MinorQuestWeight; } }									// The minor quest weight in experience points.
		public int						StoredExperiencePercent { get { return ExperienceTableComponent.StoredExperiencePercent; } }						// The percentage of experience to save for later.
		public int						StoredExperienceHigherLevelPercent { get { return ExperienceTableComponent.StoredExperienceHigherLevelPercent; } }	// The percentage of experience to save for later for levels above the player's.
		public int						PartySizeBonusExperiencePercent { get { return ExperienceTableComponent.PartySizeBonusExperiencePercent; } }		// With a full party of NPCs with you, any experience gained will be increased by this value.
		public int						BestiaryExperience { get { return ExperienceTableComponent.BestiaryExperience; } }									// The flat experience value awarded for discovery of a creature.
		public int						MapExplorationExperience { get { return ExperienceTableComponent.MapExplorationExperience; } }						// The flat experience value awarded for the exploration of each map hex.
		public int						MapMarkerDiscoveryExperience { get { return ExperienceTableComponent.MapMarkerDiscoveryExperience; } }				// The flat experience value awarded for discovery of a marker on the map.
		public int						DisarmTrapExperienceModifier { get { return ExperienceTableComponent.DisarmTrapExperienceModifier; } }				// Awarded for disarming traps. This serves as a modifier, rather than an actual experience point reward.
		public int						PickLockExperienceModifier { get { return ExperienceTableComponent.PickLockExperienceModifier; } }					// Awarded for picking locks. This serves as a modifier, rather than an actual experience point reward.
		public float					QuestXPMultiplier { get { return ExperienceTableComponent.QuestXPMultiplier; } }
		public float					CombatXPMultiplier { get { return ExperienceTableComponent.CombatXPMultiplier; } }
		public float					ExplorationXPMultiplier { get { return ExperienceTableComponent.ExplorationXPMultiplier; } }
		public float					TrapLockXPMultiplier { get { return ExperienceTableComponent.TrapLockXPMultiplier; } }
		public ExperienceTableStructure[]	WorldMapEncounterExperience { get { return ExperienceTableComponent.WorldMapEncounterExperience; } }				// Serves as a way for the designer to specify the experience rewarded based on the world encounter ID.

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// Must run before any property below is read, because each one forwards to this
			// component.
			ExperienceTableComponent = GetComponent(typeof(ExperienceTableComponent)) as ExperienceTableComponent;
			
			//We might be in unmanaged mode, so our component-providing gameobject might not exist.
			if (ExperienceTableComponent == null)
			{
				// Falling back to the empty component keeps the forwarding properties from
				// dereferencing null.
				ExperienceTableComponent = Game.GameData.ExperienceTableComponent.Empty;
			}
		}
	}
}
