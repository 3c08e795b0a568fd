using System.Collections.Generic;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The window where the player gives each party member its custom AI behaviours, one per slot.
	/// The choices are kept per member while the window is open and given to the members' AI when
	/// it closes: each member's auto attack then runs the decision trees of its chosen behaviours.
	/// </summary>
	public class UIAiCustomizerManager : UISingletonHudWindow<UIAiCustomizerManager>, ISelectAnObjectMutable<CharacterStats>
	{
		/// <summary>
		/// The behaviours chosen for one party member, by slot; an empty slot holds null.
		/// </summary>
		public class PartyMemberBehaviorSettings
		{
			public List<CustomAIBehavior> Behaviors = new List<CustomAIBehavior>();
		}

		public UIBehaviorPickerWindow BehaviorPickerWindow;

		[Tooltip("Opens the behaviour editor for the selected party member; closing the editor comes back here.")]
		public UIMultiSpriteImageButton EditBehaviorsButton;

		[Tooltip("Shows the description of the script or setting under the pointer.")]
		public TextMeshPro ScriptTooltipLabel;

		[Tooltip("How many behaviours each party member can have.")]
		public int BehaviorSlotCount = 3;

		private CharacterStats m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();
		private readonly Dictionary<CharacterStats, PartyMemberBehaviorSettings> m_settings = new Dictionary<CharacterStats, PartyMemberBehaviorSettings>();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		public CharacterStats SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				if (m_selectedObject != value)
				{
					m_selectedObject = value;
					m_onSelectedObjectChanged.Trigger();
				}
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (EditBehaviorsButton)
			{
				EditBehaviorsButton.onClick += OnEditBehaviors;
			}
		}

		/// <summary>
		/// This window closes while the editor is up (the editor shows it again when it closes); the editor drops its
		/// character when it closes, so the member is handed on after it shows.
		/// </summary>
		private void OnEditBehaviors(GameObject sender)
		{
			CharacterStats member = SelectedObject;
			HideWindow();
			if (UIAIBehaviorEditor.Instance.ShowWindow())
			{
				((ISelectAnObjectMutable<CharacterStats>)UIAIBehaviorEditor.Instance).SelectedObject = member;
			}
		}

		public void SetScriptTooltip(string text)
		{
			if (ScriptTooltipLabel)
			{
				ScriptTooltipLabel.text = text;
			}
		}

		/// <summary>
		/// The member's behaviour choices, made with every slot empty the first time.
		/// </summary>
		public PartyMemberBehaviorSettings GetOrInitializePartyMemberBehaviorSettings(CharacterStats character)
		{
			PartyMemberBehaviorSettings settings;
			if (!m_settings.TryGetValue(character, out settings))
			{
				settings = new PartyMemberBehaviorSettings();
				for (int i = 0; i < BehaviorSlotCount; i++)
				{
					settings.Behaviors.Add(null);
				}
				m_settings[character] = settings;
			}
			return settings;
		}

		/// <summary>
		/// Gives each member whose choices were opened the decision trees of its chosen behaviours.
		/// </summary>
		protected override bool Hide(bool forced)
		{
			foreach (KeyValuePair<CharacterStats, PartyMemberBehaviorSettings> entry in m_settings)
			{
				if (entry.Key == null)
				{
					continue;
				}
				PartyMember partyMember = entry.Key.GetComponent<PartyMember>();
				if (partyMember == null)
				{
					continue;
				}
				List<AIDecisionTreeData> trees = new List<AIDecisionTreeData>();
				foreach (CustomAIBehavior behavior in entry.Value.Behaviors)
				{
					if (behavior == null)
					{
						continue;
					}
					AIDecisionTreeData tree = behavior.GeneratedDecisionTree ?? behavior.GenerateDecisionTree();
					if (tree != null)
					{
						trees.Add(tree);
					}
				}
				partyMember.AutoAttackSettings.DecisionTrees = trees.ToArray();
			}
			return base.Hide(forced);
		}
	}
}
