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
		/// True when both name the same record; a missing record and an empty one count as the
		/// same "none".
		/// </summary>
		public static bool Is(this IDataObject dataObject, IDataObject other)
		{
			if (DataObject.IsNullOrEmpty(dataObject))
			{
				return DataObject.IsNullOrEmpty(other);
			}
			return !DataObject.IsNullOrEmpty(other) && dataObject.ID == other.ID;
		}

		public static bool IsNot(this IDataObject dataObject, IDataObject other)
		{
			return !Is(dataObject, other);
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
