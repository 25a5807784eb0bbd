/*
 * Bool properties by which a view's page tells which kind of page it is; IView reaches it as
 * NavigationPage.
 */
namespace VALLATIA.Portable.Application
{
  public interface INavigationPage
  {
    bool IsDeviceChoice { get; }

    bool IsEeprom { get; }

    bool IsEmailLogin { get; }

    bool IsLogin { get; }

    bool IsMainPage { get; }

    bool IsMissingData { get; }

    bool IsProfile { get; }

    bool IsRegistration { get; }

    bool IsSettings { get; }
  }
}
