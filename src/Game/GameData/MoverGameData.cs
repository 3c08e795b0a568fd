/*
 * Exposes a mover's settings as read-only properties. AssignComponentLinks finds the attached
 * MoverComponent, or falls back to its Empty, and each property then returns that component's
 * current value on every read. Until AssignComponentLinks runs, MoverComponent is null and reading
 * any property throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Movement settings: size, speeds, rotation rates and what the mover can cross.
	/// </summary>
	public class MoverGameData : GameDataObject
	{
		private static MoverGameData s_empty;

		/// <summary>
		/// Built on first read and stored in s_empty; later reads return that same instance.
		/// </summary>
		public static MoverGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MoverGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public MoverComponent MoverComponent { get; private set; }

		public float Radius { get { return MoverComponent.Radius; } }
		public float Acceleration { get { return MoverComponent.Acceleration; } }
		public float AnimationRunSpeed { get { return MoverComponent.AnimationRunSpeed; } }
		public float AnimationWalkSpeed { get { return MoverComponent.AnimationWalkSpeed; } }
		public float RunSpeed { get { return MoverComponent.RunSpeed; } }
		public float WalkSpeed { get { return MoverComponent.WalkSpeed; } }
		public bool ClipThroughObstacles { get { return MoverComponent.ClipThroughObstacles; } }
		public bool CanFly { get { return MoverComponent.CanFly; } }
		public JumpType CanJump { get { return MoverComponent.CanJump; } }
		public bool OverrideDefaultRotationRates { get { return MoverComponent.OverrideDefaultRotationRates; } }
		public float StationaryInCombatRotationRate { get { return MoverComponent.StationaryInCombatRotationRate; } }
		public float StationaryOutOfCombatRotationRate { get { return MoverComponent.StationaryOutOfCombatRotationRate; } }
		public float MovingRotationRate { get { return MoverComponent.MovingRotationRate; } }
		public float MovingSubtleRotationRate { get { return MoverComponent.MovingSubtleRotationRate; } }
		public float MovingSubtleRotationThreshold { get { return MoverComponent.MovingSubtleRotationThreshold; } }
		public bool SlogForceWalk { get { return MoverComponent.SlogForceWalk; } }
		public bool SlogVFX { get { return MoverComponent.SlogVFX; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as-cast gives null both when no component is found and when the one found has
			// another type; the check below handles both cases the same way.
			MoverComponent = GetComponent(typeof(MoverComponent)) as MoverComponent;
			if (MoverComponent == null)
			{
				// The fallback is the shared Empty instance, so every mover that lacks the
				// component reads the same values.
				MoverComponent = Game.GameData.MoverComponent.Empty;
			}
		}
	}
}
