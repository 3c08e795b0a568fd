using System;
using System.Collections.Generic;
using System.IO;
using OEIFormats.FlowCharts.Quests;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A quest as an asset: its ID and flowchart, its kind, the nodes active in it and the
	/// description shown. Whether it has started, finished or failed is kept by the QuestManager.
	/// </summary>
	public class Quest : ScriptableObject
	{
		public Guid ID;
		public QuestType Type = QuestType.Quest;
		public List<int> ActiveStates = new List<int>();
		public int QuestDescriptionID;

		public QuestData Data { get; private set; }

		public string DebugName
		{
			get { return Data != null && !string.IsNullOrEmpty(Data.Filename) ? Path.GetFileNameWithoutExtension(Data.Filename) : ID.ToString(); }
		}

		/// <summary>
		/// Takes the quest's flowchart from the loaded quest data.
		/// </summary>
		public void Load(Guid id)
		{
			ID = id;
			Data = ResourceManager.QuestDataManager.GetQuestData(id);
			name = DebugName;
		}

		public QuestType GetQuestType()
		{
			return Type;
		}

		public bool IsStarted()
		{
			return QuestManager.Instance != null && QuestManager.Instance.HasQuestStarted(ID);
		}

		public bool IsComplete()
		{
			return QuestManager.Instance != null && QuestManager.Instance.IsQuestCompleted(ID);
		}

		public bool IsQuestFailed()
		{
			return QuestManager.Instance != null && QuestManager.Instance.IsQuestFailed(ID);
		}
	}
}
