using System;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A drop-down list. Clicking it opens the list of its Options (one clone of the populator's
	/// item per option, labelled with the option's text); clicking an option selects it, closes
	/// the list and reports it through OnDropdownOptionChanged. Setting SelectedItem from code
	/// shows it without reporting.
	/// </summary>
	public class UIDropdownMenu : MonoBehaviour
	{
		[Tooltip("Makes one item per option.")]
		public UIPopulator OptionsPopulator;

		[Tooltip("Shown while the list is open.")]
		public GameObject OptionsRoot;

		[Tooltip("Shows the selected option.")]
		public TextMeshPro SelectedText;

		public event Action<object> OnDropdownOptionChanged;

		private object[] m_options = new object[0];
		private object m_selectedItem;
		private bool m_enabled = true;

		public object[] Options
		{
			get { return m_options; }
			set
			{
				m_options = value ?? new object[0];
				RebuildItems();
			}
		}

		public object SelectedItem
		{
			get { return m_selectedItem; }
			set
			{
				m_selectedItem = value;
				if (SelectedText)
				{
					SelectedText.text = value != null ? value.ToString() : string.Empty;
				}
			}
		}

		/// <summary>
		/// A disabled menu does not open.
		/// </summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				if (!m_enabled)
				{
					SetOpen(false);
				}
			}
		}

		public bool IsOpen
		{
			get { return OptionsRoot != null && OptionsRoot.activeSelf; }
		}

		void Awake()
		{
			SetOpen(false);
		}

		/// <summary>
		/// The option that an item of the list stands for, or null.
		/// </summary>
		public object GetOptionFor(GameObject item)
		{
			if (OptionsPopulator == null)
			{
				return null;
			}
			int index = OptionsPopulator.GetCloneIndex(item);
			return index >= 0 && index < m_options.Length ? m_options[index] : null;
		}

		/// <summary>
		/// Selects the option as the user would, reporting it.
		/// </summary>
		public void Select(object option)
		{
			SelectedItem = option;
			SetOpen(false);
			if (OnDropdownOptionChanged != null)
			{
				OnDropdownOptionChanged(option);
			}
		}

		void OnClick()
		{
			if (m_enabled)
			{
				SetOpen(!IsOpen);
			}
		}

		private void SetOpen(bool open)
		{
			if (OptionsRoot != null)
			{
				OptionsRoot.SetActive(open);
			}
		}

		private void RebuildItems()
		{
			if (OptionsPopulator == null)
			{
				return;
			}
			OptionsPopulator.Populate(m_options.Length);
			for (int i = 0; i < m_options.Length; i++)
			{
				GameObject item = OptionsPopulator.GetClone(i);
				TMP_Text label = item.GetComponentInChildren<TMP_Text>();
				if (label != null)
				{
					label.text = m_options[i] != null ? m_options[i].ToString() : string.Empty;
				}
				UIEventListener listener = UIEventListener.Get(item);
				listener.onClick -= OnItemClicked;
				listener.onClick += OnItemClicked;
			}
		}

		private void OnItemClicked(GameObject item)
		{
			int index = OptionsPopulator.GetCloneIndex(item);
			if (index >= 0 && index < m_options.Length)
			{
				Select(m_options[index]);
			}
		}
	}
}
