using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A character's stealth mode. When the character leaves stealth mode, it still counts as
	/// stealthed for the linger duration of the global game settings where callers ask for it.
	/// </summary>
	public class Stealth : OnyxBehavior
	{
		private bool m_inStealthMode;

		private float m_lingerTimer;

		/// <summary>
		/// True while the character is in stealth mode.
		/// </summary>
		public bool IsInStealthMode()
		{
			return m_inStealthMode;
		}

		/// <summary>
		/// True while the character is in stealth mode or, when useLinger is set, within the
		/// linger duration after leaving it.
		/// </summary>
		public bool IsInStealthMode(bool useLinger)
		{
			return m_inStealthMode || (useLinger && m_lingerTimer > 0f);
		}

		/// <summary>
		/// Whether the object has a Stealth component that is in stealth mode (or lingering, with useLinger).
		/// </summary>
		public static bool IsInStealthMode(GameObject obj, bool useLinger)
		{
			if (obj == null)
			{
				return false;
			}
			Stealth stealth = obj.GetComponent<Stealth>();
			return stealth != null && stealth.IsInStealthMode(useLinger);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_lingerTimer > 0f)
			{
				m_lingerTimer -= Time.deltaTime;
			}
		}
	}
}
