// Stand-in for the Ceto ocean: AddWaveOverlay, a wave overlay laid on the ocean, kept with its
// rotation in degrees. The ocean here is flat, so the overlay changes no height.

using UnityEngine;

namespace Ceto
{
	public class AddWaveOverlay : MonoBehaviour
	{
		public float rotation = 0f;
	}
}
