using System.Text;

namespace Onyx
{
	public static class StringBuilderExtender
	{
		/// <summary>
		/// Appends the delimiter unless the builder is still empty, so items joined this way get
		/// no leading delimiter.
		/// </summary>
		public static void AppendDelimiter(StringBuilder builder, string delimiter)
		{
			if (builder.Length > 0)
			{
				builder.Append(delimiter);
			}
		}

		public static StringBuilder Clear(StringBuilder builder)
		{
			builder.Length = 0;
			return builder;
		}

		/// <summary>
		/// Drops everything from startIndex on.
		/// </summary>
		public static StringBuilder Remove(StringBuilder builder, int startIndex)
		{
			return builder.Remove(startIndex, builder.Length - startIndex);
		}

		/// <summary>
		/// Drops trailing white space, line breaks included.
		/// </summary>
		public static StringBuilder TrimEnd(this StringBuilder builder)
		{
			int length = builder.Length;
			while (length > 0 && char.IsWhiteSpace(builder[length - 1]))
			{
				length--;
			}
			builder.Length = length;
			return builder;
		}
	}
}
