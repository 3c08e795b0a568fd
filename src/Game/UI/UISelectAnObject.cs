using System.Collections.Generic;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Holds a selection of T that the widgets below it follow (through
	/// UIParentSelectorListener&lt;T&gt;). Setting another object raises OnSelectedObjectChanged;
	/// setting the same one does nothing.
	/// </summary>
	public class UISelectAnObject<T> : OnyxBehavior, ISelectAnObjectMutable<T>
	{
		private T m_selectedObject;

		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		public T SelectedObject
		{
			get
			{
				return m_selectedObject;
			}
			set
			{
				if (!EqualityComparer<T>.Default.Equals(m_selectedObject, value))
				{
					m_selectedObject = value;
					m_onSelectedObjectChanged.Trigger();
				}
			}
		}
	}
}
