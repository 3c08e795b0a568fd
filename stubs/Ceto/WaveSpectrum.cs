// Stand-in for the Ceto ocean: WaveSpectrum, the component that would generate the waves. The ocean
// here is flat, so it holds nothing.

using UnityEngine;

namespace Ceto
{
	public class WaveSpectrum : MonoBehaviour
	{
	}
}
