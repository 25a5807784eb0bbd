/*
 * A page that can tell whether it has pending changes.
 */
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.View.Pages
{
  public interface IConfirmationPage : IPage
  {
    bool HasPendingChanges { get; }
  }
}
