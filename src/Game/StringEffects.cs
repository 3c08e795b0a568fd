using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The effect lines gathered for a stat block, grouped under the target they apply to ("Self",
	/// "Target", "Allies"...) in the order the targets were first added.
	/// </summary>
	public class StringEffects
	{
		public Dictionary<string, List<StringEffect>> Effects = new Dictionary<string, List<StringEffect>>();

		/// <summary>
		/// The number of targets with effects.
		/// </summary>
		public int Count
		{
			get { return Effects.Count; }
		}
	}
}
