/*
 * Lazily resolves a serialized GUID to an AnchorPointAttachmentListDataType and exposes its
 * component and attachment list. AssignReference caches the found object or the shared Empty one.
 * When the lookup fails, it clears the ID only at play time.
 */
using System;
using Onyx;

namespace Game.GameData
{
	[Serializable]
	public class AnchorPointAttachmentListDataTypeReference : GameDataReference
	{
		/// <summary>
		/// Built from the data class's DataTypeID constant, so the accepted type follows that
		/// constant.
		/// </summary>
		private static Guid[]	s_dataTypeIDs = { new Guid( AnchorPointAttachmentListDataType.DataTypeID ) };

		private AnchorPointAttachmentListDataType m_data;

		public AnchorPointAttachmentListDataTypeReference()
        {}
		
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		
		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}
		
		public AnchorPointAttachmentListDataType Data
		{
			get
			{
				if ( m_data != null )
				{
					return m_data;
				}

				AssignReference();
				return m_data;
			}
		}

		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject( ID ) as AnchorPointAttachmentListDataType;
			if ( m_data == null )
			{
				m_data = AnchorPointAttachmentListDataType.Empty;

				if ( UnityEngine.Application.isPlaying )
				{
					ID = Guid.Empty;
				}
			}
		}

		/// <summary>
		/// The m_data check avoids repeating the lookup; after AssignReference, m_data is never
		/// null.
		/// </summary>
		public AnchorPointAttachmentListComponent AnchorPointAttachmentListComponent { get {
            if ( m_data != null ) { return m_data.AnchorPointAttachmentListComponent; }
            AssignReference();
            return m_data.AnchorPointAttachmentListComponent; } }
        public AnchorPointAttachmentItem[] AnchorPointAttachmentList => this.AnchorPointAttachmentListComponent.AnchorPointAttachmentList; 
  }
}
