/*
 * Holds two integer coordinates that compare by value, so equal pairs match in the operators, in
 * Equals and as keys of hashed collections.
 */
namespace Game
{
	/// <summary>
	/// A pair of integers, such as a size in pixels.
	/// </summary>
	public struct Vector2i
	{
		public int x;
		public int y;

		public Vector2i(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static bool operator ==(Vector2i a, Vector2i b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Vector2i a, Vector2i b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			// Anything that is not a Vector2i, null included, is unequal.
			return obj is Vector2i && this == (Vector2i)obj;
		}

		public override int GetHashCode()
		{
			// y is shifted up 16 bits before the XOR, so (1, 0) hashes to 1 and (0, 1) to 65536
			// instead of both giving 1.
			return x.GetHashCode() ^ (y.GetHashCode() << 16);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
