using System;

namespace Game
{
	/// <summary>
	/// An ability whose effects reach the allies around its owner.
	/// </summary>
	[Serializable]
	public class AuraAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "3083f054-8a17-50ce-8826-50ed938fb82b" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// How far the aura reaches: its area attack's adjusted blast radius.
		/// </summary>
		public float AdjustedAuraRadius
		{
			get
			{
				AttackAOE aoe = Attack as AttackAOE;
				return aoe != null ? aoe.AdjustedBlastRadius : 0f;
			}
		}
	}
}
