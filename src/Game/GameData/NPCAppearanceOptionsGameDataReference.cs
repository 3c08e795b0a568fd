/*
 * Serializable link from an ID to an NPCAppearanceOptionsGameData object, resolved lazily through
 * the ResourceManager and cached in m_data. A missing or wrong-typed object is replaced by
 * NPCAppearanceOptionsGameData.Empty, and in play mode the ID is cleared as well. The body data,
 * subrace array, hair lists and colour lists below all read through NPCAppearanceOptionsComponent,
 * so any of them can trigger the first lookup.
 */
using System;
using Onyx;
using UnityEngine;
using OEIFormats;
using System.Collections.Generic;

namespace Game.GameData
{
	[Serializable]
	public class NPCAppearanceOptionsGameDataReference : GameDataReference
	{
		#region Static Fields

		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( NPCAppearanceOptionsGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private NPCAppearanceOptionsGameData m_data = null;

		#endregion Fields

		#region Constructors

		public NPCAppearanceOptionsGameDataReference()
		{
		}

		#endregion Constructors

		#region Methods

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		
		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();						
			// A null result here means either no match or an object of another type.
			m_data = ResourceManager.GetGameDataObject( ID ) as NPCAppearanceOptionsGameData;
			if( m_data == null )
			{
				m_data = NPCAppearanceOptionsGameData.Empty;
				if( Application.isPlaying )
				{
					// Outside play mode the ID is left in place even though the fallback is
					// cached.
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public NPCAppearanceOptionsGameData Data
		{
			get
			{
				if( m_data != null )
				{
					return m_data;
				}

				AssignReference();
				return m_data;
			}
		}

		#region NPCAppearanceOptionsComponent

		public NPCAppearanceOptionsComponent NPCAppearanceOptionsComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.NPCAppearanceOptionsComponent;
				}

				AssignReference();
				return m_data.NPCAppearanceOptionsComponent;
			}
		}

		public String NudeBodyVisualData
		{
			get { return NPCAppearanceOptionsComponent.NudeBodyVisualData; }
		}

		/// <summary>
		/// Returns the whole array from the component. To pick out a single subrace, use
		/// GetSubraceAppearanceData on Data.
		/// </summary>
		public SubraceAppearanceData[] SubraceAppearanceDatas
		{
			get { return NPCAppearanceOptionsComponent.SubraceAppearanceDatas; }
		}

		public HairLists MaleHairLists
		{
			get { return NPCAppearanceOptionsComponent.MaleHairLists; }
		}

		public HairLists FemaleHairLists
		{
			get { return NPCAppearanceOptionsComponent.FemaleHairLists; }
		}

		public List<OEIColor> MajorColorList
		{
			get { return NPCAppearanceOptionsComponent.MajorColorList; }
		}

		public List<OEIColor> TattooColorList
		{
			get { return NPCAppearanceOptionsComponent.TattooColorList; }
		}

		#endregion NPCAppearanceOptionsComponent

		#endregion Properties
	}
}
