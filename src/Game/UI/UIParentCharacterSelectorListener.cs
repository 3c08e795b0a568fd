using Onyx;
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// Follows the character selected by its parents, whichever kind of character that is: a live
	/// character (CharacterStats), a character being created (CharacterCreationCharacter) or a
	/// character's game data (CharacterStatsGameData). A change in any of them reloads the widget.
	/// </summary>
	public class UIParentCharacterSelectorListener : OnyxBehavior
	{
		private ISelectAnObject<CharacterStats> m_parentInstanceSelector;
		private ISelectAnObject<CharacterCreationCharacter> m_parentCreationSelector;
		private ISelectAnObject<CharacterStatsGameData> m_parentDataSelector;
		private bool m_init;

		/// <summary>
		/// Fired after every reload of the character.
		/// </summary>
		public readonly OnyxEvent OnReload = new OnyxEvent();

		public ISelectAnObject<CharacterStats> ParentInstanceSelector
		{
			get { return m_parentInstanceSelector; }
		}

		public ISelectAnObject<CharacterCreationCharacter> ParentCreationSelector
		{
			get { return m_parentCreationSelector; }
		}

		public ISelectAnObject<CharacterStatsGameData> ParentDataSelector
		{
			get { return m_parentDataSelector; }
		}

		/// <summary>
		/// The selected character, of whichever kind: the live character first, then the one being
		/// created, then the game data. Null when nothing is selected.
		/// </summary>
		public object CharacterObject
		{
			get
			{
				if (m_parentInstanceSelector != null && m_parentInstanceSelector.SelectedObject != null)
				{
					return m_parentInstanceSelector.SelectedObject;
				}
				if (m_parentCreationSelector != null && m_parentCreationSelector.SelectedObject != null)
				{
					return m_parentCreationSelector.SelectedObject;
				}
				if (m_parentDataSelector != null && m_parentDataSelector.SelectedObject != null)
				{
					return m_parentDataSelector.SelectedObject;
				}
				return null;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			CheckFindParent();
		}

		protected override void OnyxDestroy()
		{
			if (m_parentInstanceSelector != null)
			{
				m_parentInstanceSelector.OnSelectedObjectChanged.UnsubscribeSafe(NotifySelectionChanged);
			}
			if (m_parentCreationSelector != null)
			{
				m_parentCreationSelector.OnSelectedObjectChanged.UnsubscribeSafe(NotifySelectionChanged);
			}
			if (m_parentDataSelector != null)
			{
				m_parentDataSelector.OnSelectedObjectChanged.UnsubscribeSafe(NotifySelectionChanged);
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Runs the parent lookup if it has not run yet.
		/// </summary>
		public void CheckFindParent()
		{
			if (!m_init)
			{
				FindParent();
			}
		}

		/// <summary>
		/// Finds the nearest character selectors of each kind above this object, subscribes to them
		/// and reloads once.
		/// </summary>
		public virtual void FindParent()
		{
			// Set first so that a reload started from here does not search again.
			m_init = true;
			UIParentSelectorListener<CharacterStats>.FindAndSubscribe(ref m_parentInstanceSelector, transform, NotifySelectionChanged, false);
			UIParentSelectorListener<CharacterCreationCharacter>.FindAndSubscribe(ref m_parentCreationSelector, transform, NotifySelectionChanged, false);
			UIParentSelectorListener<CharacterStatsGameData>.FindAndSubscribe(ref m_parentDataSelector, transform, NotifySelectionChanged, false);
			if (m_parentInstanceSelector == null && m_parentCreationSelector == null && m_parentDataSelector == null)
			{
				Debug.LogError(string.Format("UIParentCharacterSelectorListener '{0}' does not have a character selector in its parents.", name));
			}
			ReloadCharacter();
		}

		private void NotifySelectionChanged()
		{
			ReloadCharacter();
		}

		/// <summary>
		/// Called whenever the selected character changes; subclasses redraw from it.
		/// </summary>
		protected virtual void ReloadCharacter()
		{
			OnReload.Trigger();
		}
	}
}
