using System;

namespace Onyx
{
	/// <summary>
	/// Base of the serialized references to data records: it holds the ID of the record, and each
	/// subclass resolves that ID to its record in AssignReference.
	/// </summary>
	[Serializable]
	public abstract class DataReference
	{
		public Guid ID { get; set; }

		protected DataReference()
		{
		}

		public abstract DataObjectType GetDataType();

		/// <summary>
		/// Resolves ID to the referenced record. Subclasses call the base first and then look the
		/// record up.
		/// </summary>
		public virtual void AssignReference()
		{
		}

		/// <summary>
		/// True when no reference is given or it points at no record (an empty ID).
		/// </summary>
		public static bool IsNullOrEmpty(DataReference reference)
		{
			return reference == null || reference.ID == Guid.Empty;
		}
	}
}
