// Stand-in for the Fluentd analytics transport (FluentdNetIO): TeleMsg, one telemetry message, an id,
// version and name with its named string, integer and double fields in the order they were added.

using System.Collections.Generic;

namespace FluentdNetIO
{
	public class TeleMsg
	{
		public class FIELDstr
		{
			public string Name;
			public string Str;
		}

		public class FIELDint
		{
			public string Name;
			public long Int;
		}

		public class FIELDdbl
		{
			public string Name;
			public double Dbl;
		}

		public uint ID;
		public uint Version;
		public string Name;
		public List<FIELDstr> Strs = new List<FIELDstr>();
		public List<FIELDint> Ints = new List<FIELDint>();
		public List<FIELDdbl> Dbls = new List<FIELDdbl>();

		/// <summary>
		/// Empties the message for reuse.
		/// </summary>
		public void Clear()
		{
			ID = 0;
			Version = 0;
			Name = null;
			Strs.Clear();
			Ints.Clear();
			Dbls.Clear();
		}
	}
}
