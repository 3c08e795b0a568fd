/*
 * Holds a serializable pointer to a progression table by ID and resolves it on first use through
 * the resource manager, caching the result in m_data. Data, the component accessor and every
 * forwarding property trigger that resolution when nothing is cached, so callers never need to
 * call AssignReference first. If the lookup fails or finds a record of another type, the shared
 * Empty object is used instead, and during play the ID is also cleared so the reference reads as
 * unset.
 */
using Onyx;
using System;
using Game.GameData;

namespace Game.GameData
{
	[Serializable]
	public class BaseProgressionTableGameDataReference : GameDataReference
	{
		public override Guid[] GetDataTypes () { return s_dataTypeIDs; }

		protected override GameDataObject	GetGameDataObject() { return Data; }

		#region Properties and fields
		BaseProgressionTableGameData m_data;
		public BaseProgressionTableGameData Data
		{
			get
			{
				if (m_data != null)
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

			// The as cast turns both a missing record and a record of a different type into null,
			// so both take the fallback below.
			m_data = ResourceManager.GetGameDataObject(ID) as BaseProgressionTableGameData;

			if (m_data == null)
			{
				m_data = BaseProgressionTableGameData.Empty;

				if (UnityEngine.Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}
		#endregion Properties and fields

		#region BaseProgressionTableGameData Accessors
		public BaseProgressionTableComponent	BaseProgressionTableComponent		{ get {  if (m_data != null) { return m_data.BaseProgressionTableComponent; } else { AssignReference(); return m_data.BaseProgressionTableComponent; } } }

		public UnlockableAbility[]		AbilityUnlocks		{ get { return this.BaseProgressionTableComponent.AbilityUnlocks; } }
		public AIDecisionTreeCollectionItem[]		DefaultDecisionTrees		{ get { return this.BaseProgressionTableComponent.DefaultDecisionTrees; } }
		public AIDecisionTreeSelectionType		DecisionTreeSelectionType		{ get { return this.BaseProgressionTableComponent.DecisionTreeSelectionType; } }
		public CustomAIDefinitionGameData		DefaultCustomAI		{ get { return this.BaseProgressionTableComponent.DefaultCustomAI; } }
		public Guid		DefaultCustomAIID		{ get { return this.BaseProgressionTableComponent.DefaultCustomAIID; } }
		public CustomAIDefinitionGameData		DefaultCustomAI2		{ get { return this.BaseProgressionTableComponent.DefaultCustomAI2; } }
		public Guid		DefaultCustomAI2ID		{ get { return this.BaseProgressionTableComponent.DefaultCustomAI2ID; } }
		#endregion BaseProgressionTableGameData Accessors

		/// <summary>
		/// GetDataTypes returns this one shared array, which here lists three accepted type IDs.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid("fe3a5b96-e1d1-42e4-ab7b-4e0c739f1fa4"), new Guid("641e50f5-6e18-4a0a-ac34-217b1ae7474d"), new Guid("42f11248-4c19-4bb9-a7a9-2ee3ab57f09e") };
	}
}
