using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An object's visual states (OVS): each state shows its own child objects, and events (the
	/// object used, damaged, destroyed) or scripts move the object from one state to another by
	/// its transitions. The last damage taken is kept, so scripts can ask what struck the object.
	/// </summary>
	public class OVS : OnyxBehavior
	{
		[Serializable]
		public class VisualState
		{
			public VisualStateNameGameData Name;
			public GameObject[] ShownObjects = new GameObject[0];
		}

		[Serializable]
		public class StateTransition
		{
			public OVSEvent Event;

			/// <summary>
			/// The state the transition leaves; null for any state.
			/// </summary>
			public VisualStateNameGameData From;
			public VisualStateNameGameData To;
		}

		public List<VisualState> States = new List<VisualState>();
		public List<StateTransition> Transitions = new List<StateTransition>();

		public VisualStateNameGameData CurrentStateName { get; private set; }

		private DamageType m_lastDamageType = DamageType.None;
		private List<KeywordGameData> m_lastDamageKeywords = new List<KeywordGameData>();

		protected override void OnyxStart()
		{
			base.OnyxStart();
			if (CurrentStateName == null && States.Count > 0)
			{
				SetState(States[0].Name);
			}
		}

		/// <summary>
		/// Follows the first transition for the event from the current state.
		/// </summary>
		public void NotifyEvent(OVSEvent ovsEvent)
		{
			for (int i = 0; i < Transitions.Count; i++)
			{
				StateTransition transition = Transitions[i];
				if (transition.Event == ovsEvent && (transition.From == null || transition.From == CurrentStateName))
				{
					SetState(transition.To);
					return;
				}
			}
		}

		public bool CheckDamageType(DamageType damageType)
		{
			return m_lastDamageType == damageType;
		}

		public bool CheckDamageKeyword(KeywordGameData keyword)
		{
			return keyword != null && m_lastDamageKeywords.Contains(keyword);
		}

		/// <summary>
		/// A script or status effect moves the object straight to the state.
		/// </summary>
		public void OnScriptedTransition(VisualStateNameGameData stateName)
		{
			SetState(stateName);
		}

		private void SetState(VisualStateNameGameData stateName)
		{
			CurrentStateName = stateName;
			for (int i = 0; i < States.Count; i++)
			{
				bool shown = States[i].Name == stateName;
				GameObject[] objects = States[i].ShownObjects;
				for (int j = 0; j < objects.Length; j++)
				{
					if (objects[j] != null)
					{
						objects[j].SetActive(shown);
					}
				}
			}
		}
	}
}
