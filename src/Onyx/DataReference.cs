using System;

namespace Onyx
{
	/// <summary>
	/// Base of the serialized references to data records: it holds the ID of the record, and each
	/// subclass resolves that ID to its record in AssignReference. The engine serializes the ID as
	/// its text (it cannot store a Guid); AssignBaseReference reads the ID back from that text.
	/// </summary>
	[Serializable]
	public abstract class DataReference : UnityEngine.ISerializationCallbackReceiver
	{
		[UnityEngine.SerializeField]
		private string m_guidString = string.Empty;

		[NonSerialized]
		private Guid m_id;

		public Guid ID
		{
			get { return m_id; }
			set
			{
				m_id = value;
				m_guidString = value.ToString();
			}
		}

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
			AssignBaseReference();
		}

		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// A copy made by the engine (an instantiated prefab) gets its ID back from the serialized text.
		/// </summary>
		public void OnAfterDeserialize()
		{
			AssignBaseReference();
		}

		/// <summary>
		/// Reads the ID from its serialized text without looking the record up. Text that is not a
		/// Guid leaves the ID as it is.
		/// </summary>
		public void AssignBaseReference()
		{
			Guid id;
			if (!string.IsNullOrEmpty(m_guidString) && Guid.TryParse(m_guidString, out id))
			{
				m_id = id;
			}
		}

		/// <summary>
		/// True when the reference points at no record.
		/// </summary>
		public bool IsEmpty()
		{
			return ID == Guid.Empty;
		}

		/// <summary>
		/// Points the reference at the record with the ID and resolves it.
		/// </summary>
		public void Assign(Guid id)
		{
			ID = id;
			AssignReference();
		}

		/// <summary>
		/// Points the reference at the record (an empty reference for null) and resolves it.
		/// </summary>
		public void Assign(OEIFormats.IDataObject dataObject)
		{
			Assign(dataObject != null ? dataObject.ID : Guid.Empty);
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
