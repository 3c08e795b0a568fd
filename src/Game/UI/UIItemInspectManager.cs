using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The inspect window: the name, type line, stat block and flavor text of an item, ability or
	/// other inspectable thing, as seen by its owner. Content that is not inspectable shows only
	/// its name. An item with a soulbind shows the button that binds it to its owner or unbinds it.
	/// </summary>
	public class UIItemInspectManager : UISingletonHudWindow<UIItemInspectManager>
	{
		public TextMeshPro TitleLabel;

		public TextMeshPro TypeLabel;

		public TextMeshPro StatBlockLabel;

		public TextMeshPro FlavorLabel;

		public UIMultiSpriteImageButton SoulbindButton;

		public object Content { get; private set; }

		public GameObject Owner { get; private set; }

		/// <summary>
		/// True when the content was opened from an inventory slot.
		/// </summary>
		public bool FromInventory { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			SoulbindButton.onClick += OnSoulbindClick;
		}

		private void OnSoulbindClick(GameObject sender)
		{
			Equippable item = (Equippable)Content;
			if (item.Soulbind.IsBound)
			{
				UISoulbindMessages.TryUnbind(item.Soulbind);
			}
			else
			{
				UISoulbindMessages.TryBind(item, Owner);
			}
		}

		/// <summary>
		/// Opens the window on the content.
		/// </summary>
		public static void Examine(object content, GameObject owner = null, bool fromInventory = false)
		{
			UIItemInspectManager instance = Instance;
			if (instance == null || content == null)
			{
				return;
			}
			instance.Content = content;
			instance.Owner = owner;
			instance.FromInventory = fromInventory;
			instance.Refresh();
			instance.ShowWindow();
		}

		public void Refresh()
		{
			IInspectable inspectable = Content as IInspectable;
			IDisplayName displayName = Content as IDisplayName;
			SetText(TitleLabel, (displayName != null) ? displayName.GetName(Gender.Neuter) : string.Empty);
			SetText(TypeLabel, (inspectable != null) ? inspectable.GetTypeBlock() : string.Empty);
			SetText(StatBlockLabel, (inspectable != null) ? inspectable.GetStatBlock(Owner) : string.Empty);
			SetText(FlavorLabel, (inspectable != null) ? inspectable.GetFlavorText() : string.Empty);
			SoulbindButton.gameObject.SetActive(Content is Equippable && ((Equippable)Content).Soulbind != null);
		}

		private static void SetText(TextMeshPro label, string text)
		{
			if (label != null)
			{
				label.text = text ?? string.Empty;
			}
		}

		protected override bool Hide(bool forced)
		{
			Content = null;
			Owner = null;
			return base.Hide(forced);
		}
	}
}
