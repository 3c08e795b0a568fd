/*
 * Fills the TextMeshPro label on this object with the current character formatted through a format
 * string. The text is rebuilt when the component is enabled and whenever the base class asks for a
 * reload. A valid database string is used as the format; otherwise the hard-coded string is used.
 * Formatting goes through CharacterFormatProvider, with the character object passed as the single
 * argument.
 */
using System;
using UnityEngine;
using Onyx;
using TMPro;

namespace Game.UI
{
	//-----------------------------------------------------------------------------
	// UICharacterStringGetter
	//-----------------------------------------------------------------------------
	[ClassTooltip("Populates the attached label with text formatted by the specified format string.")]
	[RequireComponent(typeof(TextMeshPro))]
	public class UICharacterStringGetter : UIParentCharacterSelectorListener
	{
		#region constructors

		//-----------------------------------------------------------------------------
		// constructor
		//-----------------------------------------------------------------------------
		public UICharacterStringGetter()
		{
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// OnyxEnable (override method)
		//-----------------------------------------------------------------------------
		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			// Rebuilds on enable so the label is current even if the character changed while this
			// component was disabled.
			ReloadCharacter();
		}

		//-----------------------------------------------------------------------------
		// ReloadCharacter (override method)
		//-----------------------------------------------------------------------------
		protected override void ReloadCharacter()
		{
			base.ReloadCharacter();

			// The label is fetched lazily here rather than in an awake step, so the first reload
			// works whichever event triggers it.
			if(m_label==null)
			{
				m_label=GetComponent<TextMeshPro>();
			}

			if(CharacterObject==null)
			{
				// With no character, the label is cleared instead of keeping stale text.
				m_label.text=string.Empty;
			}
			else
			{
				// The format string is re-read on every reload, so edits to either field apply on
				// the next reload.
				string formatString=GetFormatString();

				// apply the format string
				m_label.text=StringUtility.Format(CharacterFormatProvider.Instance,formatString,CharacterObject);
			}
		}

		#endregion

		#region non-inherited methods

		//-----------------------------------------------------------------------------
		// GetFormatString
		//-----------------------------------------------------------------------------
		private string GetFormatString()
		{
			// A valid database string wins; the hard string serves only as a fallback.
			if( FormatString.IsValidString )
			{
				return FormatString.GetText();
			}

			return HardFormatString;
		}
		
		#endregion

		#region fields

		private TextMeshPro m_label;

		[Tooltip("Hard-coded string to use a format string.")]
		public string HardFormatString;

		/// <summary>
		/// The default in this initializer leaves the hard string in effect until a usable entry is
		/// assigned.
		/// </summary>
		[Tooltip("Database string to use as a format string. Overrides Hard Format String.")]
		public DatabaseString FormatString=new DatabaseString(StringTableType.Gui,-1);

		#endregion
	}
}
