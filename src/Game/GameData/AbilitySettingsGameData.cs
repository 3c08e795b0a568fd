/*
 * Holds the global ability tuning data, loaded as a game-data object whose single
 * AbilitySettingsComponent values are re-exposed through read-only accessors. Instance lazily
 * fetches the first loaded object of this type, and Empty lazily builds a blank one. The keyword
 * methods map keywords to their partners in the OpposedKeywords pairs. Each Adjust method passes a
 * small adapter delegate to ApplyScaling, which picks one of five default level-scaling tables
 * from the shape of the ability's attack and applies the adapter to it, so every stat shares one
 * selection routine.
 */
using Onyx;
using System.Collections.Generic;

namespace Game.GameData
{
  /// <summary>
  /// Stores the definition for the Ability blueprint.
  /// </summary>
  public class AbilitySettingsGameData : GameDataObject
  {
    public const string DataTypeID = "7f48d331-7b36-4533-9686-b5a43a5df70b";
    public const string BundleName = "global";

    /// <summary>
    /// This is the shared signature of the private adapter methods, so ApplyScaling can choose a
    /// scaler once and apply any stat adjustment to it.
    /// </summary>
    public delegate AdjustedValue AdjustmentDelegate(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                                     GenericAbilityGameData abilityData, StatBreakdown breakdown = null);


    //------------------------------------------------
    // Static Functions / Properties
    //------------------------------------------------
    public static AbilitySettingsGameData Empty
    {
      get
      {
        // The blank object is built on first access and cached for every later call.
        if (s_empty == null)
        {
          s_empty = new AbilitySettingsGameData();
          s_empty.InitEmptyGameDataObject();
        }
        return s_empty;
      }
    }

    public static AbilitySettingsGameData Instance
    {
      get
      {
        // The lookup result is cached; if it is null, the lookup is repeated on the next access.
        if (s_instance == null)
        {
          s_instance = ResourceManager.GetFirstGameDataObject<AbilitySettingsGameData>();
        }
        return s_instance;
      }
    }

    //------------------------------------------------
    // Components
    //------------------------------------------------
    public AbilitySettingsComponent AbilitySettingsComponent { get; private set; }

    //------------------------------------------------
    // Setup Accessors
    //------------------------------------------------
    public float BasePhraseRecitation { get { return AbilitySettingsComponent.BasePhraseRecitation; } }
    public float BasePhraseLinger { get { return AbilitySettingsComponent.BasePhraseLinger; } }
    public float ChantRadius { get { return AbilitySettingsComponent.ChantRadius; } }
    public int AbilityBaseAccuracyPerAbilityLevel { get { return AbilitySettingsComponent.AbilityBaseAccuracyPerAbilityLevel; } }
    public float AbilityBasePenetrationPerAbilityLevel { get { return AbilitySettingsComponent.AbilityBasePenetrationPerAbilityLevel; } }
    public float EmpoweredWeaponAccuracyBonus { get { return AbilitySettingsComponent.EmpoweredWeaponAccuracyBonus; } }
    public float EmpoweredWeaponPenetrationBonus { get { return AbilitySettingsComponent.EmpoweredWeaponPenetrationBonus; } }
    public WhyNotReadyData[] NotReadyData { get { return AbilitySettingsComponent.NotReadyData; } }
    public ClassResourceConversionRate[] ClassResourceConversionRates { get { return AbilitySettingsComponent.ClassResourceConversionRates; } }
    public GenericAbilityLevelScaling DefaultMultiProjectileScaling { get { return AbilitySettingsComponent.DefaultMultiProjectileScaling; } }
    public GenericAbilityLevelScaling DefaultBounceScaling { get { return AbilitySettingsComponent.DefaultBounceScaling; } }
    public GenericAbilityLevelScaling DefaultEffectScaling { get { return AbilitySettingsComponent.DefaultEffectScaling; } }
    public GenericAbilityLevelScaling DefaultWeaponAttackScaling { get { return AbilitySettingsComponent.DefaultWeaponAttackScaling; } }
    public GenericAbilityLevelScaling DefaultFallbackScaling { get { return AbilitySettingsComponent.DefaultFallbackScaling; } }
    public KeywordPair[] OpposedKeywords { get { return AbilitySettingsComponent.OpposedKeywords; } }
    public string FizzleEffect { get { return AbilitySettingsComponent.FizzleEffect; } }
    public EffectAttachType FizzleAttachPoint { get { return AbilitySettingsComponent.FizzleAttachPoint; } }

