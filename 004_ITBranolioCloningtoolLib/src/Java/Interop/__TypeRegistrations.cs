/*
 * Registers a lookup callback with TypeManager for the package prefix it/branolio/cloningtool/lib,
 * so Java class names under it can be resolved to managed types when needed. On its first call the
 * callback builds a table of "javaName:ManagedTypeName" strings and keeps it for later calls.
 * Lookup then asks TypeManager for the matching managed name and loads that type by name.
 */
using System;
using System.Runtime.Versioning;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {
		private static string[] package_it_branolio_cloningtool_lib_mappings;
		
		public static void RegisterPackages()
		{
			TypeManager.RegisterPackages (
					new string[]{
				"it/branolio/cloningtool/lib",
			},
					new Converter<string, Type>[]{
				lookup_it_branolio_cloningtool_lib_package,
			}
			);
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var f = TypeManager.LookupTypeMapping (mappings, javaType);
			// A Java class with no entry in the table returns null here, so Type.GetType is never
			// called with a null name.
			if (f == null) {
				return null;
			}
			return Type.GetType (f);
		}

		static Type lookup_it_branolio_cloningtool_lib_package (string klass)
		{
			if (package_it_branolio_cloningtool_lib_mappings == null) {
				package_it_branolio_cloningtool_lib_mappings = new string[]{
					"it/branolio/cloningtool/lib/IUSBService$Default:IT.Branolio.Cloningtool.Lib.USBServiceDefault",
					"it/branolio/cloningtool/lib/IUSBService$Stub:IT.Branolio.Cloningtool.Lib.USBServiceStub",
					"it/branolio/cloningtool/lib/ServiceToMainListener$Default:IT.Branolio.Cloningtool.Lib.ServiceToMainListenerDefault",
					"it/branolio/cloningtool/lib/ServiceToMainListener$Stub:IT.Branolio.Cloningtool.Lib.ServiceToMainListenerStub",
				};
			}
			return Lookup (package_it_branolio_cloningtool_lib_mappings, klass);
		}
	}
}
