/*
 * Keeps one lazily created instance that maps each CharacterClass to its AI decision trees. The
 * constructor seeds an empty list for every enum value. OnDecisionTreeModified files a tree once
 * under its component's class, and GetClassDecisionTrees copies that class's list out.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

public class PartyDecisionTreeManager
{
	private PartyDecisionTreeManager()
	{
		//Generate a decision tree lookup for all class types.
		//Allow new class types to be added without code change
		Array characterClasses = Enum.GetValues(typeof(Game.GameData.CharacterClass));
		for (int i = 0; i < characterClasses.Length; ++i)
		{
			Game.GameData.CharacterClass characterClass = (Game.GameData.CharacterClass) characterClasses.GetValue(i);
			m_decisionTreeLookup[characterClass] = new List<AIDecisionTreeData>();
		}
	}

	/// <summary>
	/// Appends to buffer without clearing it, so a caller reusing a buffer must clear it first. An
	/// unknown class adds nothing.
	/// </summary>
	public void GetClassDecisionTrees(List<AIDecisionTreeData> buffer, Game.GameData.CharacterClass characterClass)
	{
		List<AIDecisionTreeData> classDecisionTrees;
		bool hasFound = m_decisionTreeLookup.TryGetValue(characterClass, out classDecisionTrees);
		if (hasFound)
		{
			buffer.AddRange(classDecisionTrees);
		}
	}
	
	/// <summary>
	/// Trees whose component is not an AIDecisionTreeDataComponent are ignored, and a tree already
	/// in its class list is not added twice.
	/// </summary>
	public void OnDecisionTreeModified(AIDecisionTreeData decisionTree)
	{
		//cast as our specific decision tree data component
		var component = decisionTree.Component as Game.GameData.AIDecisionTreeDataComponent;
		if (component != null)
		{
			Game.GameData.CharacterClass characterClass = component.CharacterClass;
			if (!m_decisionTreeLookup.ContainsKey(characterClass))
			{
				m_decisionTreeLookup.Add(characterClass, new List<AIDecisionTreeData>(new [] {decisionTree}));
			}
			else
			{
				List<AIDecisionTreeData> trees;
				m_decisionTreeLookup.TryGetValue(component.CharacterClass, out trees);
				if (!trees.Contains(decisionTree))
				{
					trees.Add(decisionTree);
				}
			}
		}
	}

	private static PartyDecisionTreeManager s_decisionTreeManager;
	public static PartyDecisionTreeManager Instance
	{
		get
		{
			if (s_decisionTreeManager == null)
			{
				s_decisionTreeManager = new PartyDecisionTreeManager();
			}
			return s_decisionTreeManager;
		}
	}

	/// <summary>
	/// Field initializers run before the constructor body, so the dictionary exists when the
	/// constructor seeds it; it starts with capacity 12.
	/// </summary>
	private Dictionary<Game.GameData.CharacterClass, List<AIDecisionTreeData>> m_decisionTreeLookup = DictionaryHelper.CreateWithEnumKey<Game.GameData.CharacterClass, List<AIDecisionTreeData>>(12);
}
