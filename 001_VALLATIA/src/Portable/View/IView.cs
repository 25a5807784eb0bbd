/*
 * Views expose their navigation page; pages add load and unload events and async Loaded and
 * Unloaded calls that each take a page.
 */
using VALLATIA.Portable.Application;
using System;
using System.Threading.Tasks;

namespace VALLATIA.Portable.View
{
  public interface IView
  {
    INavigationPage NavigationPage { get; }
  }

  namespace Pages
  {
    public interface IPage : IView
    {
      event EventHandler PageLoaded;

      event EventHandler PageUnloaded;

      Task Loaded(IPage page);

      Task Unloaded(IPage page);
    }
  }

  namespace Controller
  {
    public enum ProgressState
    {
      None,
      Indeterminate,
      Paused
    }
  }
}
