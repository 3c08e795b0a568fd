/*
 * Lets the player pick one of a companion's progression tables before it joins the party. SetData
 * looks up the companion's data, stats and portrait from a GUID; ReloadData fills the title,
 * prompt, portrait and option buttons from that state, hiding the window when no companion is set.
 * Choosing a button records its index, and OnAccept applies the matching table, clears the stored
 * state and asks PartyManager to process pending party additions, reloading if it reports true and
 * hiding otherwise.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	public class UIPartyClassSelection : UISingletonHudWindow<UIPartyClassSelection>
	{
		public TMPro.TextMeshPro Title;
		public TMPro.TextMeshPro Text;
		public UIRadioButtonGroup OptionGroup;
		public UITexture PortraitTexture;
		public UIMultiSpriteImageButton AcceptButton;
		public UIWidget CloseButton;

		private CompanionGameData m_companion;
		private CharacterStatsMutable m_companionStats;
		private Portrait m_companionPortrait;
		private int m_selectedIndex;
		public UIMultiSpriteImageButton[] ButtonOptions = new UIMultiSpriteImageButton[3];
		
		public bool IsSelectingClass
		{
			// True from SetData until ResetData clears the companion, which OnAccept does on each
			// accept.
			get {return m_companion != null;}
		}
				
		protected override void OnyxStart()
		{
			base.OnyxStart();
			OptionGroup.OnRadioSelectionChanged += OnChangeOption;
			AcceptButton.onClick += OnAccept;

			if (CloseButton)
			{
				// The close button also runs OnAccept, so closing applies the current selection.
				UIEventListener.Get(CloseButton.gameObject).onClick += OnAccept;
			}
		}
		
		protected override void OnyxDestroy()
		{
			// The window manager is told only if its instance still exists at destroy time.
			if (Onyx.SingletonBehavior<UIWindowManager>.Instance)
			{
				Onyx.SingletonBehavior<UIWindowManager>.Instance.WindowDestroyed(this);
			}

			base.OnyxDestroy();
		}
		
		
		protected override void Show()
		{
			ReloadData();
		}

		protected override bool Hide(bool forced)
		{
			bool ret = base.Hide(forced);
			return ret;
		}


		public void ShowWindowScripted(bool forceShow = false)
		{
			if (WindowActive() || ShowWindow())
			{
				ReloadData();
			}
		}


		private void OnChangeOption(UIMultiSpriteImageButton button)
		{
			// Maps the clicked button back to its position; a button not in ButtonOptions leaves
			// the previous index unchanged.
			for (int i = 0; i < ButtonOptions.Length; ++i)
			{
				if (ButtonOptions[i] == button)
				{
					m_selectedIndex = i;
					break;
				}
			}
		}

		private void OnAccept(GameObject sender)
		{
			// An index past the table count leaves the stats' progression table as it was.
			if (m_selectedIndex < m_companion.ProgressionTables.Count)
			{
				m_companionStats.SetProgressionTable(m_companion.ProgressionTables[m_selectedIndex]);
			}

			// The GUID is copied out before ResetData clears m_companion.
			System.Guid guid = m_companion.CompanionGuid;

			ResetData();
			if (Onyx.SingletonBehavior<PartyManager>.Instance.AddAndProcessPendingPartyAdds(guid))
			{
				ReloadData();
			}
			else
			{
				HideWindow(false);
			}
		}
		
		
		public void ShowTooltip(UIMultiSpriteImageButton button, CharacterProgressionTableGameData progressionTable)
		{
		}

		public void ReloadData()
		{
			if (DataObject.IsNullOrEmpty(m_companion) || m_companionStats == null)
			{
                HideWindow(false);
				return;
			}

			Title.text = IDisplayNameUtilities.GetName(m_companionStats);
			Text.text = StringTableManager.GetText(StringTableType.Gui, 3817, m_companionStats.Gender);

			//default to the first
		    OptionGroup.DoSelect(ButtonOptions[0].gameObject);

			int i = 0;
			// Tables beyond ButtonOptions.Length get no option; with two tables and three buttons,
			// buttons 0 and 1 are labelled and shown and the loop below hides button 2.
			for (; i < m_companion.ProgressionTables.Count; ++i)
			{
				if (i < ButtonOptions.Length)
				{
					CharacterClassGameData defaultClass = m_companion.ProgressionTables[i].DefaultClass;
					CharacterClassGameData multiClass = m_companion.ProgressionTables[i].MultiClass;

					if (DataObject.IsNullOrEmpty(multiClass))
					{
						ButtonOptions[i].TextLabel.text = StringTableManager.GetText(StringTableType.Gui, defaultClass.DisplayName, m_companionStats.Gender);
                    }
					else
					{
						// A multiclass label reads the hybrid title followed by both class names
						// in brackets.
						string multiClassName = StringTableManager.GetText(StringTableType.Gui, 
							CharacterProgressionGameData.Instance.GetHybridClassTitleID(defaultClass.Type, multiClass.Type), m_companionStats.Gender);

						// combine in a string: (Primary + Multi)
						string multiClassDetails =
							GuiStringTable.Format(GuiStringTable.Token.MenuBrackets, 
								GuiStringTable.Format(GuiStringTable.Token.ClassHybridHUDString,
									defaultClass.GetDisplayName(), multiClass.GetDisplayName()));

						ButtonOptions[i].TextLabel.text = multiClassName + " " + multiClassDetails;
					}
					
					ButtonOptions[i].gameObject.SetActive(true);
					
				}
			}

			for (; i < ButtonOptions.Length; ++i)
			{
				ButtonOptions[i].gameObject.SetActive(false);
			}
			
			OptionGroup.Reinitialize();
			PortraitTexture.mainTexture = m_companionPortrait.GetTexture(Portrait.Style.Large);
		}

		/// <summary>
		/// Only stores state; the window shows none of it until ReloadData runs.
		/// </summary>
		public void SetData(System.Guid objectGuid)
		{
			m_companion = CompanionManager.GetCompanionData(objectGuid);
			UnityEngine.GameObject obj = InstanceID.GetObjectByID(objectGuid);
			m_companionStats = ComponentUtils.GetComponent<CharacterStatsMutable>(obj);
			m_companionPortrait = ComponentUtils.GetComponent<Portrait>(obj);
		}

		public void ResetData()
		{
			m_companion = null;
			m_companionStats = null;
			m_companionPortrait = null;
		}
	}
}
