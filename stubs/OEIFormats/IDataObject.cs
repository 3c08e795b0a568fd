// Stand-in for the maker's data-format library (OEIFormats): the interface every data record with a
// Guid identity implements (game data objects, flowcharts, global scripts).
using System;

namespace OEIFormats
{
	public interface IDataObject
	{
		Guid ID { get; set; }
	}
}
