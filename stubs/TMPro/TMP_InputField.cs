// Stand-in for TextMeshPro: TMP_InputField, a text entry field. It keeps its text and raises its
// select, end-edit and submit events to the listeners when those happen (no input device here).

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		/// <summary>
		/// An event that passes the field's text to its listeners.
		/// </summary>
		public class TextEvent
		{
			readonly List<Action<string>> m_listeners = new List<Action<string>>();

			public void AddListener(Action<string> call) { m_listeners.Add(call); }

			public void RemoveListener(Action<string> call) { m_listeners.Remove(call); }

			public void Invoke(string text)
			{
				foreach (Action<string> call in m_listeners.ToArray()) call(text);
			}
		}

		public class SubmitEvent : TextEvent { }
		public class SelectionEvent : TextEvent { }

		[SerializeField] string m_Text = string.Empty;

		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		public SelectionEvent onSelect = new SelectionEvent();

		public bool isFocused { get; private set; }

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

		/// <summary>
		/// Gives the field the keyboard focus and tells the select listeners.
		/// </summary>
		public void ActivateInputField()
		{
			if (!isFocused)
			{
				isFocused = true;
				onSelect.Invoke(m_Text);
			}
		}
	}
}
