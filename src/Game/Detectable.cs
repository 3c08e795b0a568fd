using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Something hidden (a trap, a secret stash) that characters find by perception. Active ones
	/// are listed for the characters' detection scans.
	/// </summary>
	public class Detectable : OnyxBehavior
	{
		public static readonly List<Detectable> ActiveDetectables = new List<Detectable>();

		[Tooltip( "Perception needed to spot this within a range of one unit; each point over it adds a unit." )]
		public int Difficulty;

		private bool m_isDetected;

		public bool IsDetected
		{
			get { return m_isDetected; }
		}

		public Trap Trap
		{
			get { return GetComponent<Trap>(); }
		}

		public Usable Usable
		{
			get { return GetComponent<Usable>(); }
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if ( !ActiveDetectables.Contains( this ) )
			{
				ActiveDetectables.Add( this );
			}
		}

		protected override void OnyxDisable()
		{
			ActiveDetectables.Remove( this );
			base.OnyxDisable();
		}

		public int GetDifficulty()
		{
			return Difficulty;
		}

		/// <summary>
		/// Marks this found; it is no longer scanned for.
		/// </summary>
		public void Detect( GameObject detector )
		{
			m_isDetected = true;
			ActiveDetectables.Remove( this );
		}
	}
}
