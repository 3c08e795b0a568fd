using OEIFormats;
using Onyx;

namespace Game
{
	public static class DataObjectExtender
	{
		/// <summary>
		/// True for a missing record or an empty one (its ID is Guid.Empty).
		/// </summary>
		public static bool IsNullOrEmpty(this IDataObject dataObject)
		{
			return DataObject.IsNullOrEmpty(dataObject);
		}

		/// <summary>
		/// True for a missing reference or one that points at no record.
		/// </summary>
		public static bool IsNullOrEmpty(this DataReference reference)
		{
			return DataReference.IsNullOrEmpty(reference);
		}
	}
}