    //------------------------------------------------
    // Class
    //------------------------------------------------
    private static AbilitySettingsGameData s_empty = null;
    private static AbilitySettingsGameData s_instance = null;
    /// <summary>
    /// This scratch set is shared by the set overload of GetOpposingKeywords and cleared at each
    /// call, so a collection it returned changes on the next call.
    /// </summary>
    private static HashSet<KeywordGameData> s_tempKeywordSet = new HashSet<KeywordGameData>();

    public override void AssignComponentLinks()
    {
      base.AssignComponentLinks();

      //------------------------------------------------
      // Setup
      //------------------------------------------------
      AbilitySettingsComponent = GetComponent(typeof(AbilitySettingsComponent)) as AbilitySettingsComponent;
      // Without the component, the accessors read from AbilitySettingsComponent.Empty instead of a
      // null reference.
      if (AbilitySettingsComponent == null)
      {
        AbilitySettingsComponent = GameData.AbilitySettingsComponent.Empty;
      }
    }

    /// <summary>
    /// Gets the collection of the keyword that opposes the argument.
    /// </summary>
    /// <param name="keyword">Keyword.</param>
    public IEnumerable<KeywordGameData> GetOpposingKeywords(KeywordGameData keyword)
    {
      // This is a lazy iterator, so nothing runs until it is enumerated. Each pair is tested in
      // both directions, and a pair whose two sides both equal the keyword yields it twice.
      for(int i = 0; i < OpposedKeywords.Length; ++i)
      {
        if(OpposedKeywords[i].KeywordA.Equals(keyword))
        {
          yield return OpposedKeywords[i].KeywordB;
        }

        if(OpposedKeywords[i].KeywordB.Equals(keyword))
        {
          yield return OpposedKeywords[i].KeywordA;
        }
      }
    }

    /// <summary>
    /// Gets the collection of the keywords that oppose the argument.
    /// </summary>
    /// <returns>The opposing keywords.</returns>
    /// <param name="keywords">Keywords.</param>
    public IEnumerable<KeywordGameData> GetOpposingKeywords(IEnumerable<KeywordGameData> keywords)
    {
      // The HashSet removes duplicates. For example, keywords {A, C} with pairs (A,B) and (C,B)
      // yield {B} once.
      s_tempKeywordSet.Clear();
      foreach(KeywordGameData keyword in keywords)
      {
        s_tempKeywordSet.AddRange(GetOpposingKeywords(keyword));
      }
      return s_tempKeywordSet;
    }

    public AdjustedValue AdjustDamage(GenericAbilityGameData abilityData, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      // Each public Adjust method hands ApplyScaling its private adapter; the method group becomes
      // an AdjustmentDelegate.
      return ApplyScaling(abilityData, AdjustDamageLambda, baseValue, currentLevel, breakdown);
    }

    private AdjustedValue AdjustDamageLambda(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                             GenericAbilityGameData abilityData, StatBreakdown breakdown)
    {
      // Each adapter only forwards to the method of the same name on whichever scaler ApplyScaling
      // chose.
      return scaler.AdjustDamage(baseValue, currentLevel, abilityData, breakdown);
    }

    public AdjustedValue AdjustDuration(GenericAbilityGameData abilityData, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      return ApplyScaling(abilityData, AdjustDurationLambda, baseValue, currentLevel, breakdown);
    }

    private AdjustedValue AdjustDurationLambda(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                               GenericAbilityGameData abilityData, StatBreakdown breakdown)
    {
      return scaler.AdjustDuration(baseValue, currentLevel, abilityData, breakdown);
    }

    public AdjustedValue AdjustBounceCount(GenericAbilityGameData abilityData, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      return ApplyScaling(abilityData, AdjustBounceCountLambda, baseValue, currentLevel, breakdown);
    }

