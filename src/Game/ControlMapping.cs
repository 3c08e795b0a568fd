/*
 * Keeps one KeyControl per MappedControl in an array indexed by the control's integer value; the
 * constructor fills in the default bindings, and GetControl reads a slot back.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The key bound to each MappedControl, indexed by the control.
	/// </summary>
	public class ControlMapping
	{
		/// <summary>
		/// Sized by MappedControl.Count, so each control below Count has a slot; slots that
		/// SetDefaults does not assign stay null.
		/// </summary>
		public KeyControl[] Controls = new KeyControl[(int)MappedControl.Count];

		public ControlMapping()
		{
			SetDefaults();
		}

		/// <summary>
		/// Overwrites only the listed slots; SELECT and INTERACT both get the left mouse button.
		/// </summary>
		public void SetDefaults()
		{
			Controls[(int)MappedControl.SELECT] = new KeyControl(KeyCode.Mouse0);
			Controls[(int)MappedControl.INTERACT] = new KeyControl(KeyCode.Mouse0);
			Controls[(int)MappedControl.MULTISELECT] = new KeyControl(KeyCode.LeftShift);
			Controls[(int)MappedControl.MULTISELECT_NEGATIVE] = new KeyControl(KeyCode.LeftControl);
			Controls[(int)MappedControl.CLOSE_WINDOW] = new KeyControl(KeyCode.Escape);
			Controls[(int)MappedControl.NEXT_TAB] = new KeyControl(KeyCode.Tab);
			Controls[(int)MappedControl.CONV_CONTINUE] = new KeyControl(KeyCode.Space);
			Controls[(int)MappedControl.ShowModifierKeys] = new KeyControl(KeyCode.LeftAlt);
		}

		public KeyControl GetControl(MappedControl control)
		{
			return Controls[(int)control];
		}
	}
}
