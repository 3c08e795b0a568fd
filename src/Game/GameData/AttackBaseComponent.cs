/*
 * Holds the common settings of an attack record, filled in two passes. Parse reads numbers, flags,
 * enum values, nested structures and the GUIDs of other records from a JSON object.
 * UpdateReferences later turns those GUIDs into record objects through an IGameDataProvider. Parse
 * begins with InitEmptyComponent, so every list, nested structure and record reference is non-null
 * before any data is read, and UpdateReferences relies on that when it walks the ID lists without
 * null checks. A reference that does not resolve becomes its type's shared Empty record, or is
 * left out of its list.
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
    /// Parsed part of a AttackBase record: the values its record and references read.
    /// </summary>
    public class AttackBaseComponent : GameDataComponent
    {
        private static AttackBaseComponent s_empty;
        /// <summary>
        /// Created on first read and then returned to every caller. It is one object shared by
        /// every attack record lacking this component, so changing its lists or nested structures
        /// changes them for all of those records.
        /// </summary>
        public static AttackBaseComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackBaseComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackBaseComponent()
        {
        }

        /// <summary>
        /// Filled only by UpdateReferences from KeywordsIDs. Before that it holds the empty list
        /// set by InitEmptyComponent.
        /// </summary>
        public List<KeywordGameData> Keywords { get; private set; }
        public List<Guid> KeywordsIDs { get; private set; }
        public float AttackDistance { get; private set; }
        public float MinAttackDistance { get; private set; }
        /// <summary>
        /// Each record-valued property is paired with an ID property. Parse sets only the ID;
        /// UpdateReferences sets the record, falling back to that type's Empty.
        /// </summary>
        public AttackVariationGameData AttackVariation { get; private set; }
        public Guid AttackVariationID { get; private set; }
        public CastSpeedGameData CastSpeed { get; private set; }
        public Guid CastSpeedID { get; private set; }
        public RecoveryTimeGameData RecoveryTime { get; private set; }
        public Guid RecoveryTimeID { get; private set; }
        public float ImpactDelay { get; private set; }
        public AttackForcedTarget ForcedTarget { get; private set; }
        public TargetType AffectedTargetType { get; private set; }
        /// <summary>
        /// Nested structure that is parsed in place and whose own references are resolved during
        /// UpdateReferences.
        /// </summary>
        public PrerequisiteData AffectedTargetConditional { get; private set; }
        public DeathState AffectedTargetDeathState { get; private set; }
        public HostilityType HostilityOverride { get; private set; }
        public float PushDistance { get; private set; }
        public bool FaceTarget { get; private set; }
        public float AccuracyBonus { get; private set; }
        public float PenetrationRating { get; private set; }
        public DamageData DamageData { get; private set; }
        public bool RequiresHitObject { get; private set; }
        public List<KeywordGameData> StatusEffectKeywords { get; private set; }
        public List<Guid> StatusEffectKeywordsIDs { get; private set; }
        public List<StatusEffectGameData> StatusEffects { get; private set; }
        public List<Guid> StatusEffectsIDs { get; private set; }
        public bool RandomizeStatusEffect { get; private set; }
        public bool CanGraze { get; private set; }
        public bool CanCrit { get; private set; }
        public DefenseType DefendedBy { get; private set; }
        public DefenseType AfflictionsDefendedBy { get; private set; }
        public AfflictionModifier AfflictionApplicationModifier { get; private set; }
        public string SubstituteHitVisualEffect { get; private set; }
        /// <summary>
        /// InitEmptyComponent makes this a zero-length array, so the loop in UpdateReferences does
        /// nothing when the data has no VisualEffects.
        /// </summary>
        public AttackBaseVisualEffect[] VisualEffects { get; private set; }
        /// <summary>
        /// AttackOnImpact and ExtraAttack both point to other attack records, so one attack can
        /// lead into further attacks. When unresolved they hold AttackBaseGameData.Empty, never
        /// null.
        /// </summary>
        public AttackBaseGameData AttackOnImpact { get; private set; }
        public Guid AttackOnImpactID { get; private set; }
        public AttackBaseGameData ExtraAttack { get; private set; }
        public Guid ExtraAttackID { get; private set; }
        public EffectAttachType LaunchBone { get; private set; }
        public EffectAttachType HitBone { get; private set; }
        public ScreenShakeType OnHitShakeDuration { get; private set; }
        public ScreenShakeType OnHitShakeStrength { get; private set; }
        public NoiseLevelGameData NoiseLevel { get; private set; }
        public Guid NoiseLevelID { get; private set; }
        public bool AllReactNoise { get; private set; }
        public HitType InterruptsOn { get; private set; }
        public HitReactType InterruptType { get; private set; }
        public float TargetAngle { get; private set; }
        public bool ApplyOnceOnly { get; private set; }
        public bool PathsToTarget { get; private set; }
        public bool HideFromCombatLog { get; private set; }
        public bool DoesNotApplyDamage { get; private set; }
        public bool TreatAsWeapon { get; private set; }
        public BounceAttackData BounceData { get; private set; }

        /// <summary>
        /// Must run after Parse or InitEmptyComponent, because it reads every ID list, nested
        /// structure and the VisualEffects array without null checks. On a component where neither
        /// ran, KeywordsIDs is null and the first line throws.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // A new list replaces the old one, so a second call rebuilds the list instead of
            // appending to it. An ID that finds no record, or finds a record of another type, is
            // skipped. The list can therefore be shorter than KeywordsIDs: three IDs with one
            // unknown give two keywords, and positions no longer line up.
            Keywords = new List<KeywordGameData>(KeywordsIDs.Count);
            for (int i = 0; i < KeywordsIDs.Count; ++i)
            {
                KeywordGameData gameDataObject = gameDataManager.GetGameDataObject(KeywordsIDs[i]) as KeywordGameData;
                if (gameDataObject != null)
                {
                    Keywords.Add(gameDataObject);
                }
            }
            // The as cast also turns a record of the wrong type into null. A missing ID and a
            // mistyped one therefore both end up as AttackVariationGameData.Empty.
            AttackVariation = gameDataManager.GetGameDataObject(AttackVariationID) as AttackVariationGameData;
            if (AttackVariation == null)
            {
                AttackVariation = Game.GameData.AttackVariationGameData.Empty;
            }
            CastSpeed = gameDataManager.GetGameDataObject(CastSpeedID) as CastSpeedGameData;
            if (CastSpeed == null)
            {
                CastSpeed = Game.GameData.CastSpeedGameData.Empty;
            }
            RecoveryTime = gameDataManager.GetGameDataObject(RecoveryTimeID) as RecoveryTimeGameData;
            if (RecoveryTime == null)
            {
                RecoveryTime = Game.GameData.RecoveryTimeGameData.Empty;
            }
            // Nested structures resolve their own references through the same provider. Parse or
            // InitEmptyComponent guarantees that each one exists.
            AffectedTargetConditional.UpdateReferences(gameDataManager);
            DamageData.UpdateReferences(gameDataManager);
            // Same rule as Keywords: unresolved or mistyped IDs are dropped, not replaced.
            StatusEffectKeywords = new List<KeywordGameData>(StatusEffectKeywordsIDs.Count);
            for (int i = 0; i < StatusEffectKeywordsIDs.Count; ++i)
            {
                KeywordGameData gameDataObject = gameDataManager.GetGameDataObject(StatusEffectKeywordsIDs[i]) as KeywordGameData;
                if (gameDataObject != null)
                {
                    StatusEffectKeywords.Add(gameDataObject);
                }
            }
            // Unresolved status effects are left out rather than replaced with an empty record, so
            // StatusEffects and StatusEffectsIDs can differ in length.
            StatusEffects = new List<StatusEffectGameData>(StatusEffectsIDs.Count);
            for (int i = 0; i < StatusEffectsIDs.Count; ++i)
            {
                StatusEffectGameData gameDataObject = gameDataManager.GetGameDataObject(StatusEffectsIDs[i]) as StatusEffectGameData;
                if (gameDataObject != null)
                {
                    StatusEffects.Add(gameDataObject);
                }
            }
            AfflictionApplicationModifier.UpdateReferences(gameDataManager);
            // Each visual effect entry resolves its own references; an empty array leaves nothing
            // to do.
            for (int i = 0; i < VisualEffects.Length; ++i)
            {
                VisualEffects[i].UpdateReferences(gameDataManager);
            }
            // This method only looks up the referenced attack records; it does not call anything
            // on them.
            AttackOnImpact = gameDataManager.GetGameDataObject(AttackOnImpactID) as AttackBaseGameData;
            if (AttackOnImpact == null)
            {
                AttackOnImpact = Game.GameData.AttackBaseGameData.Empty;
            }
            ExtraAttack = gameDataManager.GetGameDataObject(ExtraAttackID) as AttackBaseGameData;
            if (ExtraAttack == null)
            {
                ExtraAttack = Game.GameData.AttackBaseGameData.Empty;
            }
            NoiseLevel = gameDataManager.GetGameDataObject(NoiseLevelID) as NoiseLevelGameData;
            if (NoiseLevel == null)
            {
                NoiseLevel = Game.GameData.NoiseLevelGameData.Empty;
            }
            // Resolved last, like the other nested structures, through the provider passed in.
            BounceData.UpdateReferences(gameDataManager);
        }

        /// <summary>
        /// Sets only reference-type members: ID lists and resolved lists become empty lists, single
        /// record references become their types' Empty, nested structures become fresh instances,
        /// and VisualEffects becomes an empty array. Numbers, flags, enum values,
        /// SubstituteHitVisualEffect and the GUID properties are not touched, so on a new object
        /// they keep their C# defaults.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            KeywordsIDs = new List<Guid>();
            Keywords = new List<KeywordGameData>();
            AttackVariation = Game.GameData.AttackVariationGameData.Empty;
            CastSpeed = Game.GameData.CastSpeedGameData.Empty;
            RecoveryTime = Game.GameData.RecoveryTimeGameData.Empty;
            AffectedTargetConditional = new PrerequisiteData();
            DamageData = new DamageData();
            StatusEffectKeywordsIDs = new List<Guid>();
            StatusEffectKeywords = new List<KeywordGameData>();
            StatusEffectsIDs = new List<Guid>();
            StatusEffects = new List<StatusEffectGameData>();
            AfflictionApplicationModifier = new AfflictionModifier();
            VisualEffects = new AttackBaseVisualEffect[0];
            AttackOnImpact = Game.GameData.AttackBaseGameData.Empty;
            ExtraAttack = Game.GameData.AttackBaseGameData.Empty;
            NoiseLevel = Game.GameData.NoiseLevelGameData.Empty;
            BounceData = new BounceAttackData();
        }

        /// <summary>
        /// Reads one property at a time until this object's EndObject. Names are matched exactly
        /// and case-sensitively. A property that appears twice keeps its last value, because every
        /// branch assigns rather than merges.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("KeywordsIDs"))
                    {
                        // The whole ID list is replaced, not merged with the empty list from
                        // InitEmptyComponent.
                        KeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("AttackDistance"))
                    {
                        // ReadAsDecimal returns a nullable decimal; .Value throws
                        // InvalidOperationException when the JSON value is null. The cast to float
                        // can lose digits.
                        AttackDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MinAttackDistance"))
                    {
                        MinAttackDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("AttackVariationID"))
                    {
                        // new Guid throws FormatException for text that is not a GUID and
                        // ArgumentNullException for a null value. Only the ID is stored here; the
                        // record is looked up in UpdateReferences.
                        AttackVariationID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CastSpeedID"))
                    {
                        CastSpeedID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("RecoveryTimeID"))
                    {
                        RecoveryTimeID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ImpactDelay"))
                    {
                        ImpactDelay = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ForcedTarget"))
                    {
                        // Enum.Parse without an ignoreCase argument matches member names
                        // case-sensitively, also accepts numeric text, and throws
                        // ArgumentException for an unknown name.
                        ForcedTarget = (AttackForcedTarget)Enum.Parse(typeof(AttackForcedTarget), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AffectedTargetType"))
                    {
                        AffectedTargetType = (TargetType)Enum.Parse(typeof(TargetType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AffectedTargetConditional"))
                    {
                        // A fresh instance replaces the one from InitEmptyComponent before
                        // GameDataStructure.Parse reads the nested object into it, so nothing
                        // carries over from the default.
                        AffectedTargetConditional = new PrerequisiteData();
                        GameDataStructure.Parse(jsonReader, AffectedTargetConditional);
                    }
                    else if (propertyName.Equals("AffectedTargetDeathState"))
                    {
                        AffectedTargetDeathState = (DeathState)Enum.Parse(typeof(DeathState), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HostilityOverride"))
                    {
                        HostilityOverride = (HostilityType)Enum.Parse(typeof(HostilityType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PushDistance"))
                    {
                        PushDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("FaceTarget"))
                    {
                        // bool.Parse accepts True or False in any letter case, with surrounding
                        // whitespace; other text throws FormatException.
                        FaceTarget = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AccuracyBonus"))
                    {
                        AccuracyBonus = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("PenetrationRating"))
                    {
                        PenetrationRating = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("DamageData"))
                    {
                        DamageData = new DamageData();
                        // Same pattern as AffectedTargetConditional: a new DamageData is created,
                        // then the nested object is parsed into it.
                        GameDataStructure.Parse(jsonReader, DamageData);
                    }
                    else if (propertyName.Equals("RequiresHitObject"))
                    {
                        RequiresHitObject = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("StatusEffectKeywordsIDs"))
                    {
                        StatusEffectKeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("StatusEffectsIDs"))
                    {
                        // Replaces the list wholesale; its entries become StatusEffects only after
                        // UpdateReferences.
                        StatusEffectsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("RandomizeStatusEffect"))
                    {
                        RandomizeStatusEffect = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CanGraze"))
                    {
                        CanGraze = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CanCrit"))
                    {
                        CanCrit = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DefendedBy"))
                    {
                        DefendedBy = (DefenseType)Enum.Parse(typeof(DefenseType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AfflictionsDefendedBy"))
                    {
                        AfflictionsDefendedBy = (DefenseType)Enum.Parse(typeof(DefenseType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AfflictionApplicationModifier"))
                    {
                        AfflictionApplicationModifier = new AfflictionModifier();
                        GameDataStructure.Parse(jsonReader, AfflictionApplicationModifier);
                    }
                    else if (propertyName.Equals("SubstituteHitVisualEffect"))
                    {
                        // Kept as raw text. If the property is absent it stays null, because
                        // InitEmptyComponent does not set it.
                        SubstituteHitVisualEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("VisualEffects"))
                    {
                        // Replaces the empty array with one built from the JSON array. Its entries
                        // still need UpdateReferences before their references are usable.
                        VisualEffects = GameDataObject.ParseArray<AttackBaseVisualEffect>(jsonReader);
                    }
                    else if (propertyName.Equals("AttackOnImpactID"))
                    {
                        // Both chained attack IDs are stored here and resolved to records, or to
                        // AttackBaseGameData.Empty, in UpdateReferences.
                        AttackOnImpactID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ExtraAttackID"))
                    {
                        ExtraAttackID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("LaunchBone"))
                    {
                        LaunchBone = (EffectAttachType)Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HitBone"))
                    {
                        HitBone = (EffectAttachType)Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("OnHitShakeDuration"))
                    {
                        // Duration and strength are both read as ScreenShakeType values, each
                        // parsed separately.
                        OnHitShakeDuration = (ScreenShakeType)Enum.Parse(typeof(ScreenShakeType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("OnHitShakeStrength"))
                    {
                        OnHitShakeStrength = (ScreenShakeType)Enum.Parse(typeof(ScreenShakeType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("NoiseLevelID"))
                    {
                        NoiseLevelID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AllReactNoise"))
                    {
                        AllReactNoise = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("InterruptsOn"))
                    {
                        InterruptsOn = (HitType)Enum.Parse(typeof(HitType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("InterruptType"))
                    {
                        InterruptType = (HitReactType)Enum.Parse(typeof(HitReactType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("TargetAngle"))
                    {
                        TargetAngle = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ApplyOnceOnly"))
                    {
                        ApplyOnceOnly = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PathsToTarget"))
                    {
                        PathsToTarget = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HideFromCombatLog"))
                    {
                        HideFromCombatLog = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DoesNotApplyDamage"))
                    {
                        DoesNotApplyDamage = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("TreatAsWeapon"))
                    {
                        TreatAsWeapon = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BounceData"))
                    {
                        // A new BounceAttackData replaces the default one before parsing, as with
                        // the other nested structures.
                        BounceData = new BounceAttackData();
                        GameDataStructure.Parse(jsonReader, BounceData);
                    }
                    else
                    {
                        // Any name not listed above goes to JsonUtilities.DiscardNextBlock instead
                        // of being read, and the loop continues with the next token.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Reading stops at this EndObject, and the reader is left on it for the
                    // caller.
                    return;
                }
            }
        }
    }
}
