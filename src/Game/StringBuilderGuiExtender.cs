using System.Text;

namespace Game
{
	public static class StringBuilderGuiExtender
	{
		/// <summary>
		/// Appends the Gui string with the ID, its placeholders filled with the arguments.
		/// </summary>
		public static StringBuilder AppendGuiFormat(this StringBuilder builder, int id, params object[] args)
		{
			return builder.Append(GuiStringTable.Format(id, args));
		}

		public static StringBuilder AppendGuiFormatLine(this StringBuilder builder, int id, params object[] args)
		{
			return builder.AppendLine(GuiStringTable.Format(id, args));
		}
	}
}
