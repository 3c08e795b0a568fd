/*
 * Marks an object with difficulty scaler flags; the conversion gives NONE when the component is
 * missing or destroyed.
 */
using Game.GameData;
using UnityEngine;

namespace Game
{
	public class ScaledContent : MonoBehaviour
	{
		public static implicit operator DifficultyScaler(ScaledContent content) { return content ? content.Scalers : DifficultyScaler.NONE; }

		[Tooltip("The scalers that will apply to this object, if they are enabled.")]
		[EnumFlags]
		public DifficultyScaler Scalers;
	}
}
