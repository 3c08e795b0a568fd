using Game.GameData;
using Onyx;
using System;
using System.IO;
using UnityEngine;

namespace Game.UI
{
	// Maintains the label for a status affliction instance.
	[RequireComponent( typeof( TMPro.TextMeshPro ) )]
	public class UIStatusEffectAfflictionLabel : OnyxBehavior, IAdvancedModeContent
	{
		private TMPro.TextMeshPro m_label = null;
		private IAdvancedModeCapable m_advancedModeParent = null;

		public bool HasAdvancedContent { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			// Load writes to m_label, so this must run before any Load call.
			m_label = GetComponent< TMPro.TextMeshPro >();
			// This may be null. The counter then always shows its icon only, never the name.
			m_advancedModeParent = GetComponentInParent< IAdvancedModeCapable >();
		}

		// Load the instance.
		public void Load( StatusEffectInstance instance )
		{
			AfflictionComponent affliction = instance.AfflictionComponent;
			// Throws only when the instance has no affliction component. A null instance fails
			// earlier, when its component is read.
			if ( affliction == null )
			{
				throw new ArgumentException( "Status Effect is not an affliction.", "instance" );
			}

			// Build the name, add it.
			m_label.text = '•'.ToString() + " " + GetAfflictionString( affliction ) + " " + GetStatusEffectString( instance );

			// Add in the hard counter string if necessary.
			if ( !DataObject.IsNullOrEmpty( affliction.AfflictionType.HardCountersType ) )
			{
				m_label.text += " " + TextTagging.CreateSpriteTag( "Tooltip_counterIcon" ) + " " + GetAfflictionTypeString( affliction.AfflictionType.HardCountersType );
			}
			// This is set last, so a throw above keeps the previous value.
			HasAdvancedContent = affliction.AfflictionType.HasAdvancedMode;
		}


		// Retrieve the display string for the affliction.
		private static string GetAfflictionString( AfflictionComponent affliction )
		{
			// The sprite tag uses only the file name, so an icon at "Icons/foo.png" becomes the
			// sprite "foo".
			return TextTagging.CreateSpriteTag( Path.GetFileNameWithoutExtension( affliction.Icon ) );
		}

		// Retrieve the display string for the status effect.
		private static string GetStatusEffectString( StatusEffectInstance instance )
		{
			string  text = IDisplayNameUtilities.GetName( instance.AfflictionComponent );
			if ( instance.IsSuspended )
			{
				// Suspended effects keep their name but are tinted with the suppressed-effect
				// color.
				text = TextTagging.ColorizeText( text, UIGlobalColor.Instance.SuppressedEffect );
			}

			return text;
		}

		// Retrieve the display string for a counter.
		private string GetAfflictionTypeString( AfflictionTypeGameData affliction )
		{
			// Get the name of the icon + counter.
			if ( m_advancedModeParent != null && m_advancedModeParent.IsAdvancedMode )
			{
				return TextTagging.CreateSpriteTag( Path.GetFileNameWithoutExtension( affliction.Icon ) ) + " " + IDisplayNameUtilities.GetName( affliction );
			}

			return TextTagging.CreateSpriteTag( Path.GetFileNameWithoutExtension( affliction.Icon ) );
		}
	}
}
