/*
 * Holds one player-editable AI behavior: a named, ordered list of conditional action sets and the
 * character classes it applies to, all kept in one inner data holder. The behavior can be built
 * from game data, from a character class, or by Init, and Duplicate copies it under a fresh Guid.
 * GenerateDecisionTree turns the sets into a flat node list: a root, then one conditional node per
 * set, then an action node and a targeting node per ability. GetBestActionSet picks an action at
 * runtime, and Save, SaveJson and Load move the fields through a version-tagged binary or JSON
 * stream in one fixed order.
 */
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;
using AIDecisionTreeData = Onyx.AIDecisionTreeData;
using Onyx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Game
{
	// Referred to as Custom AI within the UI, "Custom AI" differentiates it from the "AI Data Package", which is generated scripting AI
	[Serializable]
	public class CustomAIBehavior : IPersistentData, IPersistentDataJson
	{		
		/// <summary>
		/// Type identifier written by the save system for this class; it must stay fixed, or saved
		/// behaviors can no longer be matched to this type when they are loaded.
		/// </summary>
		public static readonly Guid TypeID = new Guid("15b58ead-8307-46cd-af58-81313481156f");
		/// <summary>
		/// Version returned by GetSaveVersion and passed back to Load; Load accepts 1 and 2 and
		/// throws on any other value.
		/// </summary>
		public const int SaveVersion = 2;
		
		/// <summary>
		/// Records the version handed to the last Load call; it is NonSerialized, so it is not
		/// carried along by runtime serialization.
		/// </summary>
		[NonSerialized]
		private int m_loadVersion;
	
		/// <summary>
		/// Inner holder for every persisted field. Its members are NonSerialized, so they are
		/// written only by the explicit Save and SaveJson methods below and not by runtime
		/// serialization.
		/// </summary>
		[Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public string Name = String.Empty;
			[NonSerialized]
			public List<GameData.CharacterClass> SupportedClasses = new List<GameData.CharacterClass>();
			[NonSerialized]
			public List<AIConditionalActionSet> ConditionalActionSets = new List<AIConditionalActionSet>();
			[NonSerialized]
			public Guid Guid = new Guid("00000000-0000-0000-0000-000000000000");
			[NonSerialized]
			public bool CanEdit = true;
			[NonSerialized]
			public string Description = String.Empty;
		}
		
		/// <summary>
		/// The public properties below read and write through this one instance, and the load
		/// methods fill it directly.
		/// </summary>
		[HideInInspector]
		private PersistentData m_persistentCustomAIBehavior = new PersistentData();
		
		/// <summary>
		/// Every property from here to Description simply forwards to the same field of
		/// m_persistentCustomAIBehavior.
		/// </summary>
		public string Name
		{
			get { return m_persistentCustomAIBehavior.Name;  }
			set { m_persistentCustomAIBehavior.Name = value; }
		}
		public List<GameData.CharacterClass> SupportedClasses
		{
			get { return m_persistentCustomAIBehavior.SupportedClasses;  }
			set { m_persistentCustomAIBehavior.SupportedClasses = value; }
		}
		public List<AIConditionalActionSet> ConditionalActionSets
		{
			get { return m_persistentCustomAIBehavior.ConditionalActionSets;  }
			set { m_persistentCustomAIBehavior.ConditionalActionSets = value; }
		}
		public Guid Guid
		{
			get { return m_persistentCustomAIBehavior.Guid;  }
			set { m_persistentCustomAIBehavior.Guid = value; }
		}
		// If false then the user cannot edit or delete this Behavior
		// If true then only the user can edit or delete this Behavior
		public bool CanEdit
		{
			get { return m_persistentCustomAIBehavior.CanEdit;  }
			set { m_persistentCustomAIBehavior.CanEdit = value; }
		}
		public string Description
		{
			get { return m_persistentCustomAIBehavior.Description;  }
			set { m_persistentCustomAIBehavior.Description = value; }
		}
		/// <summary>
		/// This class never assigns it; GenerateDecisionTree returns a new tree and does not store
		/// it here.
		/// </summary>
		public AIDecisionTreeData GeneratedDecisionTree;
		/// <summary>
		/// Disk path used by Delete; Save and SaveJson do not write it.
		/// </summary>
		public string FileName;

		public CustomAIBehavior()
		{		
		}

		/// <summary>
		/// Builds a read-only behavior from authored game data; each authored set is wrapped in an
		/// AIConditionalActionSet that receives this behavior as its owner.
		/// </summary>
		public CustomAIBehavior( GameData.CustomAIDefinitionGameData gameData )
		{		
			Name = gameData.GetDisplayName();
			Description = gameData.GetDescription();
			ConditionalActionSets = new List<AIConditionalActionSet>();
			for ( int conditionalIndex = 0; conditionalIndex < gameData.ConditionalActionSets.Length; ++conditionalIndex )
			{
				GameData.CustomAIConditionalActionSet conditionalActionSet = gameData.ConditionalActionSets[conditionalIndex];
				AIConditionalActionSet conditionalHelper = new AIConditionalActionSet( this, conditionalActionSet );
				ConditionalActionSets.Add( conditionalHelper );
			}
			SupportedClasses = new List<GameData.CharacterClass>();
			for ( int i = 0; i < gameData.SupportedClasses.Count; ++i )
			{
				// Each supported-class entry of the game data is cast to the CharacterClass enum.
				SupportedClasses.Add( (GameData.CharacterClass)gameData.SupportedClasses[i] );
			}

			Guid = gameData.ID;
			// Marks behaviors that come from game data as not editable, unlike those made by the
			// class constructor or by Init.
			CanEdit = false;
		}	
		
		/// <summary>
		/// Starts a new editable behavior for one class. The lists already exist from the field
		/// initializers, so this adds the class and one empty conditional action set.
		/// </summary>
		public CustomAIBehavior( GameData.CharacterClassGameData characterClass )
		{		
			GenerateDefaultName(characterClass.GetDisplayName());
			SupportedClasses.Add((GameData.CharacterClass)characterClass);
			
			ConditionalActionSets.Add( new AIConditionalActionSet() );

			Guid = Guid.NewGuid();
			CanEdit = true;
		}
		
		/// <summary>
		/// Prepares a blank editable behavior with a default name, one conditional set that is
		/// given this behavior through its Init, a new Guid and CanEdit true.
		/// </summary>
		public void Init()
		{
			GenerateDefaultName(String.Empty);
			AIConditionalActionSet conditional = new AIConditionalActionSet();
			conditional.Init( this );
			ConditionalActionSets.Add( conditional );
			
			Guid = Guid.NewGuid();
			CanEdit = true;
		}
		
		/// <summary>
		/// Formats the default name from a string-table entry with the class name inserted; Init
		/// passes an empty class name.
		/// </summary>
		public void GenerateDefaultName(string className)
		{
			Name = GuiStringTable.Format(3215, className);
		}

		public void AddSupportedClassForAbility(GameData.GenericAbilityGameData ability)
		{
			if (DataObject.IsNullOrEmpty(ability))
			{
				return;
			}
			GameData.CharacterClass abilityClass = ability.AbilityClass;
			// Adds the ability's class only if it is not None and is not in the list yet, so
			// repeated calls never add duplicates.
			if (!SupportedClasses.Contains(abilityClass) && abilityClass != GameData.CharacterClass.None)
			{
				SupportedClasses.Add(abilityClass);
			}
		}
		
		public override string ToString()
		{
			if (this == null)
			{
				return String.Empty;
			}
			return Name;
		}

		/// <summary>
		/// Makes an editable copy. Init supplies a new Guid and CanEdit true, and its placeholder
		/// set is cleared before the copies go in; Description and FileName stay at their defaults.
		/// </summary>
		public CustomAIBehavior Duplicate()
		{
			CustomAIBehavior newBehavior = new CustomAIBehavior();
			newBehavior.Init();
			newBehavior.Name = Name + " " + GuiStringTable.GetText(3217);
			// Init added one default set, and the class list may hold entries, so both lists are
			// emptied before copying.
			newBehavior.ConditionalActionSets.Clear();
			newBehavior.SupportedClasses.Clear();
			
			for ( int i = 0; i < ConditionalActionSets.Count; ++i )
			{
				// Each set is duplicated with the new behavior as its owner instead of being
				// shared with the source.
				newBehavior.ConditionalActionSets.Add( ConditionalActionSets[i].Duplicate( newBehavior ) );
			}
			for ( int i = 0; i < SupportedClasses.Count; ++i )
			{
				newBehavior.SupportedClasses.Add( SupportedClasses[i] );
			}
		
			return newBehavior;
		}


		// Like the generated AIDataPackages, CustomAIBehaviors are saved as separate files on disk.
		// This is the delete method that removes them from disk
		public void Delete()
		{
			// File.Exists returns false for a missing or null path, so this is a no-op when no
			// file is present.
			if ( File.Exists( FileName ) )
				File.Delete( FileName );
		}

		bool IsTargetingConditionalSet( GameData.CustomAIConditionalScriptSetGameData conditionalScriptSet )
		{
			return conditionalScriptSet.AIConditionalType == GameData.CustomAIConditionalScriptType.Targeting;
		}
		
		/// <summary>
		/// Must be the first node added: it takes NodeID 0, and later nodes take the list count as
		/// their ID, so each ID equals the node's list index.
		/// </summary>
		AIConditionalNode CreateRootNode( List<FlowChartNode> aiNodes )
		{
			AIConditionalNode root = new AIConditionalNode();
			root.NodeID = 0;
			// All conditional nodes use the Random play type, both this root and the per-set nodes
			// below it.
			root.PlayType = DecisionTreePlayType.Random;
			root.ContainerNodeID = -1;
			root.Links = new List<FlowChartLink>();
			
			aiNodes.Add(root);

			return root;
		}

		AIConditionalNode CreateDecisionTreeConditionalNode( AIConditionalActionSet conditionalActionSet, AIConditionalNode rootNode, List<FlowChartNode> aiNodes )
		{
			AIConditionalNode conditionalNode = new AIConditionalNode();
			// The ID is read before the node is added, so it matches its list index; for example,
			// the first set's node gets ID 1 after the root.
			conditionalNode.NodeID = aiNodes.Count;
			conditionalNode.PlayType = DecisionTreePlayType.Random;
			conditionalNode.ContainerNodeID = -1;
			conditionalNode.Links = new List<FlowChartLink>();

			// Links only record parent and child IDs, so the node can be linked before it is added
			// to the list.
			LinkNodes( rootNode, conditionalNode );

			aiNodes.Add(conditionalNode);
			
			for ( int i = 0; i < conditionalActionSet.ConditionalSets.Count; ++i )
			{
				GameData.CustomAIConditionalScriptSetGameData conditionalAIScriptSet = conditionalActionSet.ConditionalSets[i].ConditionalSet;
				// Targeting-type script sets are left out here;
				// CreateDecisionTreeAITargetingDataNode attaches them to the targeting node.
				if ( !IsTargetingConditionalSet( conditionalAIScriptSet ) )
				{
					ConditionalExpression expression = conditionalAIScriptSet.ConditionalScripts;
					
					if ( conditionalActionSet.ConditionalSets[i].ShouldNotConditional )
					{
						// Negation is done on a clone rather than on the expression held by the
						// script set. Each call gets Not set, and And is swapped with Or, so "A
						// And B" becomes "not A Or not B".
						expression = (expression as ExpressionComponent).Clone() as ConditionalExpression;
						
						for ( int j = 0; j < expression.Components.Count; ++j )
						{
							(expression.Components[j] as ConditionalCall).Not = true;
							(expression.Components[j] as ConditionalCall).Operator = (expression.Components[j] as ConditionalCall).Operator == LogicalOperator.And ? LogicalOperator.Or : LogicalOperator.And;
						}
					}
					
					conditionalNode.Conditionals.Components.Add( expression );
				}

				// Check for a cooldown and add it as a MQL call
				if ( conditionalActionSet.Cooldown > 0.0f )
				{
					ConditionalCall cooldownCall = new ConditionalCall();
					
					cooldownCall.Data.FullName = "Boolean AreDecisionTreeConditionalNodeChildrenOffCooldown(Guid, Int32)";
					// The second parameter is this node's own ID, which ties the cooldown query to
					// this node's children.
					cooldownCall.Data.Parameters = new List<string> { "7d150000-0000-0000-0000-000000000000", conditionalNode.NodeID.ToString() };
					
					conditionalNode.Conditionals.Components.Add( cooldownCall );
				}
			}

			return conditionalNode;
		}

		// This creates a decision tree node where the cast ability actions are stored
		AIActionData CreateDecisionTreeActionDataNode( GameData.GenericAbilityGameData ability, float cooldown, GameData.AllowedMovementToTargetType movementTargetType, AIConditionalNode conditionalNodeParent, List<FlowChartNode> aiNodes )
		{
			// Builds the leaf that casts one ability, carrying the action set's cooldown and
			// movement rule, under the given conditional node.
			AIActionData actionData = new AIActionData();

			// Same ID scheme as the other nodes: the current list count, which becomes the node's
			// index.
			actionData.NodeID = aiNodes.Count;
			actionData.ContainerNodeID = -1;
			
			GameData.AIActionComponent command = new GameData.AIActionComponent();
			actionData.Component = command;
			
			actionData.Links = new List<FlowChartLink>();
			
			// The ability, cooldown and movement type are stored on the component through its
			// override setters.
			command.OverrideSetAbility( ability );
			command.OverrideSetCooldown( cooldown );
			command.OverrideSetAllowedMovementType( movementTargetType );

			LinkNodes( conditionalNodeParent, actionData );

			aiNodes.Add(actionData);
			
			return actionData;
		}

		/// <summary>
		/// Builds the targeting child of one action node, using the action set's filter and
		/// preferences and the targeting-type conditions of the whole conditional set.
		/// </summary>
		AITargetingData CreateDecisionTreeAITargetingDataNode( AIConditionalActionSet conditionalActionSet, AIActionSet actionSet, AIActionData parentActionNode, List<FlowChartNode> aiNodes )
		{
			AITargetingData targetingData = new AITargetingData();
		
			targetingData.NodeID = aiNodes.Count;
			targetingData.ContainerNodeID = -1;
			
			GameData.AITargetingComponent component = new GameData.AITargetingComponent();
			component.OverrideSetTargetingFilter(actionSet.TargetingFilter.TargetingFilter);
			targetingData.Component = component;
			
			// Preferences come straight from the action set, so every ability from one package
			// shares the same ones.
			targetingData.TargetingPreferences = actionSet.TargetingPreference.TargetingPreference;
			
			for ( int i = 0; i < conditionalActionSet.ConditionalSets.Count; ++i )
			{
				GameData.CustomAIConditionalScriptSetGameData conditionalAIScriptSet = conditionalActionSet.ConditionalSets[i].ConditionalSet;
				// Only targeting-type script sets apply here; the others have already gone onto
				// the conditional node.
				if ( !IsTargetingConditionalSet( conditionalAIScriptSet ) )
					continue;
				
				ConditionalExpression expression = conditionalAIScriptSet.ConditionalScripts;
				
				if ( conditionalActionSet.ConditionalSets[i].ShouldNotConditional )
				{
					// Uses the same clone-and-negate step as the conditional node: Not is set on
					// every call, and And and Or are swapped.
					expression = (expression as ExpressionComponent).Clone() as ConditionalExpression;
					
					for ( int j = 0; j < expression.Components.Count; ++j )
					{
						(expression.Components[j] as ConditionalCall).Not = true;
						(expression.Components[j] as ConditionalCall).Operator = (expression.Components[j] as ConditionalCall).Operator == LogicalOperator.And ? LogicalOperator.Or : LogicalOperator.And;
					}
				}
				
				targetingData.Conditionals.Components.Add( expression );
			}
			
			// The targeting node hangs under its action node, so each ability leaf has its own
			// targeting child.
			LinkNodes( parentActionNode, targetingData );
			
			aiNodes.Add(targetingData);
			
			return targetingData;
		}
		
		void LinkNodes( FlowChartNode parent, FlowChartNode child )
		{
           	// Adds a link from parent to child, stored on the parent only.
           	parent.Links.Add( new AIDecisionTreeLink( parent.NodeID, child.NodeID ) );
		}

		/// <summary>
		/// Builds a fresh tree on each call. For one set with one action set using a three-ability
		/// package, the nodes are root 0, conditional 1, then action and targeting pairs 2-3, 4-5
		/// and 6-7.
		/// </summary>
		public AIDecisionTreeData GenerateDecisionTree()
		{			
			AIDecisionTreeData data = new AIDecisionTreeData();
			GameData.AIDecisionTreeDataComponent component = new GameData.AIDecisionTreeDataComponent();
			data.Component = component;
			
			List<FlowChartNode> aiNodes = new List<FlowChartNode>();		

			AIConditionalNode conditionalRoot = CreateRootNode( aiNodes );

			for ( int i = 0; i < ConditionalActionSets.Count; ++i )
			{
				AIConditionalActionSet conditionalActionSet = ConditionalActionSets[i];
				
				// These nodes are the parent of the dedicated AIActionData node "CreateDecisionTreeActionDataNode"
				AIConditionalNode conditionalNode = CreateDecisionTreeConditionalNode( conditionalActionSet, conditionalRoot, aiNodes );

				for ( int j = 0; j < conditionalActionSet.ActionSets.Count; ++j )
				{
					AIActionSet actionSet = conditionalActionSet.ActionSets[j];

					// An ability package takes priority: AbilityReference is used only when no
					// package is set.
					if (!DataObject.IsNullOrEmpty(actionSet.AbilityPackageReference))
					{
						// If the action uses an Ability Package, create Action Data Node for each ability in the package
						foreach (GameData.GenericAbilityGameData ability in actionSet.AbilityPackageReference.Abilities)
						{
							// Each ability in the package gets its own action node plus targeting
							// node, all under the same conditional node.
							AIActionData actionNode = CreateDecisionTreeActionDataNode(ability, actionSet.Cooldown, actionSet.AllowedMovementToTarget, conditionalNode, aiNodes);
							CreateDecisionTreeAITargetingDataNode(conditionalActionSet, actionSet, actionNode, aiNodes);
						}
					}
					else
					{
						// The action will for sure use an ability
						AIActionData actionNode = CreateDecisionTreeActionDataNode(actionSet.AbilityReference, actionSet.Cooldown, actionSet.AllowedMovementToTarget, conditionalNode, aiNodes);
						CreateDecisionTreeAITargetingDataNode(conditionalActionSet, actionSet, actionNode, aiNodes);
					}
				}
			}
			
			// The flat list is already in ID order, because each node's ID was its index at the
			// moment it was added.
			data.Nodes = aiNodes;

			// The tree takes this behavior's Guid as its ID.
			data.ID = Guid;

			return data;
		}


		// Since deleting individual CustomAIConditionalScriptSetGameData will make empty AIConditionals we need to clean them up
		public void ValidateBehavior()
		{
			// Set only when a whole conditional action set is removed because its conditional sets
			// ran out; other removals are not logged.
			bool foundInvalidNode = false;
			
			// Indices run backwards so that RemoveAt does not shift the entries not yet visited.
			for (int i = ConditionalActionSets.Count - 1; i >= 0; --i)
			{
				AIConditionalActionSet conditionalActionSet = ConditionalActionSets[i];
				// Every kept set gets this behavior as its parent again, which also covers sets
				// just loaded or copied.
				conditionalActionSet.SetParentBehavior( this );
				
				// Check the conditional sets
				for (int j = conditionalActionSet.ConditionalSets.Count - 1; j >= 0; --j)
				{
					AIConditionalSet conditionalSet = conditionalActionSet.ConditionalSets[j];
					
					// A conditional set whose script set game data is null or empty is dropped,
					// and if none remain, the whole conditional action set is removed.
					if ( DataObject.IsNullOrEmpty( conditionalSet.ConditionalSet ) )
					{
						conditionalActionSet.ConditionalSets.RemoveAt(j);
						
						if ( conditionalActionSet.ConditionalSets.Count == 0 )
						{
							// Remove the entire conditional node
							ConditionalActionSets.RemoveAt(i);
							foundInvalidNode = true;
							continue;
						}
					}
					
					
					// Check the action sets
					for (int k = conditionalActionSet.ActionSets.Count - 1; k >= 0; --k)
					{
						AIActionSet actionSet = conditionalActionSet.ActionSets[k];
						
						// Deleting Abilities and Ability Packages should not cause empty Action Sets on Custom AI Behaviors
						if ( DataObject.IsNullOrEmpty( actionSet.AbilityReference) && DataObject.IsNullOrEmpty( actionSet.AbilityPackageReference ) )
						{
							// An action set with neither an ability nor a package is dropped, and
							// the conditional action set is removed once its action list is empty.
							conditionalActionSet.ActionSets.RemoveAt(k);
							
							if ( conditionalActionSet.ActionSets.Count == 0 )
							{
								// Remove the entire conditional node
								ConditionalActionSets.RemoveAt(i);
								j = 0;
							}
						}
					}
				}
			}
			
			// Only conditional-set removals are reported; removals caused by empty action sets
			// pass without a log entry.
			if (foundInvalidNode)
			{
				Debug.LogError("Custom AI Behavior found with invalid nodes: " + Name);
			}
		}

		/// <summary>
		/// Sets are tried in list order, so earlier sets take priority; the first one whose
		/// conditionals pass and that yields a non-null action set wins, and null means none
		/// matched.
		/// </summary>
		public AIActionSet GetBestActionSet( AIController aiController )
		{
			CharacterStats controllingCharacterStats = aiController.GetComponent<CharacterStats>();
			for ( int index = 0; index < ConditionalActionSets.Count; index++ )
			{
				AIConditionalActionSet conditionalActionSet = ConditionalActionSets[index];
				// Passing conditionals are not enough: GetActionToCall may still return null, and
				// then the search moves on to the next set.
				if ( conditionalActionSet.DoConditionalsPass() )
				{
					AIActionSet actionSet = conditionalActionSet.GetActionToCall( controllingCharacterStats );
					if ( actionSet != null )
						return actionSet;
				}
			}

			return null;
		}
		
		#region IPersistentData Implementation
		/// <summary>
		/// Gives the save system the constant TypeID that identifies this class.
		/// </summary>
		public virtual Guid GetTypeID()
		{
			return CustomAIBehavior.TypeID;
		}
		// Supports save version 1 thru 2
		public virtual int GetSaveVersion()
		{
			return CustomAIBehavior.SaveVersion;
		}
		
		public virtual void PreSave() {}
		public virtual void PostLoad() {}
		public virtual bool ShouldSave() { return true; }
		
		/// <summary>
		/// Write order is Name, class count and enums, set count with per-set version, type ID and
		/// payload, then Guid, CanEdit and Description. LoadVersion2 reads in exactly this order.
		/// </summary>
		public virtual void Save( BinaryWriter writer )
		{
			PersistentUtils.WriteString( writer, m_persistentCustomAIBehavior.Name );
			
			PersistentUtils.WriteInt( writer, m_persistentCustomAIBehavior.SupportedClasses.Count );
			for ( int i = 0; i < m_persistentCustomAIBehavior.SupportedClasses.Count; ++i )
			{
				PersistentUtils.WriteEnum( writer, m_persistentCustomAIBehavior.SupportedClasses[i] );
			}
			
			PersistentUtils.WriteInt( writer, m_persistentCustomAIBehavior.ConditionalActionSets.Count );
			for ( int i = 0; i < m_persistentCustomAIBehavior.ConditionalActionSets.Count; ++i )
			{
				// Version and type ID come before each set's payload, which lets the loader create
				// the right type and pass it the right version.
				PersistentUtils.WriteInt( writer, m_persistentCustomAIBehavior.ConditionalActionSets[i].GetSaveVersion() );
				PersistentUtils.WriteGuid( writer, m_persistentCustomAIBehavior.ConditionalActionSets[i].GetTypeID() );
				
				// Each set's PreSave runs right before that set's Save, the same order SaveJson
				// uses.
				m_persistentCustomAIBehavior.ConditionalActionSets[i].PreSave();
				m_persistentCustomAIBehavior.ConditionalActionSets[i].Save( writer );
			}
			
			PersistentUtils.WriteGuid( writer, m_persistentCustomAIBehavior.Guid );
			PersistentUtils.WriteBool( writer, m_persistentCustomAIBehavior.CanEdit );
			PersistentUtils.WriteString( writer, m_persistentCustomAIBehavior.Description );
		}
		
		/// <summary>
		/// Writes the same fields as Save as JSON members, with a comma before each member after
		/// Name and commas only between array items.
		/// </summary>
		public virtual void SaveJson( StringBuilder writer )
		{
			PersistentUtils.WriteJsonString( writer, "Name", m_persistentCustomAIBehavior.Name );
			
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonArrayBegin( writer, "SupportedClasses" );
			
			for ( int i = 0; i < m_persistentCustomAIBehavior.SupportedClasses.Count; ++i )
			{
				// The first array item gets no leading comma, so the array stays valid JSON.
				if ( i != 0 )
				{
					PersistentUtils.WriteJsonComma( writer );
				}
				PersistentUtils.WriteJsonArrayValue( writer, m_persistentCustomAIBehavior.SupportedClasses[i].ToString() );
			}
			PersistentUtils.WriteJsonArrayEnd( writer );
			
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonArrayBegin( writer, "ConditionalActionSets" );
			
			for ( int i = 0; i < m_persistentCustomAIBehavior.ConditionalActionSets.Count; ++i )
			{
				if ( i != 0 )
				{
					PersistentUtils.WriteJsonComma( writer );
				}
				PersistentUtils.WriteJsonObjectBegin( writer );
				
				m_persistentCustomAIBehavior.ConditionalActionSets[i].PreSave();
				m_persistentCustomAIBehavior.ConditionalActionSets[i].SaveJson( writer );

				PersistentUtils.WriteJsonObjectEnd( writer );
			}
			PersistentUtils.WriteJsonArrayEnd( writer );
			
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "Guid", m_persistentCustomAIBehavior.Guid );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonBool( writer, "CanEdit", m_persistentCustomAIBehavior.CanEdit );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonString( writer, "Description", m_persistentCustomAIBehavior.Description );
		}
		
		/// <summary>
		/// Registers this object with the save manager before reading any fields, then dispatches
		/// on the version.
		/// </summary>
		public virtual void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
		
			switch (m_loadVersion)
			{
				case 2:					LoadVersion2( reader );				break;
				case 1:					LoadVersion1( reader );				break;
				// Versions other than 1 and 2 throw instead of reading the stream.
				default:				throw new Exception( "Invalid version number " + version.ToString() + " passed into CustomAIBehavior." );
			}
		}

		public virtual void LoadJson( JsonTextReader jsonReader )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}
		
		/// <summary>
		/// Reads fields in the order Save writes them. Each set's type comes from its saved type ID
		/// through the save manager and is created through its parameterless constructor.
		/// </summary>
		private void LoadVersion2( BinaryReader reader )
		{
			m_persistentCustomAIBehavior.Name = PersistentUtils.ReadString( reader );
			
			SupportedClasses.Clear();
			int supportedClassCount = PersistentUtils.ReadInt( reader );
			for ( int i = 0; i < supportedClassCount; ++i )
			{
				m_persistentCustomAIBehavior.SupportedClasses.Add( (GameData.CharacterClass)PersistentUtils.ReadEnum( reader, typeof( GameData.CharacterClass ) ) );
			}
			
			ConditionalActionSets.Clear();
			int conditionalCount = PersistentUtils.ReadInt( reader );
			for ( int i = 0; i < conditionalCount; ++i )
			{
				int saveVersion = PersistentUtils.ReadInt( reader );
					
				// The version integer comes before the type GUID in the stream, matching the order
				// Save writes them.
				Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
				AIConditionalActionSet conditionalAIHelper = Activator.CreateInstance( type ) as AIConditionalActionSet;
		
				conditionalAIHelper.Load( reader, saveVersion );			
				m_persistentCustomAIBehavior.ConditionalActionSets.Add( conditionalAIHelper );
			}
			
			m_persistentCustomAIBehavior.Guid = PersistentUtils.ReadGuid( reader );
			m_persistentCustomAIBehavior.CanEdit = PersistentUtils.ReadBool( reader );
			m_persistentCustomAIBehavior.Description = PersistentUtils.ReadString( reader );
		}
		
		/// <summary>
		/// Same layout as version 2 but with no Description at the end, so Description keeps the
		/// value it already had.
		/// </summary>
		private void LoadVersion1( BinaryReader reader )
		{
			m_persistentCustomAIBehavior.Name = PersistentUtils.ReadString( reader );
			
			SupportedClasses.Clear();
			int supportedClassCount = PersistentUtils.ReadInt( reader );
			for ( int i = 0; i < supportedClassCount; ++i )
			{
				m_persistentCustomAIBehavior.SupportedClasses.Add( (GameData.CharacterClass)PersistentUtils.ReadEnum( reader, typeof( GameData.CharacterClass ) ) );
			}
			
			ConditionalActionSets.Clear();
			int conditionalCount = PersistentUtils.ReadInt( reader );
			for ( int i = 0; i < conditionalCount; ++i )
			{
				int saveVersion = PersistentUtils.ReadInt( reader );
				
				Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
				AIConditionalActionSet conditionalAIHelper = Activator.CreateInstance( type ) as AIConditionalActionSet;

				conditionalAIHelper.Load( reader, saveVersion );			
				m_persistentCustomAIBehavior.ConditionalActionSets.Add( conditionalAIHelper );
			}
			
			m_persistentCustomAIBehavior.Guid = PersistentUtils.ReadGuid( reader );
			m_persistentCustomAIBehavior.CanEdit = PersistentUtils.ReadBool( reader );
		}
		#endregion
	}
}
