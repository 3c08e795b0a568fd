/*
 * Gathers the global rule settings from five components (character stats, combat, AI, general game
 * settings and weather) into one record and exposes each component value through a read-only
 * forwarding property. The class itself stores no setting values; every value lives in a
 * component. AssignComponentLinks must run before any forwarding property is read: it looks up
 * each component and substitutes that type's shared Empty instance when one is absent. Game code
 * reaches the record through Instance, which caches the first loaded record of this type, while
 * Empty supplies a placeholder record.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The global game rules record; the game reads it through Instance.
    /// </summary>
    public class GlobalGameSettingsGameData : GameDataObject
    {
        /// <summary>
        /// The constructor does no linking, so the component properties stay null until
        /// AssignComponentLinks runs.
        /// </summary>
        public GlobalGameSettingsGameData()
            : base()
        {
        }

        /// <summary>
        /// Backs Empty; it is null until Empty is first read.
        /// </summary>
        private static GlobalGameSettingsGameData s_empty;
        /// <summary>
        /// Created once on first access and shared by every caller, so all callers see the same
        /// placeholder object.
        /// </summary>
        public static GlobalGameSettingsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalGameSettingsGameData();
                    // Runs after the field is assigned but before it is returned, so a
                    // single-threaded caller always receives the initialised placeholder.
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Caches the lookup result; only a non-null result is kept, so once set it is never
        /// refreshed even if other records of this type load later.
        /// </summary>
        private static GlobalGameSettingsGameData s_instance;
        /// <summary>
        /// The first loaded record of this type; stays null (and is looked up again) until data is loaded.
        /// </summary>
        public static GlobalGameSettingsGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    // GetFirstGameDataObject picks one record by the resource manager's own
                    // ordering; with several records of this type, only that one is ever used.
                    s_instance = ResourceManager.GetFirstGameDataObject<GlobalGameSettingsGameData>();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Each of the five component properties is set only in AssignComponentLinks and afterwards
        /// holds either the record's own component or that type's Empty instance.
        /// </summary>
        public CharacterStatsSettingsComponent CharacterStatsSettingsComponent { get; private set; }
        public CombatSettingsComponent CombatSettingsComponent { get; private set; }
        public AISettingsComponent AISettingsComponent { get; private set; }
        public GlobalGameSettingsComponent GlobalGameSettingsComponent { get; private set; }
        public GlobalWeatherSettingsComponent GlobalWeatherSettingsComponent { get; private set; }

        /// <summary>
        /// These forwarders read the component on every call rather than copying at link time, so
        /// they report whatever component is currently linked; reading one before
        /// AssignComponentLinks dereferences a null component and throws NullReferenceException.
        /// </summary>
        public int BasePlayerLevelCap { get { return CharacterStatsSettingsComponent.BasePlayerLevelCap; } }
        public int MaxCharacterLevel { get { return CharacterStatsSettingsComponent.MaxCharacterLevel; } }
        public int AttributeAverage { get { return CharacterStatsSettingsComponent.AttributeAverage; } }
        public float MaxPerceptionDistance { get { return CharacterStatsSettingsComponent.MaxPerceptionDistance; } }
        public float MaxStealthRadius { get { return CharacterStatsSettingsComponent.MaxStealthRadius; } }
        /// <summary>
        /// Walk and run speeds for characters and for animal companions are separate settings; each
        /// forwards unchanged, with no fallback from one to the other.
        /// </summary>
        public float DefaultWalkSpeed { get { return CharacterStatsSettingsComponent.DefaultWalkSpeed; } }
        public float DefaultRunSpeed { get { return CharacterStatsSettingsComponent.DefaultRunSpeed; } }
        public float DefaultAnimalCompanionWalkSpeed { get { return CharacterStatsSettingsComponent.DefaultAnimalCompanionWalkSpeed; } }
        public float DefaultAnimalCompanionRunSpeed { get { return CharacterStatsSettingsComponent.DefaultAnimalCompanionRunSpeed; } }
        public float CombatHealthRechargeRate { get { return CharacterStatsSettingsComponent.CombatHealthRechargeRate; } }
        public float NormalHealthRechargeRate { get { return CharacterStatsSettingsComponent.NormalHealthRechargeRate; } }
        public float HealthRechargeDelay { get { return CharacterStatsSettingsComponent.HealthRechargeDelay; } }
        public float ModalRecoveryTime { get { return CharacterStatsSettingsComponent.ModalRecoveryTime; } }
        public float HitMultiplier { get { return CharacterStatsSettingsComponent.HitMultiplier; } }
        public RaceScaleData[] GlobalRaceScale { get { return CharacterStatsSettingsComponent.GlobalRaceScale; } }
        public int DefaultEnemiesToFlank { get { return CharacterStatsSettingsComponent.DefaultEnemiesToFlank; } }
        public float AttributeHealthMultiplier { get { return CharacterStatsSettingsComponent.AttributeHealthMultiplier; } }
        public int AttributeDefenseAdjustment { get { return CharacterStatsSettingsComponent.AttributeDefenseAdjustment; } }
        public int AttributeDeflectionAdjustment { get { return CharacterStatsSettingsComponent.AttributeDeflectionAdjustment; } }
        public int AttributeAccuracyAdjustment { get { return CharacterStatsSettingsComponent.AttributeAccuracyAdjustment; } }
        public float AttributeDamageMultiplier { get { return CharacterStatsSettingsComponent.AttributeDamageMultiplier; } }
        public float AttributeAttackSpeedMultiplier { get { return CharacterStatsSettingsComponent.AttributeAttackSpeedMultiplier; } }
        public float AttributeDurationMultiplier { get { return CharacterStatsSettingsComponent.AttributeDurationMultiplier; } }
        public float AttributeIncomingHostileEffectDuationMultiplier { get { return CharacterStatsSettingsComponent.AttributeIncomingHostileEffectDuationMultiplier; } }
        public float AttributeAreaMultiplier { get { return CharacterStatsSettingsComponent.AttributeAreaMultiplier; } }
        public float IngestibleDurationMultiplier { get { return CharacterStatsSettingsComponent.IngestibleDurationMultiplier; } }
        public int MaxAttributeScore { get { return CharacterStatsSettingsComponent.MaxAttributeScore; } }
        public int PersonalInventorySize { get { return CharacterStatsSettingsComponent.PersonalInventorySize; } }
        public int BaseQuickbarSize { get { return CharacterStatsSettingsComponent.BaseQuickbarSize; } }
        public int BaseWeaponSets { get { return CharacterStatsSettingsComponent.BaseWeaponSets; } }
        /// <summary>
        /// From here the forwarders read CombatSettingsComponent; each value is whatever that
        /// component parsed, or what its Empty instance holds when the record has none.
        /// </summary>
        public int MaxSpellLevel { get { return CombatSettingsComponent.MaxSpellLevel; } }
        /// <summary>
        /// The hit, graze and crit thresholds and the story-time crit threshold are plain integers
        /// from the combat component; no ordering between them is enforced here.
        /// </summary>
        public int MinimumRollToHit { get { return CombatSettingsComponent.MinimumRollToHit; } }
        public int MinimumRollToGraze { get { return CombatSettingsComponent.MinimumRollToGraze; } }
        public int MinimumRollToCrit { get { return CombatSettingsComponent.MinimumRollToCrit; } }
        public int StoryTimeMinimumRollToCrit { get { return CombatSettingsComponent.StoryTimeMinimumRollToCrit; } }
        public float GrazeDamageMult { get { return CombatSettingsComponent.GrazeDamageMult; } }
        public float CritDamageMult { get { return CombatSettingsComponent.CritDamageMult; } }
        public float CritPenetrationMult { get { return CombatSettingsComponent.CritPenetrationMult; } }
        public float NoPenetrationNotification { get { return CombatSettingsComponent.NoPenetrationNotification; } }
        public float StatusEffectDefaultPenetration { get { return CombatSettingsComponent.StatusEffectDefaultPenetration; } }
        public int DisengagementAccuracyBonus { get { return CombatSettingsComponent.DisengagementAccuracyBonus; } }
        public float DisengagementDamageBonus { get { return CombatSettingsComponent.DisengagementDamageBonus; } }
        public int DefensePerLevel { get { return CombatSettingsComponent.DefensePerLevel; } }
        public int AccuracyPerLevel { get { return CombatSettingsComponent.AccuracyPerLevel; } }
        public int SingleWeaponAccuracyBonus { get { return CombatSettingsComponent.SingleWeaponAccuracyBonus; } }
        public int EmpowerLevelBonus { get { return CombatSettingsComponent.EmpowerLevelBonus; } }
        /// <summary>
        /// EmpowerSelfVfx is a string passed through as stored; no lookup of it happens here.
        /// </summary>
        public string EmpowerSelfVfx { get { return CombatSettingsComponent.EmpowerSelfVfx; } }
        public float GlobalRecoveryMultiplier { get { return CombatSettingsComponent.GlobalRecoveryMultiplier; } }
        public float DualWeaponRecoveryMultiplier { get { return CombatSettingsComponent.DualWeaponRecoveryMultiplier; } }
        public float MovingRecoverySpeedMultiplier { get { return CombatSettingsComponent.MovingRecoverySpeedMultiplier; } }
        public float InterruptRecoveryTime { get { return CombatSettingsComponent.InterruptRecoveryTime; } }
        public float SwitchWeaponRecoveryTime { get { return CombatSettingsComponent.SwitchWeaponRecoveryTime; } }
        public float GrimoireCooldownTime { get { return CombatSettingsComponent.GrimoireCooldownTime; } }
        public float PostCombatRefreshTime { get { return CombatSettingsComponent.PostCombatRefreshTime; } }
        /// <summary>
        /// PenetrationRatio is a type nested in CombatSettingsComponent, which is why it is named
        /// through that class.
        /// </summary>
        public CombatSettingsComponent.PenetrationRatio[] PenetrationRatioMultipliers { get { return CombatSettingsComponent.PenetrationRatioMultipliers; } }
        /// <summary>
        /// AI timing and movement values come from AISettingsComponent.
        /// </summary>
        public float RetreatMinimumDistanceSq { get { return AISettingsComponent.RetreatMinimumDistanceSq; } }
        public float ActionReevaluationInterval { get { return AISettingsComponent.ActionReevaluationInterval; } }
        public float SearchTetherTime { get { return AISettingsComponent.SearchTetherTime; } }
        public float RetreatOutOfCombatTime { get { return AISettingsComponent.RetreatOutOfCombatTime; } }
        public float RequestHelpShoutInterval { get { return AISettingsComponent.RequestHelpShoutInterval; } }
        public float CowerInCombatDuration { get { return AISettingsComponent.CowerInCombatDuration; } }
        public float BlockingDoorMaxWaitDuration { get { return AISettingsComponent.BlockingDoorMaxWaitDuration; } }
        /// <summary>
        /// CombatMoveSpeedMultiplier comes from the AI component, not the combat one, so its data
        /// belongs with AISettingsComponent.
        /// </summary>
        public float CombatMoveSpeedMultiplier { get { return AISettingsComponent.CombatMoveSpeedMultiplier; } }
        public float CombatMoveSpeedMatchDistance { get { return AISettingsComponent.CombatMoveSpeedMatchDistance; } }
        /// <summary>
        /// These fifteen forward to GlobalGameSettingsComponent and share its names; inside this
        /// class the unqualified name GlobalGameSettingsComponent refers to the instance property,
        /// not the type.
        /// </summary>
        public float OffMeshAreaMaxHorizontalDistance { get { return GlobalGameSettingsComponent.OffMeshAreaMaxHorizontalDistance; } }
        public float OffMeshAreaMaxForwardDistance { get { return GlobalGameSettingsComponent.OffMeshAreaMaxForwardDistance; } }
        public float OffMeshAreaMaxDestinationOffset { get { return GlobalGameSettingsComponent.OffMeshAreaMaxDestinationOffset; } }
        public float StationaryOutOfCombatRotationRate { get { return GlobalGameSettingsComponent.StationaryOutOfCombatRotationRate; } }
        public float StationaryInCombatRotationRate { get { return GlobalGameSettingsComponent.StationaryInCombatRotationRate; } }
        public float MovingRotationRate { get { return GlobalGameSettingsComponent.MovingRotationRate; } }
        public float MovingSubtleRotationRate { get { return GlobalGameSettingsComponent.MovingSubtleRotationRate; } }
        public float MovingSubtleRotationThreshold { get { return GlobalGameSettingsComponent.MovingSubtleRotationThreshold; } }
        /// <summary>
        /// ShallowWaterSpeedMultiplier and the other values in this group are filled by
        /// GlobalGameSettingsComponent.Parse from JSON properties with exactly these names.
        /// </summary>
        public float ShallowWaterSpeedMultiplier { get { return GlobalGameSettingsComponent.ShallowWaterSpeedMultiplier; } }
        public float StealthLingerDuration { get { return GlobalGameSettingsComponent.StealthLingerDuration; } }
        public float PartyDefogRadius { get { return GlobalGameSettingsComponent.PartyDefogRadius; } }
        public float MinimumTimeBetweenTutorials { get { return GlobalGameSettingsComponent.MinimumTimeBetweenTutorials; } }
        public float ItemModCostMultiplier { get { return GlobalGameSettingsComponent.ItemModCostMultiplier; } }
        public float TwoHandedCostMultiplier { get { return GlobalGameSettingsComponent.TwoHandedCostMultiplier; } }
        public float AutomaticDoorCloseTime { get { return GlobalGameSettingsComponent.AutomaticDoorCloseTime; } }

        /// <summary>
        /// Weather values forward to GlobalWeatherSettingsComponent; CloudSettingsStruct and
        /// WindSettingsStruct are nested in that component's class, while the other weather types
        /// are not.
        /// </summary>
        public PrecipitationTypeSettingsStruct RainSettings { get { return GlobalWeatherSettingsComponent.RainSettings; } }
        public PrecipitationTypeSettingsStruct SnowSettings { get { return GlobalWeatherSettingsComponent.SnowSettings; } }
        public PrecipitationTypeSettingsStruct HailSettings { get { return GlobalWeatherSettingsComponent.HailSettings; } }
        public AirConditionTypeSettingsStruct FogSettings { get { return GlobalWeatherSettingsComponent.FogSettings; } }
        public AirConditionTypeSettingsStruct DustSettings { get { return GlobalWeatherSettingsComponent.DustSettings; } }
        public GlobalWeatherSettingsComponent.CloudSettingsStruct CloudSettings { get { return GlobalWeatherSettingsComponent.CloudSettings; } }
        public GlobalWeatherSettingsComponent.WindSettingsStruct WindSettings { get { return GlobalWeatherSettingsComponent.WindSettings; } }
        public WeatherStrengthTransitionSettingsStruct ColorLevelSettings { get { return GlobalWeatherSettingsComponent.ColorLevelSettings; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // Calls the base implementation first, then resolves each of this record's five
            // components in turn.
            base.AssignComponentLinks();

            // GetComponent is given a Type, and the as-cast turns a missing component, or one of
            // another type, into null, which the check below replaces.
            CharacterStatsSettingsComponent = GetComponent(typeof(CharacterStatsSettingsComponent)) as CharacterStatsSettingsComponent;
            if (CharacterStatsSettingsComponent == null)
            {
                // Qualifying with the namespace makes the static Empty on the component class
                // explicit, since the same name is also this class's property.
                CharacterStatsSettingsComponent = Game.GameData.CharacterStatsSettingsComponent.Empty;
            }

            // The same lookup and fallback repeats for each component; their order does not
            // matter, because none of these steps reads another component.
            CombatSettingsComponent = GetComponent(typeof(CombatSettingsComponent)) as CombatSettingsComponent;
            if (CombatSettingsComponent == null)
            {
                CombatSettingsComponent = Game.GameData.CombatSettingsComponent.Empty;
            }

            AISettingsComponent = GetComponent(typeof(AISettingsComponent)) as AISettingsComponent;
            if (AISettingsComponent == null)
            {
                AISettingsComponent = Game.GameData.AISettingsComponent.Empty;
            }

            GlobalGameSettingsComponent = GetComponent(typeof(GlobalGameSettingsComponent)) as GlobalGameSettingsComponent;
            if (GlobalGameSettingsComponent == null)
            {
                GlobalGameSettingsComponent = Game.GameData.GlobalGameSettingsComponent.Empty;
            }

            // Weather is resolved last; like the others, its fallback is that component type's own
            // Empty.
            GlobalWeatherSettingsComponent = GetComponent(typeof(GlobalWeatherSettingsComponent)) as GlobalWeatherSettingsComponent;
            if (GlobalWeatherSettingsComponent == null)
            {
                // Once this last fallback runs, the forwarding properties above can be read.
                GlobalWeatherSettingsComponent = Game.GameData.GlobalWeatherSettingsComponent.Empty;
            }
        }
    }
}
