// Stand-in for the NGUI UI toolkit: the AnimationOrTween enums (play direction of a tween).

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
