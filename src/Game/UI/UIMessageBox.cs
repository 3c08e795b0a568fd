using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A modal dialog with a title, a text and one to three buttons. Each answer closes it, and
	/// closing reports the answer through OnDialogEnd (Cancel when it was closed any other way).
	/// </summary>
	public class UIMessageBox : UIHudWindow
	{
		public enum ButtonStyle
		{
			Ok,
			OkCancel,
			YesNo,
			Yes_NoCancel,
		}

		public enum Result
		{
			Affirmative,
			Negative,
			Cancel,
		}

		public delegate void OnEndDialog(Result result, UIMessageBox sender);

		public event OnEndDialog OnDialogEnd;

		public TextMeshPro TitleLabel;
		public TextMeshPro TextLabel;

		[Tooltip("Ok or Yes.")]
		public GameObject AffirmativeButton;
		[Tooltip("No.")]
		public GameObject NegativeButton;
		[Tooltip("Cancel.")]
		public GameObject CancelButton;

		private ButtonStyle m_style;
		private Result m_result = Result.Cancel;

		public ButtonStyle Style
		{
			get { return m_style; }
		}

		public string Title { get; private set; }

		public string Text { get; private set; }

		protected override void OnyxStart()
		{
			base.OnyxStart();

			if (AffirmativeButton)
			{
				UIEventListener.Get(AffirmativeButton).onClick += OnAffirmative;
			}
			if (NegativeButton)
			{
				UIEventListener.Get(NegativeButton).onClick += OnNegative;
			}
			if (CancelButton)
			{
				UIEventListener.Get(CancelButton).onClick += OnCancel;
			}
		}

		public void SetData(ButtonStyle style, string title, string text)
		{
			m_style = style;
			Title = title;
			Text = text;
			if (TitleLabel)
			{
				TitleLabel.text = title;
			}
			if (TextLabel)
			{
				TextLabel.text = text;
			}
			// Only the buttons of the style are shown.
			if (NegativeButton)
			{
				NegativeButton.SetActive(style == ButtonStyle.YesNo || style == ButtonStyle.Yes_NoCancel);
			}
			if (CancelButton)
			{
				CancelButton.SetActive(style == ButtonStyle.OkCancel || style == ButtonStyle.Yes_NoCancel);
			}
		}

		/// <summary>
		/// Answers the dialog and closes it.
		/// </summary>
		public void Close(Result result)
		{
			m_result = result;
			HideWindow(false);
		}

		protected override void Show()
		{
			base.Show();
			m_result = Result.Cancel;
		}

		protected override bool Hide(bool forced)
		{
			Result result = m_result;
			m_result = Result.Cancel;
			// The box is reused: the answer goes only to the handlers of this showing.
			OnEndDialog handlers = OnDialogEnd;
			OnDialogEnd = null;
			if (handlers != null)
			{
				handlers(result, this);
			}
			return base.Hide(forced);
		}

		private void OnAffirmative(GameObject sender)
		{
			Close(Result.Affirmative);
		}

		private void OnNegative(GameObject sender)
		{
			Close(Result.Negative);
		}

		private void OnCancel(GameObject sender)
		{
			Close(Result.Cancel);
		}
	}
}
