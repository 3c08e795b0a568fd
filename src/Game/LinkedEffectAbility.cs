using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// An ability whose effects on several targets are linked together.
	/// </summary>
	[Serializable]
	public class LinkedEffectAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "6b45565a-d96c-541d-806b-0321c1a17d4d" );

		private List<StatusEffectInstance> m_linkedEffects = new List<StatusEffectInstance>();

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// The effects from this ability now applied, one per linked target.
		/// </summary>
		public List<StatusEffectInstance> LinkedEffects
		{
			get { return m_linkedEffects; }
		}

		public override void HandleOnMyEffectApplied( StatusEffectInstance statusEffect )
		{
			base.HandleOnMyEffectApplied( statusEffect );
			if ( !m_linkedEffects.Contains( statusEffect ) )
			{
				m_linkedEffects.Add( statusEffect );
			}
		}

		public override void HandleOnMyEffectRemoved( StatusEffectInstance statusEffect )
		{
			base.HandleOnMyEffectRemoved( statusEffect );
			m_linkedEffects.Remove( statusEffect );
		}
	}
}
