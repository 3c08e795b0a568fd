using System;
using System.Collections.Generic;
using OEIFormats;

namespace Onyx
{
	/// <summary>
	/// A bundle of data records read from one file: the records in file order and a lookup of
	/// them by ID (rebuilt by IDataBundleUtilities.RebuildLookupTable).
	/// </summary>
	public interface IDataBundle<T> where T : IDataObject
	{
		List<T> DataObjects { get; }

		Dictionary<Guid, T> LookupTable { get; }
	}
}
