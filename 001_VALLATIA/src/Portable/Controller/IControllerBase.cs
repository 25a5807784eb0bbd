/*
 * Takes an AsyncFlow and returns one of the same result type.
 */
namespace VALLATIA.Portable.Controller
{
  public interface IControllerBase
  {
    AsyncFlow<T> ReauthenticateOnTokenErrorFlow<T>(AsyncFlow<T> result);
  }
}
