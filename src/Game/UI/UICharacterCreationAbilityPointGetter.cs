/*
 * Responds to Ability and All value-change signals from UICharacterCreationElement and ignores
 * every other value type.
 */
using UnityEngine;
using Game;
using Onyx;

namespace Game.UI
{
	public class UICharacterCreationAbilityPointGetter : UICharacterCreationElement
	{
		public enum PointType
		{
			Ability,
		}

		private TMPro.TextMeshPro			m_Label;

		public PointType Point;

		public override void SignalValueChanged( ValueType type )
		{
			base.SignalValueChanged( type );

			switch ( type ) {
				case ValueType.Ability:
				case ValueType.All:
					// The label is fetched on the first matching signal and reused after that.
					if ( !m_Label ) {
						m_Label = GetComponent<TMPro.TextMeshPro>();
					}

					switch(Point) {
						case PointType.Ability:
							break;
					}
					break;
			}
		}
	}
}
