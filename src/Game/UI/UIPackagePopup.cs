/*
 * Shows a promotional popup for one product package. Show fills the title and description from the
 * string table or the model's overrides, picks a promo image by package type, switches off the
 * main menu and activates Root. Hide reverses this. While Root is active, Update keeps child
 * panels invisible whenever any window is showing and otherwise fades them in. The promo button
 * opens the package's store link for the current platform, and the close button marks all packages
 * read before hiding.
 */
using UnityEngine;
using System;
using Steamworks;
using Game;
using Game.GameData;
using Onyx;


namespace Game.UI
{
	public class UIPackagePopup : MonoBehaviour {
		
		public TMPro.TextMeshPro NewsTitle;
		public TMPro.TextMeshPro NewsDescription;
		public GameObject Root;
		public UITexture	Image;
		[ResourcesImageProperty]
		public string	LAXAPromoImage;
		[ResourcesImageProperty]
		public string	LAXBPromoImage;
		[ResourcesImageProperty]
		public string	LAXEPromoImage;
		public UIMultiSpriteImageButton CloseButton;
		public UIMultiSpriteImageButton PromoButton;
		
		/// <summary>
		/// Set in Awake and cleared in OnDestroy only if it still points at this object, so a newer
		/// popup's registration is not wiped.
		/// </summary>
		public static UIPackagePopup Instance { get; private set; }
		
		private UIDynamicLoadTexture m_LoadTexture;

		private PackageModel package;
		
		private UIPanel[]	panels;
		
		
		void Awake()
		{
			Instance = this;
			package = null;

			// Panels are collected once, so panels added as children later are not faded.
			panels = GetComponentsInChildren<UIPanel>();

			if(Image != null )
			{
				m_LoadTexture	=	Image.GetComponent<UIDynamicLoadTexture>();
			}

			
			UIEventListener.Get(CloseButton).onClick		+=	new UIEventListener.VoidDelegate(OnButtonClicked);
			UIEventListener.Get(PromoButton).onClick		+=	new UIEventListener.VoidDelegate(OnPromoClicked);
		}
		
		
		void Update()
		{
			if( !Root.activeInHierarchy )
			{
				return;
			}

			if(panels != null)
			{
				foreach(UIPanel p in panels)
				{
					if(SingletonBehavior<UIWindowManager>.Instance.AnyWindowShowing())
					{
						p.alpha = 0.0f;
					}
					else
					{
						// At 1.5 per second of unscaled time, a panel goes from 0 to fully opaque
						// in about 0.67 s, and it keeps fading even when Time.timeScale is 0.
						p.alpha = Mathf.Clamp01(p.alpha + Time.unscaledDeltaTime * 1.5f);
					}
				}
			}
		}
		
		void OnDestroy()
		{
			if (Instance == this) Instance = null;

		    m_LoadTexture = null;
		    
		    if (CloseButton != null)
				UIEventListener.Get(CloseButton).onClick	-=	OnButtonClicked;

			if (PromoButton != null)
				UIEventListener.Get(PromoButton).onClick	-=	OnPromoClicked;
		}
		
		
		void OnButtonClicked(GameObject go)
		{
			UINewsManager.Instance.MarkAllPackagesAsReadAndSave();
			Hide();
		}
		
		void OnPromoClicked(GameObject go)
		{
			// package is set by Show and set back to null by Hide.
			if (package.Link == null)
				return;
			
			// Platforms are checked in order: Steam, then Mac store, then GOG, then the fallback
			// URL. An empty URL for the chosen platform makes the click do nothing; no other
			// platform's link is tried.
			if (SteamManager.AppUsesSteam)
			{
				if (string.IsNullOrEmpty(package.Link.SteamUrl))
					return;
				
				uint appID;
				// A numeric SteamUrl is treated as an app ID and opens that app's page in the
				// Steam store overlay. For example, "12345" parses to app 12345, while any
				// non-numeric value is opened as a web URL.
				if (uint.TryParse(package.Link.SteamUrl, out appID))
					SteamFriends.ActivateGameOverlayToStore(new AppId_t(appID), EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
				else
					SteamManager.OpenWebUrl(package.Link.SteamUrl);
			}
			else if (GameUtilities.IsMacStore)
			{
				if (string.IsNullOrEmpty(package.Link.MacStoreUrl))
					return;
				
				Application.OpenURL(package.Link.MacStoreUrl);
			}
			else if (GOGManager.IsGOGInstanceValid())
			{
				if (string.IsNullOrEmpty(package.Link.GogUrl))
					return;
				
				GOGManager.OpenWebUrl(package.Link.GogUrl);
			}
			else
			{
				if (string.IsNullOrEmpty(package.Link.UnknownUrl))
					return;
				
				Application.OpenURL(package.Link.UnknownUrl);
			}
		}
		
		public void Show(PackageModel model)
		{
			package = model;
			
			string title = GuiStringTable.GetText(model.TitleId);
			string desc = GuiStringTable.GetText(model.DescId);
			
			// A non-empty override replaces the localized text.
			if (!string.IsNullOrEmpty(model.TitleOverride))
				title = model.TitleOverride;

			if (!string.IsNullOrEmpty(model.DescOverride))
				desc = model.DescOverride;
			
			NewsTitle.text = title;
			NewsDescription.text = desc;
			
			// Any other package type leaves the texture's previous path in place.
			switch ( model.Type )
			{
				case ProductPackage.LAXA:
				if( m_LoadTexture != null ) m_LoadTexture.SetPath( LAXAPromoImage );
					break;
				case ProductPackage.LAXB:
				if( m_LoadTexture != null ) m_LoadTexture.SetPath( LAXBPromoImage );
					break;
				case ProductPackage.LAXE:
				if( m_LoadTexture != null ) m_LoadTexture.SetPath( LAXEPromoImage );
					break;
			}
			
			// The main menu stays inactive with its buttons disabled while the popup is shown, and
			// Hide turns it back on.
			var mainMenu = ResourceManager.FindObjectOfType<UIMainMenuManager>();

			if (mainMenu)
			{
				mainMenu.MenuActive = false;
				mainMenu.SetButtonsEnabled(false);
			}
			
			Root.SetActive(true);
		}
		
		public void Hide()
		{
			Root.SetActive(false);
			package = null;
			
			
			var mainMenu = ResourceManager.FindObjectOfType<UIMainMenuManager>();

			if (mainMenu)
			{
				mainMenu.MenuActive = true;
				mainMenu.SetButtonsEnabled(true);
			}
		}
	}
}
