/*
 * Resolves a serialized GUID to ability settings data and exposes the ability tuning values
 * through it. These cover chant timing and radius, per-level accuracy and penetration, empowered
 * weapon bonuses, not-ready data, class resource conversion rates, default level scaling sets,
 * opposed keywords and fizzle effect settings. Data and AbilitySettingsComponent both resolve on
 * first use through AssignReference and then reuse the cached object. Every expression-bodied
 * value property reads through AbilitySettingsComponent, so any of them can be the call that
 * triggers resolution.
 */
using System;
using Onyx;

namespace Game.GameData
{
    [Serializable]
    public class AbilitySettingsGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid( "7f48d331-7b36-4533-9686-b5a43a5df70b" ) };

        private AbilitySettingsGameData m_data;

        public AbilitySettingsGameDataReference() { }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }
  
        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public AbilitySettingsGameData Data
        {
            get
            {
                // Once m_data is set, including to the Empty fallback, Data never looks up the ID
                // again.
                if ( m_data != null )
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // A failed lookup and an object of another type both give null through the as cast.
            m_data = ResourceManager.GetGameDataObject( ID ) as AbilitySettingsGameData;
            if ( m_data == null )
            {
                m_data = AbilitySettingsGameData.Empty;

                // ID is cleared only in play mode; in the editor the original ID stays on the
                // reference.
                if ( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            }
        }

        public AbilitySettingsComponent AbilitySettingsComponent { get {
            if ( m_data != null ) return m_data.AbilitySettingsComponent;
            AssignReference();
            return m_data.AbilitySettingsComponent; } }

        public float BasePhraseRecitation => AbilitySettingsComponent.BasePhraseRecitation;
        public float BasePhraseLinger => AbilitySettingsComponent.BasePhraseLinger;
        public float ChantRadius => AbilitySettingsComponent.ChantRadius;
        /// <summary>
        /// The types differ: accuracy per ability level is an int, while penetration per ability
        /// level is a float.
        /// </summary>
        public int AbilityBaseAccuracyPerAbilityLevel => AbilitySettingsComponent.AbilityBaseAccuracyPerAbilityLevel;
        public float AbilityBasePenetrationPerAbilityLevel => AbilitySettingsComponent.AbilityBasePenetrationPerAbilityLevel;
        public float EmpoweredWeaponAccuracyBonus => AbilitySettingsComponent.EmpoweredWeaponAccuracyBonus;
        public float EmpoweredWeaponPenetrationBonus => AbilitySettingsComponent.EmpoweredWeaponPenetrationBonus;
        public WhyNotReadyData[] NotReadyData => AbilitySettingsComponent.NotReadyData;
        public ClassResourceConversionRate[] ClassResourceConversionRates => AbilitySettingsComponent.ClassResourceConversionRates;
        /// <summary>
        /// Five separate GenericAbilityLevelScaling defaults are exposed: multi-projectile, bounce,
        /// effect, weapon attack and a fallback.
        /// </summary>
        public GenericAbilityLevelScaling DefaultMultiProjectileScaling => AbilitySettingsComponent.DefaultMultiProjectileScaling;
        public GenericAbilityLevelScaling DefaultBounceScaling => AbilitySettingsComponent.DefaultBounceScaling;
        public GenericAbilityLevelScaling DefaultEffectScaling => AbilitySettingsComponent.DefaultEffectScaling;
        public GenericAbilityLevelScaling DefaultWeaponAttackScaling => AbilitySettingsComponent.DefaultWeaponAttackScaling;
        public GenericAbilityLevelScaling DefaultFallbackScaling => AbilitySettingsComponent.DefaultFallbackScaling;
        public KeywordPair[] OpposedKeywords => AbilitySettingsComponent.OpposedKeywords;
        public string FizzleEffect => AbilitySettingsComponent.FizzleEffect;
        public EffectAttachType FizzleAttachPoint => AbilitySettingsComponent.FizzleAttachPoint;
    }
}
