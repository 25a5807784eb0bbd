using System.Collections.Generic;
using System.Resources;

namespace VALLATIA.Portable.Application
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

    /// <summary>
    /// Builds a dictionary of strings from the given resource manager.
    /// </summary>
    Dictionary<string, string> GetResourceDictionary(ResourceManager resourceManager);

    /// <summary>
    /// Login data handed over by the app that started this one; false when there is none.
    /// </summary>
    bool TryGetChainData(out string chainData);
  }

  public static class CloningApplicationExtensions
  {
    /// <summary>
    /// The address of a page of the web app: the web service's address with the path, the
    /// language and, unless withToken is false, the user's token; a tool index of 0 or more is
    /// passed on too.
    /// </summary>
    public static string WebAppUrl(this ICloningApplication application, string path, int toolIndex = -1, bool withToken = true)
    {
      var url = $"{ServerSettings.Uri}/{path}{(path.Contains("?") ? "&" : "?")}lang={ServerUtils.ApplicationServerUtils.CurrentLanguageName}";
      if (withToken)
        url += "&authentication_token=" + System.Uri.EscapeDataString(application.Persistence.RetrieveRawToken() ?? string.Empty);
      return toolIndex >= 0 ? url + "&tool=" + toolIndex : url;
    }
  }
}
