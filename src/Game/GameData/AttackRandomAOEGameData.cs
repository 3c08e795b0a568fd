/*
 * Game data for random area attacks. It reads the child attack, target style, hit count and
 * per-target cap from a linked AttackRandomAOEComponent. It reports the child attack as an
 * additional attack and adds the child's effects to the tooltip text. Its blast radius is not
 * adjusted by character stats.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.GameData
{
	/// <summary>
	/// AOE effects that can be applied to many different targets
	/// </summary>
	public class AttackRandomAOEGameData : AttackPulsedAOEGameData
	{
		#region Public Datamembers

		public new const string DataTypeID = "582b0240-3cb5-4b48-9a12-9dbb81bcf1f2";
		public const string BundleName = "attacks";
		
		#endregion Public Datamembers

		#region Private Datamembers

		private static AttackRandomAOEGameData s_empty = null;

		#endregion Private Datamemebrs

		#region Constructor

		public AttackRandomAOEGameData( )
		{
		}

		#endregion Constructor

		#region Public Properties

		public static AttackRandomAOEGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new AttackRandomAOEGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackRandomAOEComponent AttackRandomAOEComponent { get;	private set; }

		public AttackBaseGameData RandomAttack
		{
			get { return AttackRandomAOEComponent.RandomAttack; }
		}

		public System.Guid RandomAttackID
		{
			get { return AttackRandomAOEComponent.RandomAttackID; }
		}

		public TargetStyle RandomTargetStyle
		{
			get { return AttackRandomAOEComponent.RandomTargetStyle; }
		}

		public int NumHits
		{
			get { return AttackRandomAOEComponent.NumHits; }
		}

		public int MaxHitsPerTarget
		{
			get { return AttackRandomAOEComponent.MaxHitsPerTarget; }
		}

		#region Overrides

		public override void AssignComponentLinks()
		{
			// ORDER: This should ALWAYS be the first thing in the function.
			base.AssignComponentLinks();

			// Assign links
			AttackRandomAOEComponent = GetComponent( typeof( AttackRandomAOEComponent ) ) as AttackRandomAOEComponent;
			// Falls back to the shared empty component so that, after linking, the getters do not
			// read a null link.
			if( AttackRandomAOEComponent == null )
			{
				AttackRandomAOEComponent = Game.GameData.AttackRandomAOEComponent.Empty;
			}
		}

		/// <summary>
		/// Returns the configured BlastRadius unchanged, recorded in the breakdown, with no stat
		/// adjustment.
		/// </summary>
		public override AdjustedValue GetAdjustedBlastRadius( GameObject character, StatBreakdown breakdown = null )
		{
			return StatBreakdown.SetBaseValue( breakdown, BlastRadius );
		}

		public override void GetAdditionalEffects( AttackBase instance, StringEffects stringEffects, GameObject character )
		{
			base.GetAdditionalEffects( instance, stringEffects, character );
			var randomAttack = instance as AttackRandomAOE;
			// Uses the instance's allocated child attack when the instance is an AttackRandomAOE,
			// otherwise null, both for the effects and for the main target text.
			RandomAttack.AddEffects( randomAttack == null ? null : randomAttack.RandomAttack, RandomAttack.GetMainTargetString( randomAttack == null ? null : randomAttack.RandomAttack ), character, 1.0f, stringEffects, TargetType.None, null );
		}

		public override IEnumerable<AttackBaseGameData> GetAdditionalAttacks()
		{
			// Yields the child attack first when it is set, then every attack from the parent.
			if( !Onyx.DataObject.IsNullOrEmpty( RandomAttack ) )
			{
				yield return RandomAttack;
			}
			foreach( var attack in baseGetAdditionalAttacks() )
			{
				yield return attack;
			}
		}

		/// <summary>
		/// Wraps the parent call so that the iterator above can enumerate it.
		/// </summary>
		private IEnumerable<AttackBaseGameData> baseGetAdditionalAttacks()
		{
			return base.GetAdditionalAttacks();
		}

		#endregion Overrides

		#endregion Public Properties

	} // End class
} // End namespace
