namespace Game.GameData
{
    using System;
    using Onyx;
    using UnityEngine;

    /// <summary>
    /// Data that describes a melee attack.
    /// </summary>
    public class AttackMeleeGameData : AttackBaseGameData
    {
        /// <summary>
        /// ID of this data type used for serialization.
        /// </summary>
        public new const string DataTypeID = "b0e1f51f-b146-42bf-bba4-b9c7b58e1571";

        /// <summary>
        /// Hides the base class constant, so which value is seen depends on the static type it is
        /// read through.
        /// </summary>
        public new const string BundleName = "attacks";

        private static AttackMeleeGameData s_empty;

        public AttackMeleeGameData()
            : base()
        {
        }

        #region Default/Empty Object

        /// <summary>
        /// The empty object version of this ScriptableObject, to be used when null is inapropriate.
        /// </summary>
        public new static AttackMeleeGameData Empty
        {
            get 
            {
                // Created on first access and shared by all callers, so changes to it affect every
                // user of Empty.
                if (s_empty == null)
                {
                    s_empty = new AttackMeleeGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                
                return s_empty;
            }
        }

        #endregion

        /// <summary>
        /// Accessor in to melee attack data components.
        /// </summary>
        public AttackMeleeComponent AttackMeleeComponent { get; private set; }

        public float EngagementRadius
        {
            get { return this.AttackMeleeComponent.EngagementRadius; }
        }

        /// <summary>
        /// Whether or not this attack is meant to be for unarmed fighting.
        /// </summary>
        /// <value></value>
        public bool IsUnarmed
        {
            get { return this.AttackMeleeComponent.IsUnarmed; }
        }

        ///<inheritdoc/>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            this.AttackMeleeComponent = this.GetComponent(typeof(AttackMeleeComponent)) as AttackMeleeComponent;

            // Falling back to the Empty component keeps EngagementRadius and IsUnarmed from
            // dereferencing null. This only holds once this method has run.
            if (this.AttackMeleeComponent == null)
            {
                this.AttackMeleeComponent = AttackMeleeComponent.Empty;
            }
        }

        ///<inheritdoc/>
        public override bool IsNormalAttack
        {
            get
            {
                // Unarmed attacks count as normal even when the base type says otherwise.
                return base.IsNormalAttack || this.IsUnarmed;
            }
        }

        ///<inheritdoc/>
        public override AdjustedValue GetTotalAttackDistance(GameObject character, AttackBase instance, StatBreakdown breakdown = null)
        {
            AdjustedValue result = base.GetTotalAttackDistance(character, instance, breakdown);
            CharacterStats characterStats = ComponentUtils.GetComponent<CharacterStats>(character);
            
            // Characters without CharacterStats keep the unscaled base distance.
            if(characterStats != null)
                result.Multiply(characterStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.MeleeAttackDistanceMultiplier, instance, this, breakdown));
            
            return result;
        }

    }
}
