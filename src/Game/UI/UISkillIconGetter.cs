/*
 * Sets a sprite's name from the selected skill's icon path, using the file name without folders or
 * extension.
 */
using Onyx;
using System.IO;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Displays the Icon of the selected Skill.")]
	[RequireComponent(typeof(UISprite))]
	public class UISkillIconGetter : UIParentSelectorListener<SkillGameData>
	{
		private UISprite m_sprite;

		protected override void NotifySelectionChanged(SkillGameData selection)
		{
			base.NotifySelectionChanged(selection);

			if (m_sprite == null)
			{
				m_sprite = GetComponent<UISprite>();
			}
			// For example, a path of "icons/skill_x.png" becomes "skill_x".
			m_sprite.spriteName = Path.GetFileNameWithoutExtension(selection.Icon);
		}
	}
}
