/*
 * A params type with no data, so every query returns the AIParams defaults.
 */
namespace Onyx
{
	public class AINoneParams : AIParams
	{
		public AINoneParams() : base()
		{
		}
	}
}
