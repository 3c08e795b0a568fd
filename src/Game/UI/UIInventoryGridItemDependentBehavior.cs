using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Base of the widgets that show something about the inventory grid item above them. The
	/// parent is found on awake; the widget reloads whenever the parent reloads its item, and once
	/// more on each enable so a widget shown again is current.
	/// </summary>
	public abstract class UIInventoryGridItemDependentBehavior : OnyxBehavior
	{
		public UIInventoryBaseGridItem ParentGridItem { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			FindParent();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if (ParentGridItem != null)
			{
				Reload(ParentGridItem);
			}
		}

		protected override void OnyxDestroy()
		{
			if (ParentGridItem != null)
			{
				ParentGridItem.OnItemReload.Unsubscribe(Reload);
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Looks up the nearest grid item in this object or its parents and follows it instead of
		/// the previous one, then reloads from it.
		/// </summary>
		public virtual void FindParent()
		{
			if (ParentGridItem != null)
			{
				ParentGridItem.OnItemReload.Unsubscribe(Reload);
			}
			ParentGridItem = GetComponentInParent<UIInventoryBaseGridItem>();
			if (ParentGridItem != null)
			{
				ParentGridItem.OnItemReload.Subscribe(Reload);
				Reload(ParentGridItem);
			}
		}

		/// <summary>
		/// Called with the parent whenever its content changes. The base has nothing to show.
		/// </summary>
		protected virtual void Reload(UIInventoryBaseGridItem gridItem)
		{
		}
	}
}
