using System.Text;
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The shared tooltip for anything with tooltip content (abilities, items, glossary entries,
	/// stat checks ...): the first content's name and icon above the text of every content, as seen
	/// by the owner. The most recently awakened instance is the shared one.
	/// </summary>
	public class UIAbilityTooltip : UIBaseTooltip, IAdvancedModeCapable
	{
		public static UIAbilityTooltip Instance { get; private set; }

		/// <summary>
		/// While set, hide requests are ignored (a button keeps its tooltip up while it refreshes).
		/// </summary>
		public static bool IgnoreHide { get; set; }

		/// <summary>
		/// Whether contents show their advanced (detailed) text.
		/// </summary>
		public static bool AdvancedMode { get; set; }

		public bool IsAdvancedMode
		{
			get { return AdvancedMode; }
		}

		public TextMeshPro TitleLabel;

		public TextMeshPro ContentLabel;

		public UISprite IconSprite;

		/// <summary>
		/// The contents shown now.
		/// </summary>
		public IAbilityTooltipContent[] Contents { get; private set; }

		public GameObject Owner { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Instance = this;
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// The text shown for the contents, one after the other.
		/// </summary>
		public static string GetText(GameObject owner, IAbilityTooltipContent[] contents, bool advancedMode)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < contents.Length; i++)
			{
				if (contents[i] == null)
				{
					continue;
				}
				string text = contents[i].GetTooltipContent(owner, advancedMode);
				if (!string.IsNullOrEmpty(text))
				{
					if (builder.Length > 0)
					{
						builder.AppendLine();
					}
					builder.Append(text.Trim());
				}
			}
			return builder.ToString();
		}

		private void Set(GameObject owner, IAbilityTooltipContent[] contents)
		{
			Owner = owner;
			Contents = contents;
			IAbilityTooltipContent first = (contents.Length > 0) ? contents[0] : null;
			if (TitleLabel != null)
			{
				TitleLabel.text = (first != null) ? first.GetName(Gender.Neuter) : string.Empty;
			}
			if (ContentLabel != null)
			{
				ContentLabel.text = GetText(owner, contents, AdvancedMode);
			}
			if (IconSprite != null)
			{
				if (first != null)
				{
					first.GetSpriteIcon().CopyDataToSprite(IconSprite);
				}
				IconSprite.alpha = (first != null) ? 1f : 0f;
			}
		}

		public static void GlobalShow(UIWidget anchor, IAbilityTooltipContent content)
		{
			GlobalShow(anchor, null, content);
		}

		public static void GlobalShow(UIWidget anchor, GameObject owner, IAbilityTooltipContent content)
		{
			GlobalShow(anchor, owner, new IAbilityTooltipContent[] { content });
		}

		public static void GlobalShow(UIWidget anchor, GameObject owner, IAbilityTooltipContent[] contents)
		{
			if (Instance != null && contents != null)
			{
				Instance.Set(owner, contents);
				Instance.Show(anchor);
			}
		}

		public static void GlobalShow(IUIWidget anchor, IAbilityTooltipContent[] contents)
		{
			Component component = anchor as Component;
			if (component is UIWidget)
			{
				GlobalShow((UIWidget)component, null, contents);
			}
			else
			{
				GlobalShow((component != null) ? component.gameObject : null, contents);
			}
		}

		public static void GlobalShow(GameObject anchor, IAbilityTooltipContent[] contents)
		{
			if (Instance != null && contents != null)
			{
				Instance.Set(null, contents);
				Instance.Show(anchor);
			}
		}

		public static void GlobalShow(Rect anchor, GameObject owner, IAbilityTooltipContent[] contents)
		{
			if (Instance != null && contents != null)
			{
				Instance.Set(owner, contents);
				Instance.Show(anchor);
			}
		}
	}
}
