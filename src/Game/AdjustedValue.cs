/*
 * Holds a stat as a base value plus stacked modifiers, and computes the final number only when it
 * is read. The order is: scale by the first multiplier total, add the bonus, scale by the post-add
 * total, then add the last bonus. Multipliers are stored as summed steps through Onyx.Math, so the
 * order of calls within one stage does not matter. The builder methods change the struct and
 * return a copy; the operators depend on this because their left operand is already a copy.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace Game
{
	public struct AdjustedValue
	{
		#region Fields

		/// <summary>
		/// When true, bonuses are floored as they are added, and the result of each multiply stage
		/// is floored in AdjustValue.
		/// </summary>
		public bool TreatAsInt;
		/// <summary>
		/// When true, Multiply and MultiplyPostAdd use 1/mult, so the division operator ends up
		/// scaling by b itself.
		/// </summary>
		public bool InvertIncomingMultipliers;

		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private float m_baseValue;

		private float m_additiveBonus;
		/// <summary>
		/// Running sum of steps from Multiply; StepsToMultiplier turns it back into a single factor
		/// at read time.
		/// </summary>
		private float m_multiplySteps;
		private float m_multiplyPostAddSteps;
		private float m_addPostMultiplyBonus;

		#endregion // Fields

		#region Initialization

		public AdjustedValue( int baseValue )
		{
			this.TreatAsInt = true;
			this.InvertIncomingMultipliers = false;

			this.m_baseValue = 0f;
			this.BaseValue = baseValue;
			this.m_additiveBonus = 0f;
			this.m_multiplySteps = 0f;
			this.m_multiplyPostAddSteps = 0f;
			this.m_addPostMultiplyBonus = 0f;
		}

		public AdjustedValue( float baseValue )
		{
			this.TreatAsInt = false;
			this.InvertIncomingMultipliers = false;

			this.m_baseValue = 0f;
			this.BaseValue = baseValue;
			this.m_additiveBonus = 0f;
			this.m_multiplySteps = 0f;
			this.m_multiplyPostAddSteps = 0f;
			this.m_addPostMultiplyBonus = 0f;
		}

		#endregion // Initialization

		#region Properties

		public float Value
		{
			get
			{
				return AdjustValue( this.BaseValue );
			}
		}

		/// <summary>
		/// Runs any value through the modifiers without touching BaseValue. In integer mode, take a
		/// base of 7, steps that convert to 1.5 and a bonus of 3: floor(10.5) = 10, then 10 + 3 =
		/// 13.
		/// </summary>
		public float AdjustValue( float value )
		{
			if ( this.TreatAsInt )
			{
				value = Mathf.Floor( value * Onyx.Math.StepsToMultiplier( m_multiplySteps ) );
				value += Mathf.Floor( m_additiveBonus );
				value = Mathf.Floor( value * Onyx.Math.StepsToMultiplier( m_multiplyPostAddSteps ) );
				value += Mathf.Floor( m_addPostMultiplyBonus );
			}
			else
			{
				value *= Onyx.Math.StepsToMultiplier( m_multiplySteps );
				value += m_additiveBonus;
				value *= Onyx.Math.StepsToMultiplier( m_multiplyPostAddSteps );
				value += m_addPostMultiplyBonus;
			}

			return value;
		}

		public float BaseValue
		{
			get { return m_baseValue; }
			set { m_baseValue = value; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Changes this copy and returns it. With TreatAsInt, subtracting 2.5 arrives here as
		/// Add(-2.5) and stores floor(-2.5) = -3.
		/// </summary>
		public AdjustedValue Add( float add )
		{
			if ( this.TreatAsInt )
			{
				m_additiveBonus += Mathf.Floor( add );
			}
			else
			{
				m_additiveBonus += add;
			}

			return this;
		}

		public AdjustedValue Multiply( float mult )
		{
			if ( this.InvertIncomingMultipliers )
			{
				mult = 1f / mult;
			}

			m_multiplySteps += Onyx.Math.MultiplierToSteps( mult );
			return this;
		}

		public AdjustedValue MultiplyPostAdd( float mult )
		{
			if ( this.InvertIncomingMultipliers )
			{
				mult = 1f / mult;
			}

			m_multiplyPostAddSteps += Onyx.Math.MultiplierToSteps( mult );
			return this;
		}

		public AdjustedValue AddPostMultiplyPostAdd( float add )
		{
			if ( this.TreatAsInt )
			{
				m_addPostMultiplyBonus += Mathf.Floor( add );
			}
			else
			{
				m_addPostMultiplyBonus += add;
			}

			return this;
		}

		/// <summary>
		/// Adds the other value's additive bonus and both of its multiplier step totals into this
		/// one; the base value and flags stay as they are.
		/// </summary>
		public void MergeFrom( AdjustedValue adjustment )
		{
			m_additiveBonus += adjustment.m_additiveBonus;
			m_multiplySteps += adjustment.m_multiplySteps;
			m_multiplyPostAddSteps += adjustment.m_multiplyPostAddSteps;
		}

		#endregion // Methods

		#region Operators

		// ADD
		public static AdjustedValue operator +( AdjustedValue a, float b )
		{
			return a.Add( b );
		}

		// SUBTRACT
		public static AdjustedValue operator -( AdjustedValue a, float b )
		{
			return a.Add( -b );
		}

		// MUTLIPLY
		public static AdjustedValue operator *( AdjustedValue a, float b )
		{
			return a.Multiply( b );
		}

		// DIVIDE
		public static AdjustedValue operator /( AdjustedValue a, float b )
		{
			return a.Multiply( 1f / b );
		}

		#endregion // Operators

		#region Cast Operators

		public static implicit operator float( AdjustedValue adjustedValue )
		{
			return adjustedValue.Value;
		}

		/// <summary>
		/// A float converts to non-integer mode and an int to integer mode, so the type of a
		/// literal decides whether modifiers are floored.
		/// </summary>
		public static implicit operator AdjustedValue( float value )
		{
			return new AdjustedValue( value );
		}

		public static implicit operator AdjustedValue( int value )
		{
			return new AdjustedValue( value );
		}

		#endregion // Cast Operators

		public override string ToString()
		{
			return this.Value.ToString();
		}

		/// <summary>
		/// Hashing and equality use only the final Value, so values built from different bases and
		/// modifiers are equal when they compute the same number.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if ( obj is AdjustedValue )
			{
				return ( (AdjustedValue)obj ).Value == this.Value;
			}

			return false;
		}
	}
}
