// The UI part A's scene objects: the UI root with the window manager, the shared party-member selection and the
// windows of this part (character sheet, character creation, AI customizer and behaviour editor, conversation,
// action bar), each with the child widgets that the UI scene wires into its fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The UI root of part A's windows.</summary>
		public static GameObject UIARoot;

		static partial void BuildUIA(Report report, TextWriter log)
		{
			// The root is built inactive and woken once every window is wired, as a loaded scene is.
			UIARoot = new GameObject("UIRootA");
			UIARoot.SetActive(false);
			if (UIWindowManager.Instance == null)
			{
				AddWired<UIWindowManager>(UIARoot, "UIWindowManager");
			}
			if (UIGlobalSelectAPartyMember.Instance == null)
			{
				AddWired<UIGlobalSelectAPartyMember>(UIARoot, "UIGlobalSelectAPartyMember");
			}
			AddWired<UICharacterSheetManager>(UIARoot, "UICharacterSheetManager");
			AddWired<UIAiCustomizerManager>(UIARoot, "UIAiCustomizerManager");
			UIAIBehaviorEditor editor = AddWired<UIAIBehaviorEditor>(UIARoot, "UIAIBehaviorEditor");
			// The behaviour grid's and the conditional action set grid's item templates.
			editor.CustomBehaviorsGrid.RootPopulatedObject = Template<UIBehaviorGridItem>(editor.CustomBehaviorsGrid.gameObject, "BehaviorItem");
			editor.ConditionalActionSetGrid.RootPopulatedObject = Template<UIBehaviorConditionalActionSetGridItem>(editor.ConditionalActionSetGrid.gameObject, "ConditionalActionSetItem");
			UIConversationManager conversation = AddWired<UIConversationManager>(UIARoot, "UIConversationManager");
			UIARoot.SetActive(true);
			log.WriteLine("ui-a: window manager and " + UIARoot.GetComponentsInChildren<UIHudWindow>(true).Length + " window(s)");
		}

		/// <summary>
		/// A child object holding T, its widget fields wired to child objects as the scene file has them.
		/// </summary>
		static T AddWired<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			T component = go.AddComponent<T>();
			Wire(component, 3);
			return component;
		}

		/// <summary>
		/// An item template (kept under its grid, hidden by the grid on awake) holding T, wired.
		/// </summary>
		static GameObject Template<T>(GameObject grid, string name) where T : Component
		{
			return AddWired<T>(grid, name).gameObject;
		}

		/// <summary>
		/// Gives each unset widget field (a component or game object, public or serialized) its own child object,
		/// down to the given depth; unset lists start empty.
		/// </summary>
		static void Wire(Component component, int depth)
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					object value = field.GetValue(component);
					Type fieldType = field.FieldType;
					if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						if (value == null)
						{
							field.SetValue(component, Activator.CreateInstance(fieldType));
						}
						continue;
					}
					if (value != null && !(value is UnityEngine.Object && (UnityEngine.Object)value == null))
					{
						continue;
					}
					if (fieldType == typeof(GameObject))
					{
						GameObject child = new GameObject(field.Name);
						child.transform.SetParent(component.transform, false);
						field.SetValue(component, child);
					}
					else if (depth > 0 && typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract
						&& fieldType != typeof(Transform) && !fieldType.IsSubclassOf(typeof(UIHudWindow)))
					{
						GameObject child = new GameObject(field.Name);
						child.transform.SetParent(component.transform, false);
						Component added = child.AddComponent(fieldType);
						field.SetValue(component, added);
						Wire(added, depth - 1);
					}
				}
			}
		}
	}
}
