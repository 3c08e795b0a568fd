/*
 * Holds the movement settings of one mover, read from a JSON object by Parse: sizes, speeds,
 * rotation rates and flags. Each property is set only when its exact key appears, so a missing key
 * leaves the value it already had. The class sets no values of its own for its Empty instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Movement settings of one mover.
	/// </summary>
	public class MoverComponent : GameDataComponent
	{
		private static MoverComponent s_empty;

		public static MoverComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MoverComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float Radius { get; private set; }
		public float Acceleration { get; private set; }
		public float AnimationRunSpeed { get; private set; }
		public float AnimationWalkSpeed { get; private set; }
		public float RunSpeed { get; private set; }
		public float WalkSpeed { get; private set; }
		public bool ClipThroughObstacles { get; private set; }
		public bool CanFly { get; private set; }
		public JumpType CanJump { get; private set; }
		/// <summary>
		/// A flag only: the four rotation values below are parsed whether it is true or false, and
		/// Parse never reads it to choose anything.
		/// </summary>
		public bool OverrideDefaultRotationRates { get; private set; }
		public float StationaryInCombatRotationRate { get; private set; }
		public float StationaryOutOfCombatRotationRate { get; private set; }
		public float MovingRotationRate { get; private set; }
		public float MovingSubtleRotationRate { get; private set; }
		public float MovingSubtleRotationThreshold { get; private set; }
		public bool SlogForceWalk { get; private set; }
		public bool SlogVFX { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Radius"))
					{
						// Numbers are read as decimal and then cast to float, so a value such as
						// 0.1 becomes the nearest float, about 0.10000000149. Each float setting
						// below is handled the same way, and a JSON null throws at .Value.
						Radius = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("Acceleration"))
					{
						Acceleration = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("AnimationRunSpeed"))
					{
						AnimationRunSpeed = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("AnimationWalkSpeed"))
					{
						AnimationWalkSpeed = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("RunSpeed"))
					{
						RunSpeed = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("WalkSpeed"))
					{
						WalkSpeed = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("ClipThroughObstacles"))
					{
						ClipThroughObstacles = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanFly"))
					{
						CanFly = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanJump"))
					{
						// Enum.Parse here is case-sensitive. A name that is not a JumpType member
						// throws ArgumentException, and a null string throws
						// ArgumentNullException. A string of digits is accepted as a numeric value
						// even if no member has that value.
						CanJump = (JumpType)Enum.Parse(typeof(JumpType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("OverrideDefaultRotationRates"))
					{
						OverrideDefaultRotationRates = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("StationaryInCombatRotationRate"))
					{
						StationaryInCombatRotationRate = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("StationaryOutOfCombatRotationRate"))
					{
						StationaryOutOfCombatRotationRate = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("MovingRotationRate"))
					{
						MovingRotationRate = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("MovingSubtleRotationRate"))
					{
						MovingSubtleRotationRate = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("MovingSubtleRotationThreshold"))
					{
						// Parsed like the rates, with no check that it is positive or that it
						// relates in any way to them.
						MovingSubtleRotationThreshold = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SlogForceWalk"))
					{
						SlogForceWalk = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("SlogVFX"))
					{
						SlogVFX = jsonReader.ReadAsBoolean().Value;
					}
					else
					{
						// Any key not matched above goes to JsonUtilities.DiscardNextBlock and
						// never reaches a setter.
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returning on the first EndObject at this level ends the component; if the
					// reader runs out of tokens first, the loop simply ends.
					return;
				}
			}
		}
	}
}
