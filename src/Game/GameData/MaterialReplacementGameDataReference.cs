/*
 * Serializable link from an ID to a material replacement data object, resolved lazily through the
 * ResourceManager and cached in m_data. An unknown or wrong-typed ID yields
 * MaterialReplacementGameData.Empty and, in play mode, also clears the ID. The material name and
 * the five replace flags below read through MaterialReplacementComponent, so reading any of them
 * can trigger the first lookup.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class MaterialReplacementGameDataReference : GameDataReference
	{
		#region Static Fields

		/// <summary>
		/// One array shared by every instance and returned as is by GetDataTypes.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( MaterialReplacementGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private MaterialReplacementGameData m_data = null;

		#endregion Fields

		#region Constructors

		public MaterialReplacementGameDataReference()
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
			// A null result, whether from no match or from a type mismatch, selects the fallback.
			m_data = ResourceManager.GetGameDataObject( ID ) as MaterialReplacementGameData;
			if( m_data == null )
			{
				m_data = MaterialReplacementGameData.Empty;
				if( Application.isPlaying )
				{
					// Cleared only while playing. Outside play mode the ID survives even though
					// the data is the fallback.
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public MaterialReplacementGameData Data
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

		#region MaterialReplacementComponent

		public MaterialReplacementComponent MaterialReplacementComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.MaterialReplacementComponent;
				}

				AssignReference();
				// Same check-then-resolve pattern as Data.
				return m_data.MaterialReplacementComponent;
			}
		}

		public String Material
		{
			get { return MaterialReplacementComponent.Material; }
		}

		public Boolean ReplaceColor
		{
			get { return MaterialReplacementComponent.ReplaceColor; }
		}

		public Boolean ReplaceNormal
		{
			get { return MaterialReplacementComponent.ReplaceNormal; }
		}

		public Boolean ReplaceEmissive
		{
			get { return MaterialReplacementComponent.ReplaceEmissive; }
		}

		public Boolean ReplaceTint
		{
			get { return MaterialReplacementComponent.ReplaceTint; }
		}

		public Boolean OnlySkinnedRenderers
		{
			get { return MaterialReplacementComponent.OnlySkinnedRenderers; }
		}

		#endregion MaterialReplacementComponent

		#endregion Properties
	}
}
