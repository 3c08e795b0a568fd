using System;
using System.Collections.Generic;
using OEIFormats;

namespace Onyx
{
	/// <summary>
	/// A bundle holding one kind of record. Subclasses return the deserialized list from
	/// DataObjects; the lookup table is kept here.
	/// </summary>
	public abstract class DataBundle<T> : IDataBundle<T> where T : IDataObject
	{
		[NonSerialized]
		private Dictionary<Guid, T> m_lookupTable = new Dictionary<Guid, T>();

		public abstract List<T> DataObjects { get; }

		public Dictionary<Guid, T> LookupTable
		{
			get { return m_lookupTable; }
		}

	}
}
