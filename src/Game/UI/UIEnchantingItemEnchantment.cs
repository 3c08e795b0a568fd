/*
 * Shows one item mod as a single line: its name, a colon, then its effects in default format.
 */
using UnityEngine;

namespace Game.UI
{
	public class UIEnchantingItemEnchantment : MonoBehaviour
	{
		public TMPro.TextMeshPro LblName;

		public void LoadEnchantment(ItemMod mod) {
			LblName.text = mod.GetName() + ": " + mod.GetEffects(StatusEffectFormatMode.Default);
		}
    }
}
