using VALLATIA.Cloning.View.Pages;
using VALLATIA.Portable.Application;
using System.Collections.Generic;
using System.Resources;

namespace VALLATIA.Cloning.Shared.Application
{
  /// <summary>
  /// The cloning application, navigating between CloningPage values.
  /// </summary>
  public interface ICloningApplication : IApplication<CloningPage>
  {
    /// <summary>
    /// The source the registration came from.
    /// </summary>
    string RegisteredFrom { get; }

    void Close();

    /// <summary>
    /// Builds a dictionary of strings from the given resource manager.
    /// </summary>
    Dictionary<string, string> GetResourceDictionary(ResourceManager resourceManager);
  }
}
