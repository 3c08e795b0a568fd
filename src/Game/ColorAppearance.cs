/*
 * Stores a per-object primary color, white unless set.
 */
using UnityEngine;

namespace Game
{
public class ColorAppearance : Onyx.OnyxBehavior
{
		public Color PrimaryColor = Color.white;
}
}
