using System.Collections.Generic;
using OEIFormats;

namespace Onyx
{
	public static class IDataBundleUtilities
	{
		/// <summary>
		/// Fills the bundle's lookup table from its record list. A later record with the same ID
		/// replaces an earlier one; a bundle without records gets an empty table.
		/// </summary>
		public static void RebuildLookupTable<T>(IDataBundle<T> bundle) where T : IDataObject
		{
			Dictionary<System.Guid, T> lookupTable = bundle.LookupTable;
			lookupTable.Clear();
			List<T> dataObjects = bundle.DataObjects;
			if (dataObjects == null)
			{
				return;
			}
			for (int i = 0; i < dataObjects.Count; ++i)
			{
				if (dataObjects[i] != null)
				{
					lookupTable[dataObjects[i].ID] = dataObjects[i];
				}
			}
		}
	}
}
