/*
 * Game data for pulsed area attacks. It exposes the settings of a linked AttackPulsedAOEComponent,
 * adjusts the pulse duration by the character's stats, adds that duration to the tooltip text and
 * can narrow each pulse's targets to one. AssignComponentLinks must run before the properties are
 * read; it falls back to an empty component so the getters have an object to read from.
 */
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// AOE effects that can be applied to many different targets
	/// </summary>
	public class AttackPulsedAOEGameData : AttackAOEGameData
	{
		#region Public Datamembers

		public new const string DataTypeID = "3a5027b5-a8e7-40b6-8366-de4c97c9ba14";
		public const string BundleName = "attacks";
		
		#endregion Public Datamembers

		#region Private Datamembers

		/// <summary>
		/// Shared empty instance, created on the first read of Empty.
		/// </summary>
		private static AttackPulsedAOEGameData s_empty = null;

		#endregion Private Datamemebrs

		#region Constructor

		public AttackPulsedAOEGameData( )
		{
		}

		#endregion Constructor

		#region Public Properties

		public static AttackPulsedAOEGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new AttackPulsedAOEGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackPulsedAOEComponent AttackPulsedAOEComponent { get; private set; }

		public float Duration
		{
			get { return AttackPulsedAOEComponent.Duration; }
		}

		public float PulseIntervalRate
		{
			get { return AttackPulsedAOEComponent.PulseIntervalRate; }
		}

		public bool OneValidTargetPerPulse
		{
			get { return AttackPulsedAOEComponent.OneValidTargetPerPulse; }
		}

		public string PulsedVisualEffect
		{
			get { return AttackPulsedAOEComponent.PulsedVisualEffect; }
		}

		public string LingerVisualEffect
		{
			get { return AttackPulsedAOEComponent.LingerVisualEffect; }
		}

		public EffectAttachMode LingerEffectAttachMode
		{
			get { return AttackPulsedAOEComponent.LingerEffectAttachMode; }
		}

		public EffectAttachType LingerEffectAttachPoint
		{
			get { return AttackPulsedAOEComponent.LingerEffectAttachPoint; }
		}

		public bool Scale
		{
			get { return AttackPulsedAOEComponent.Scale; }
		}

		#region Overrides

		public override void AssignComponentLinks()
		{
			// ORDER: This should ALWAYS be the first thing in the function.
			base.AssignComponentLinks();

			// Assign links
			AttackPulsedAOEComponent = GetComponent( typeof( AttackPulsedAOEComponent ) ) as AttackPulsedAOEComponent;
			// A missing component is replaced by the shared empty component instead of being left
			// null.
			if( AttackPulsedAOEComponent == null )
			{
				AttackPulsedAOEComponent = Game.GameData.AttackPulsedAOEComponent.Empty;
			}
		}

		public override void FindAoeTargets( System.Collections.Generic.List< UnityEngine.GameObject > myTargets, UnityEngine.GameObject caster, GenericAbility abilityOrigin, AttackBase parentAttack, UnityEngine.Vector3 parentForward, UnityEngine.Vector3 hitPosition, bool forUi )
		{
			base.FindAoeTargets( myTargets, caster, abilityOrigin, parentAttack, parentForward, hitPosition, forUi );

			// Outside UI queries, OneValidTargetPerPulse reduces the found targets to one randomly
			// chosen entry. UI queries keep the full list, and an empty list is left as it is.
			if( !forUi && OneValidTargetPerPulse && myTargets.Count > 0 )
			{
				GameObject randomTarget = OEIRandom.Element( myTargets );
				myTargets.Clear();
				myTargets.Add( randomTarget );
			}
		}

		#endregion Overrides

		#region Public Functions

		/// <summary>
		/// Starts from the base Duration, recorded in the breakdown when one is given, and lets the
		/// character's CharacterStats adjust it. Without CharacterStats the base value is returned.
		/// </summary>
		public AdjustedValue GetAdjustedDuration( GameObject character, StatBreakdown breakdown = null )
		{
			AdjustedValue value = StatBreakdown.SetBaseValue( breakdown, Duration );
			var stats = ComponentUtils.GetComponent< CharacterStats >( character );
			if( stats != null )
			{
				value = stats.AdjustDuration( value, breakdown );
			}
			return value;
		}

		public override string GetDurationString( AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color )
		{
			string pulsedDuration = string.Empty;
			// Only durations strictly between 0 and 99999 get a line; otherwise an empty string is
			// joined to the base text.
			if( Duration > 0.0f && Duration < 99999.0f )
			{
				StatBreakdown durationStat = new StatBreakdown( StringTableType.Gui );
				durationStat.SetFormatSeconds();
				durationStat.Total = GetAdjustedDuration( character, durationStat );

				pulsedDuration = StatBlockUtils.FormatWC( GuiStringTable.GetText( 1775 ), color, TextUtils.FormatBase( durationStat ) );
			}
			return TextUtils.Join( "\n", base.GetDurationString( instance, character, color ), pulsedDuration );
		}

		#endregion Public Functions

		#endregion //Public Properties

	} // End class
} // End namespace
