/*
 * Page lifecycle contracts: pages and glue raise load and unload events, and glue's Loading and
 * Unloading take an optional callback.
 */
using System;

namespace VALLATIA.Portable.View.Pages
{
	public interface IPage
	{
		event EventHandler PageLoaded;
		event EventHandler PageUnloaded;
	}

	public interface IGlue
	{
		event EventHandler PageLoaded;
		event EventHandler PageUnloaded;
		void Unloading(Action action = null);
		void Loading(Action action = null);
	}

	public interface IGlued
	{
		IGlue Glue { get; }
	}
}
