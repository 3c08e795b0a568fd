using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One entry of a tree list (the journal's bestiary, cyclopedia and tutorial trees). It shows
	/// its content's name; content with children fills the item's children when it is first
	/// expanded. A click selects it in the journal.
	/// </summary>
	public class UITreeListItem : MonoBehaviour
	{
		public TextMeshPro Label;

		private readonly List<object> m_children = new List<object>();

		private bool m_childrenLoaded;

		public object Content { get; private set; }

		public bool Expanded { get; private set; }

		/// <summary>
		/// The contents below this item, in the order they were added.
		/// </summary>
		public IList<object> Children
		{
			get { return m_children; }
		}

		public void SetContent(object content)
		{
			Content = content;
			m_children.Clear();
			m_childrenLoaded = false;
			Expanded = false;
			if (Label != null)
			{
				Label.text = GetDisplayName(content);
			}
		}

		public static string GetDisplayName(object content)
		{
			ITreeListContent treeContent = content as ITreeListContent;
			if (treeContent != null)
			{
				return treeContent.GetTreeListDisplayName();
			}
			IDisplayName displayName = content as IDisplayName;
			if (displayName != null)
			{
				return displayName.GetName(Game.GameData.Gender.Neuter);
			}
			return (content != null) ? content.ToString() : string.Empty;
		}

		public void AddChild(object content)
		{
			m_children.Add(content);
		}

		// NGUI event.
		void OnClick()
		{
			UISingletonHudWindow<UIJournalManager>.Instance.SelectEntry(this);
		}

		/// <summary>
		/// Opens the item, loading its children the first time.
		/// </summary>
		public void Expand()
		{
			if (!m_childrenLoaded)
			{
				m_childrenLoaded = true;
				ITreeListContentWithChildren withChildren = Content as ITreeListContentWithChildren;
				if (withChildren != null)
				{
					withChildren.LoadTreeListChildren(this);
				}
			}
			Expanded = true;
		}
	}
}