    private AdjustedValue AdjustBounceCountLambda(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                               GenericAbilityGameData abilityData, StatBreakdown breakdown)
    {
      return scaler.AdjustBounceCount(baseValue, currentLevel, abilityData, breakdown);
    }

    public AdjustedValue AdjustProjectileCount(GenericAbilityGameData abilityData, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      return ApplyScaling(abilityData, AdjustProjectileCountLambda, baseValue, currentLevel, breakdown);
    }

    private AdjustedValue AdjustProjectileCountLambda(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                                 GenericAbilityGameData abilityData, StatBreakdown breakdown)
    {
      return scaler.AdjustProjectileCount(baseValue, currentLevel, abilityData, breakdown);
    }

    public AdjustedValue AdjustAccuracy(GenericAbilityGameData abilityData, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      return ApplyScaling(abilityData, AdjustAccuracyLambda, baseValue, currentLevel, breakdown);
    }

    private AdjustedValue AdjustAccuracyLambda(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                               GenericAbilityGameData abilityData, StatBreakdown breakdown)
    {
      return scaler.AdjustAccuracy(baseValue, currentLevel, abilityData, breakdown);
    }

    public AdjustedValue AdjustPenetration(GenericAbilityGameData abilityData, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      return ApplyScaling(abilityData, AdjustPenetrationLambda, baseValue, currentLevel, breakdown);
    }

    private AdjustedValue AdjustPenetrationLambda(GenericAbilityLevelScaling scaler, AdjustedValue baseValue, int currentLevel, 
                                                  GenericAbilityGameData abilityData, StatBreakdown breakdown)
    {
      return scaler.AdjustPenetration(baseValue, currentLevel, abilityData, breakdown);
    }

    /// <summary>
    /// The first matching test wins. A ranged attack with more than one projectile uses
    /// multi-projectile scaling. An attack with bounces that is not a multi-hit ranged attack uses
    /// bounce scaling. Weapon-attack abilities use weapon-attack scaling. Duration, damaging or
    /// healing status effects, a damaging attack or a summon attack use effect scaling. Anything
    /// else uses the fallback.
    /// </summary>
    private AdjustedValue ApplyScaling(GenericAbilityGameData abilityData, AdjustmentDelegate adjustment, AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
    {
      AttackBaseGameData abilityAttack = abilityData.Attack;
      // The cast gives null for attacks that are not ranged, and later tests rely on that to tell
      // ranged attacks apart.
      AttackRangedGameData rangedAbilityAttack = abilityData.Attack as AttackRangedGameData;
      if (!DataObject.IsNullOrEmpty(rangedAbilityAttack) && rangedAbilityAttack.ProjectileCount > 1)
      {
        // For example, a ranged attack with ProjectileCount 3 and 2 bounces lands here, because
        // the projectile test comes before the bounce test.
        return adjustment(DefaultMultiProjectileScaling, baseValue, currentLevel, abilityData, breakdown);
      }
      else if (!DataObject.IsNullOrEmpty(abilityAttack) && abilityAttack.BounceData.Bounces > 0 && (DataObject.IsNullOrEmpty(rangedAbilityAttack) || !rangedAbilityAttack.IsMultiHit))
      {
        return adjustment(DefaultBounceScaling, baseValue, currentLevel, abilityData, breakdown);
      }
      else if (abilityData is WeaponAttackAbilityGameData)
      {
        return adjustment(DefaultWeaponAttackScaling, baseValue, currentLevel, abilityData, breakdown);
      }
      else if (abilityData.HasStatusEffectWithDuration ||
               abilityData.HasOffensiveDamageDealingStatusEffect ||
               abilityData.HasHealingStatusEffect ||
               (!DataObject.IsNullOrEmpty(abilityAttack) && abilityAttack.DoesDamage) ||
               abilityAttack is AttackSummonGameData)
      {
        return adjustment(DefaultEffectScaling, baseValue, currentLevel, abilityData, breakdown);
      }
      // The fallback needs no test, so every ability gets some scaling.
      return adjustment(DefaultFallbackScaling, baseValue, currentLevel, abilityData, breakdown);
    }
  }
}
