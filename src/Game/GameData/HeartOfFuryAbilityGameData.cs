/*
 * Ability data that adds an area radius on top of the generic ability data. It links a
 * HeartOfFuryAbilityComponent and computes the radius adjusted by the owner's stats. It appends a
 * formatted radius line to the ability's effect text after the base class's own lines.
 */
using UnityEngine;
using System.Text;

namespace Game.GameData
{
    public class HeartOfFuryAbilityGameData : GenericAbilityGameData
    {
        public HeartOfFuryAbilityComponent HeartOfFuryAbilityComponent { get; private set; }

        public float FuryAoeRadius { get { return HeartOfFuryAbilityComponent.FuryAoeRadius; } }

        public const string DataTypeID = "59c2612a-f354-488d-b619-d86aa4011934";

        public const string BundleName = "abilities";

        /// <summary>
        /// Base links are set before this component is looked up; a missing component is replaced
        /// with HeartOfFuryAbilityComponent.Empty.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            this.HeartOfFuryAbilityComponent = GetComponent(typeof(HeartOfFuryAbilityComponent)) as HeartOfFuryAbilityComponent;
            
            if (this.HeartOfFuryAbilityComponent == null)
            {
                this.HeartOfFuryAbilityComponent = Game.GameData.HeartOfFuryAbilityComponent.Empty;
            }
        }

		public static HeartOfFuryAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new HeartOfFuryAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

        /// <summary>
        /// Starts from FuryAoeRadius, recorded as the breakdown's base value, then lets the owner's
        /// CharacterStats adjust it; an owner without CharacterStats gets the unadjusted radius.
        /// breakdown may be left null.
        /// </summary>
        public float GetHeartOfFuryAOERadius(GenericAbility instance, GameObject owner, StatBreakdown breakdown = null)
        {
            float value = StatBreakdown.SetBaseValue(breakdown, this.FuryAoeRadius);

            CharacterStats ownerStats = ComponentUtils.GetComponent<CharacterStats>(owner);
            if (ownerStats != null)
            {
                value = ownerStats.AdjustEffectRadius(value, null, breakdown);
            }

            return value;
        }

        public override void GetAdditionalEffects(StringBuilder stringBuilder, GenericAbility instance, GameObject owner, StringEffects stringEffects, StatusEffectFormatMode mode)
        {
            base.GetAdditionalEffects(stringBuilder, instance, owner, stringEffects, mode);

            // The breakdown is set to meter formatting and its Total holds the adjusted radius;
            // the appended line is a GUI string-table label followed by TextUtils.FormatBase of
            // that breakdown.
            StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui);
            breakdown.SetFormatMeters();

            breakdown.Total = GetHeartOfFuryAOERadius(instance, owner, breakdown);
            
            string str = StatBlockUtils.FormatWC(GuiStringTable.GetText(1590), StatBlockUtils.StringKeyColors.Default, TextUtils.FormatBase(breakdown));
            stringBuilder.AppendLine(str);
        }

        private static HeartOfFuryAbilityGameData s_empty;
    }
}
