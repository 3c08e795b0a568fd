/*
 * Keeps a label's text equal to the player's chosen name for one world-map feature. It fills the
 * label on each enable and on every feature-name change event, and subscribes in Awake and
 * unsubscribes on destroy.
 */
using Onyx;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Sets the text of the attached label to the player's name for the specified feature.")]
	[RequireComponent(typeof(TMPro.TMP_Text))]
	public class UIPlayerNamedFeatureNameGetter : OnyxBehavior
	{
		[SerializeField]
		[Tooltip("The feature from which to get the name.")]
		private PlayerNamedFeatureGameDataReference m_feature = new PlayerNamedFeatureGameDataReference();

		private TMPro.TMP_Text m_text;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_text = GetComponent<TMPro.TMP_Text>();
			// Awake assumes the WorldMapGlobal singleton already exists.
			SingletonBehavior<WorldMapGlobal>.Instance.OnFeatureNameChanged.Subscribe(OnFeatureNameChanged);
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			UpdateLabel();
		}

		protected override void OnyxDestroy()
		{
			base.OnyxDestroy();

			// The singleton may already be gone during teardown, so it is checked before
			// unsubscribing.
			if (SingletonBehavior<WorldMapGlobal>.Instance != null)
			{
				SingletonBehavior<WorldMapGlobal>.Instance.OnFeatureNameChanged.UnsubscribeSafe(OnFeatureNameChanged);
			}
		}

		/// <summary>
		/// Which feature changed is ignored; the label is refreshed for any rename.
		/// </summary>
		private void OnFeatureNameChanged(PlayerNamedFeatureGameData feature, string newName)
		{
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			string name;
			if (SingletonBehavior<WorldMapGlobal>.Instance.TryGetFeatureName(m_feature.Data, out name))
			{
				m_text.text = name;
			}
			else
			{
				// A feature with no stored name clears the label.
				m_text.text = string.Empty;
			}
		}
	}
}
