/*
 * Where an asterisk goes: before or after its text.
 */
namespace VALLATIA.Cloning.Model.Profile
{
  public enum AsteriskPosition
  {
    Before,
    After
  }
}
