using System;
using System.Collections.Generic;
using System.Reflection;
using Game.GameData;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The party picker of scripted interactions. A response that needs a party member (to make
	/// its checks, use an ability or have a class) asks InteractionManager for one: the window then
	/// shows a portrait of each active party member, with the stats the following checks test. The
	/// player picks an available member (and, when asked, one of its abilities); the pick is stored
	/// in the response's skill check slot and the conversation moves on from the response.
	/// </summary>
	public class UIScriptedInteractionManager : UISingletonHudWindow<UIScriptedInteractionManager>, ISelectAnObjectMutable<CharacterStats>
	{
		/// <summary>
		/// What the waiting response asks of the party member to pick, and the pick itself.
		/// </summary>
		public class PartyMemberSelection
		{
			private readonly UIScriptedInteractionManager m_owner;
			private ConditionalExpression m_abilityFilter;
			private bool m_requireAbility;
			private bool m_requireClass;
			private CharacterClass m_class = CharacterClass.None;
			private GameObject m_forcedTarget;

			public PartyMemberSelection(UIScriptedInteractionManager owner)
			{
				m_owner = owner;
				ResponseIndex = -1;
				NodeID = -1;
				SpecifyIndex = -1;
			}

			/// <summary>
			/// The index of the response waiting for the pick; -1 when none is.
			/// </summary>
			public int ResponseIndex { get; private set; }

			public int NodeID { get; private set; }

			/// <summary>
			/// The skill check slot the picked member is stored in; -1 for none.
			/// </summary>
			public int SpecifyIndex { get; private set; }

			public bool IsActive
			{
				get { return NodeID >= 0; }
			}

			public void RequirePartyMember(int responseIndex, int nodeID, int specifyIndex)
			{
				Begin(responseIndex, nodeID, specifyIndex);
				m_owner.Open();
			}

			public void RequirePartyMemberAndAbility(int responseIndex, int nodeID, int specifyIndex, ConditionalExpression abilityFilter)
			{
				Begin(responseIndex, nodeID, specifyIndex);
				m_requireAbility = true;
				m_abilityFilter = abilityFilter;
				m_owner.Open();
			}

			public void RequirePartyMemberAndClass(int responseIndex, int nodeID, int specifyIndex, CharacterClass characterClass)
			{
				Begin(responseIndex, nodeID, specifyIndex);
				m_requireClass = true;
				m_class = characterClass;
				m_owner.Open();
			}

			/// <summary>
			/// The checks that follow are made by the given character: only it can be picked, to
			/// confirm the response.
			/// </summary>
			public void RequireConfirmForced(int responseIndex, int nodeID, Guid primaryTarget)
			{
				Begin(responseIndex, nodeID, -1);
				m_forcedTarget = InstanceID.GetObjectByID(primaryTarget);
				m_owner.Open();
			}

			/// <summary>
			/// Shows on each portrait the stats that the checks of the nodes following the response
			/// test (the stats named by their stat requirement conditionals).
			/// </summary>
			public void LoadFutureStatChecks(FlowChartNode responseNode, FlowChartPlayer player)
			{
				HashSet<object> stats = new HashSet<object>();
				FlowChart flowChart = player != null ? player.CurrentFlowChart : null;
				if (flowChart != null && responseNode != null)
				{
					for (int i = 0; i < responseNode.Links.Count; i++)
					{
						FlowChartNode next = flowChart.GetNode(responseNode.Links[i].ToNodeID);
						if (next != null)
						{
							AddCheckedStats(next.Conditionals, stats);
						}
					}
				}
				m_owner.SetCheckedStats(stats);
			}

			public bool IsRequiringAbility()
			{
				return m_requireAbility;
			}

			public bool IsRequiringClass()
			{
				return m_requireClass;
			}

			public ConditionalExpression AbilityFilter
			{
				get { return m_abilityFilter; }
			}

			public bool HasRequiringClass(CharacterStats stats)
			{
				return stats != null && stats.HasClass(m_class);
			}

			/// <summary>
			/// True when no character is forced, or the member is the forced one.
			/// </summary>
			public bool IsValidForcedSelection(PartyMember member)
			{
				return m_forcedTarget == null || (member != null && member.gameObject == m_forcedTarget);
			}

			/// <summary>
			/// Stores the picked member in the skill check slot and moves the conversation on from
			/// the waiting response.
			/// </summary>
			public void Complete(CharacterStats stats)
			{
				if (!IsActive || stats == null)
				{
					return;
				}
				if (SpecifyIndex >= 0)
				{
					SpecialCharacterInstanceID.SetSkillCheckGuid(SpecifyIndex, InstanceID.GetObjectID(stats.gameObject));
				}
				int nodeID = NodeID;
				Clear();
				m_owner.HideWindow();
				UISingletonHudWindow<UIConversationManager>.Instance.AdvancePlayerResponse(nodeID);
			}

			public void Clear()
			{
				Begin(-1, -1, -1);
			}

			private void Begin(int responseIndex, int nodeID, int specifyIndex)
			{
				ResponseIndex = responseIndex;
				NodeID = nodeID;
				SpecifyIndex = specifyIndex;
				m_requireAbility = false;
				m_abilityFilter = null;
				m_requireClass = false;
				m_class = CharacterClass.None;
				m_forcedTarget = null;
			}

			private static void AddCheckedStats(ExpressionComponent component, HashSet<object> stats)
			{
				ConditionalExpression expression = component as ConditionalExpression;
				if (expression != null)
				{
					for (int i = 0; i < expression.Components.Count; i++)
					{
						AddCheckedStats(expression.Components[i], stats);
					}
					return;
				}
				ConditionalCall call = component as ConditionalCall;
				MethodInfo method = call != null ? ScriptManager.GetMethod(call.Data.FullName) : null;
				if (method == null)
				{
					return;
				}
				foreach (StatRequirementAttribute attribute in method.GetCustomAttributes(typeof(StatRequirementAttribute), false))
				{
					int index = ScriptManager.GetIndexOfParameter(call, attribute.ParamTypeName);
					object value = index < 0 ? null : ScriptManager.GetParameterValue(call, index);
					if (value is Guid)
					{
						value = ResourceManager.GetGameDataObject((Guid)value);
					}
					if (value is AttributeType || value is AttributeGameData || value is SkillGameData)
					{
						stats.Add(value);
					}
				}
			}
		}

		[Tooltip("The portraits of the party members, in party order.")]
		public UIScriptedInteractionPartyPortrait[] PartyPortraits = new UIScriptedInteractionPartyPortrait[0];

		private PartyMemberSelection m_interactionManager;
		private CharacterStats m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public PartyMemberSelection InteractionManager
		{
			get
			{
				if (m_interactionManager == null)
				{
					m_interactionManager = new PartyMemberSelection(this);
				}
				return m_interactionManager;
			}
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		/// <summary>
		/// The picked party member. Picking one that can take part either shows its abilities
		/// (when the response asks for one) or completes the pick.
		/// </summary>
		public CharacterStats SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				if (m_selectedObject == value)
				{
					return;
				}
				m_selectedObject = value;
				m_onSelectedObjectChanged.Trigger();

				UIScriptedInteractionPartyPortrait portrait = GetPortrait(value);
				if (portrait == null || !portrait.IsAvailable)
				{
					return;
				}
				if (InteractionManager.IsRequiringAbility())
				{
					for (int i = 0; i < PartyPortraits.Length; i++)
					{
						if (PartyPortraits[i] != portrait)
						{
							PartyPortraits[i].HideAbilitySelector();
						}
					}
					portrait.ShowAbilitySelector();
				}
				else
				{
					InteractionManager.Complete(value);
				}
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			for (int i = 0; i < PartyPortraits.Length; i++)
			{
				if (PartyPortraits[i].AbilitySelector != null)
				{
					PartyPortraits[i].AbilitySelector.OnAbilitySelected += OnAbilitySelected;
				}
			}
		}

		/// <summary>
		/// Shows the window with a portrait for each active party member.
		/// </summary>
		private void Open()
		{
			m_selectedObject = null;
			List<PartyMember> members = PartyManager.Instance != null ? PartyManager.Instance.GetActivePartyMembers() : new List<PartyMember>();
			for (int i = 0; i < PartyPortraits.Length; i++)
			{
				UIScriptedInteractionPartyPortrait portrait = PartyPortraits[i];
				CharacterStats stats = i < members.Count ? members[i].GetComponent<CharacterStats>() : null;
				portrait.gameObject.SetActive(stats != null);
				if (stats == null)
				{
					continue;
				}
				portrait.SelectedObject = stats;
				portrait.Portrait.mainTexture = Game.Portrait.GetTexture(stats, Game.Portrait.Style.Small);
				if (portrait.AbilitySelector != null)
				{
					portrait.AbilitySelector.SetAbilityFilter(InteractionManager.AbilityFilter);
				}
				portrait.HideAbilitySelector();
				portrait.Reload();
				portrait.SetSelectionEnabled(true);
			}
			ShowWindow();
		}

		private void SetCheckedStats(HashSet<object> stats)
		{
			for (int i = 0; i < PartyPortraits.Length; i++)
			{
				if (PartyPortraits[i].SkillsPreview != null)
				{
					PartyPortraits[i].SkillsPreview.SetSkills(stats);
				}
			}
		}

		private UIScriptedInteractionPartyPortrait GetPortrait(CharacterStats stats)
		{
			if (stats == null)
			{
				return null;
			}
			for (int i = 0; i < PartyPortraits.Length; i++)
			{
				if (PartyPortraits[i].SelectedObject == stats)
				{
					return PartyPortraits[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The picked ability is published for the scripts as the interaction-selected game data.
		/// </summary>
		private void OnAbilitySelected(object sender, GenericAbilityGameData abilityData)
		{
			if (abilityData == null || m_selectedObject == null)
			{
				return;
			}
			SpecialGameDataID.Add(abilityData, SpecialGameDataID.SpecialGameDataType.InteractionSelected);
			InteractionManager.Complete(m_selectedObject);
		}

		/// <summary>
		/// Closing the window without a pick drops the waiting response.
		/// </summary>
		protected override bool Hide(bool forced)
		{
			InteractionManager.Clear();
			for (int i = 0; i < PartyPortraits.Length; i++)
			{
				PartyPortraits[i].SetSelectionEnabled(false);
			}
			return base.Hide(forced);
		}
	}
}
