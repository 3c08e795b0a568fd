using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A simple thrown projectile attack
	/// </summary>
	public class AttackRangedHorizontalGameData : AttackRangedGameData
	{
		#region Public Datamembers

		public new const string DataTypeID = "d503a3c1-1848-4305-9315-6be18aa6caf4";
		public const string BundleName = "attacks";

		#endregion Public Datamembers

		#region Private Datamembers

		/// <summary>
		/// Created lazily on first access to Empty and shared by every caller afterwards.
		/// </summary>
		private static AttackRangedHorizontalGameData s_empty = null;

		#endregion Private Datamemebrs

		#region Constructor

		public AttackRangedHorizontalGameData()
		{
		}

		#endregion Constructor

		#region Public Properties

		public static AttackRangedHorizontalGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new AttackRangedHorizontalGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackRangedHorizontalComponent AttackRangedHorizontalComponent { get; private set; }

		public float ProjectileHeight
		{
			get { return AttackRangedHorizontalComponent.ProjectileHeight; }
		}

		#region Overrides

		public override void AssignComponentLinks()
		{
			// ORDER: This should ALWAYS be the first thing in the function.
			base.AssignComponentLinks();

			// Assign links
			AttackRangedHorizontalComponent = GetComponent( typeof( AttackRangedHorizontalComponent ) ) as AttackRangedHorizontalComponent;
			// Falls back to the shared Empty component, so ProjectileHeight always has a component
			// to read.
			if( AttackRangedHorizontalComponent == null )
			{
				AttackRangedHorizontalComponent = Game.GameData.AttackRangedHorizontalComponent.Empty;
			}
		}

		#endregion Overrides

		#region Public Functions

		/// <summary>
		/// Without multi-hit the launch position is the target itself.
		/// </summary>
		public override Vector3 GetProjectileLaunchPosition( GameObject caster, AttackBase attackInstance, IStatusEffectOrigin origin, Vector3 target )
		{
			var location = target;
			if( IsMultiHit )
			{
				// The direction is flattened to the ground plane before normalizing, so the
				// sideways offset is horizontal.
				var direction = target - caster.transform.position;
				direction.y = 0;
				direction.Normalize();

				// Rotate the direction 90 degrees around the vertical axis
				direction = Quaternion.AngleAxis( 90.0f, Vector3.down ) * direction;

				// Shift the target by half of the adjusted travel distance
				location += direction * (float)( GetMultiHitTravelDist( caster, attackInstance, null ) / 2.0f );

				// Shift the target by the ProjectileHeight
				location.y += ProjectileHeight;
			}
			// For multi-hit the launch point sits half the travel distance to the side and is
			// raised by ProjectileHeight, so the projectile crosses the target sideways.
			return location;		
		}

		#endregion Public Functions

		#endregion //Public Properties

	} // End class
} // End namespace
