using System;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The trait that gathers a class's resource over time (focus, phrases, wounds), up to a
	/// maximum. Abilities of that class spend it.
	/// </summary>
	[Serializable]
	public class AccruedResourceTrait : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "71ebd6b0-0238-528a-a3b3-5f920cf5327f" );

		private OnyxInt m_resource;

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// The class whose abilities spend this resource.
		/// </summary>
		public CharacterClass GetResourceClass()
		{
			return AbilityClass;
		}

		public OnyxInt GetResource()
		{
			return m_resource;
		}

		/// <summary>
		/// The class's power pool size.
		/// </summary>
		public virtual OnyxInt GetResourceMax()
		{
			return OwnerStats != null ? (OnyxInt)OwnerStats.GetMaxPowerPoolPoints( GetResourceClass() ) : (OnyxInt)0;
		}

		/// <summary>
		/// Empowering restores half the maximum, rounded up.
		/// </summary>
		public OnyxInt GetSelfEmpowerRestoreCount()
		{
			return ( GetResourceMax() + 1 ) / 2;
		}

		public void ExpendResource( int amount )
		{
			m_resource = System.Math.Max( 0, (int)m_resource - amount );
		}

		public void RestoreResource( int amount )
		{
			OnyxInt max = GetResourceMax();
			m_resource = max.IsPositiveInfinity ? (OnyxInt)( (int)m_resource + amount ) : (OnyxInt)System.Math.Min( (int)max, (int)m_resource + amount );
		}

		/// <summary>
		/// Brings the resource back under the maximum after the maximum dropped.
		/// </summary>
		protected void ClampResource()
		{
			OnyxInt max = GetResourceMax();
			if ( !max.IsPositiveInfinity && m_resource > max )
			{
				m_resource = max;
			}
		}
	}
}
