/*
 * UI label that shows the product version followed by flags and command-line arguments, or stays
 * blank while GameUtilities.InstanceExists is true. UpdateText rebuilds the text on start, and
 * UpdateAll refreshes every instance found in the scene.
 */
using System.Text;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent( typeof( IUIText ) )]
	public class UIVersionNumber : OnyxBehavior
	{
		static public void UpdateAll()
		{
			UIVersionNumber[] allGameObjects = FindObjectsOfType<UIVersionNumber>();
			foreach (var go in allGameObjects)
			{
				go.UpdateText();
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			UpdateText();
		}

		private string[] m_commandLineArgs;
		private IUIText m_label;
		private StringBuilder m_stringBuilder = new StringBuilder();

		/// <summary>
		/// The arguments and the label are fetched once and cached on the first call.
		/// </summary>
		public void UpdateText()
		{
			if (m_commandLineArgs == null)
			{
				m_commandLineArgs = System.Environment.GetCommandLineArgs();
			}

			if (m_label == null)
			{
				m_label = GetComponent<IUIText>();
			}

			//HACK:
			//Don't show this overlay in single player mode
			if (GameUtilities.InstanceExists)
			{
				m_label.text = string.Empty;
				return;
			}

			// The builder is reused across calls, so it is emptied first.
			m_stringBuilder.Remove( 0, m_stringBuilder.Length );

			if (GameUtilities.HasAnyLAX())
			{
				m_stringBuilder.Append( " LAX" );
				foreach (var package in System.Enum.GetValues( typeof( GameData.ProductPackage ) ))
				{
					string name = package.ToString();
					if (name.Contains( "LAX" ) && GameUtilities.HasPackage( (GameData.ProductPackage)package ) )
					{
						// Appends only the last character of each owned package name containing
						// LAX; for example, a name ending in 2 adds 2.
						m_stringBuilder.Append( name[name.Length - 1] );
					}
				}
			}

			if (GameState.BackerBetaMode)
			{
				m_stringBuilder.Append( " BB" );
			}

			// Note: skip first arg as it's basically just the shell.exe or game.x86 executable name
			for (int i = 1; i < m_commandLineArgs.Length; ++i)
			{
				m_stringBuilder.Append( ' ' );
				m_stringBuilder.Append( m_commandLineArgs[i] );
			}

			foreach (var test in Conditionals.s_TestCommandLineArgs)
			{
				m_stringBuilder.Append( ' ' );
				m_stringBuilder.Append( test );
			}

			// Every part starts with a space, so a non-empty suffix follows the version after two
			// spaces.
			m_label.text = ProductConfiguration.GetVersion() + " " + m_stringBuilder;
		}
	}
}
