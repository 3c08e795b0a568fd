using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The trait that gathers a cipher's focus.
	/// </summary>
	[Serializable]
	public class FocusTrait : AccruedResourceTrait
	{
		public static readonly new Guid TypeID = new Guid( "5ea9593c-2098-5969-911a-102a2e8edd29" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// Gains focus, rounded to whole points; a negative value spends it.
		/// </summary>
		public void AddFocus( float value )
		{
			int amount = Mathf.RoundToInt( value );
			if ( amount >= 0 )
			{
				RestoreResource( amount );
			}
			else
			{
				ExpendResource( -amount );
			}
		}

		/// <summary>
		/// Keeps the focus within a maximum that has changed.
		/// </summary>
		public void ValidateFocus()
		{
			ClampResource();
		}
	}
}
