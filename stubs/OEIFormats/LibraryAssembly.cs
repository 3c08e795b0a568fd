// Stand-in for the maker's data-format library (OEIFormats): the data files name this library's
// types with the assembly name "OEIFormats" (for example "OEIFormats.FlowCharts.ConditionalCall,
// OEIFormats"). In this build the library is compiled into another assembly, so a request for
// an assembly of that name is answered with this one.
using System;
using System.Reflection;

namespace OEIFormats
{
	internal static class LibraryAssembly
	{
		private static bool s_registered = false;

		public static void Register()
		{
			if (s_registered)
			{
				return;
			}
			s_registered = true;
			AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args)
			{
				return new AssemblyName(args.Name).Name == "OEIFormats" ? typeof(LibraryAssembly).Assembly : null;
			};
		}
	}
}
