/*
 * Declares navigation and application contracts; the generic application adds navigation typed by
 * a value-type TN.
 */
using System;

namespace VALLATIA.Portable.Application
{
	public interface IApplicationNavigation
	{
		event EventHandler PageUnloaded;
	}

	public interface IApplication<TN> : IApplication
		where TN : struct
	{
		IApplicationNavigation<TN> Navigation { get; }
	}
}
