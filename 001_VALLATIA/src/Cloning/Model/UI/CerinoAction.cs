/*
 * Two states with explicit numbers: Burning is 0, Burned is 1.
 */
namespace VALLATIA.Cloning.Model.UI
{
  public enum CerinoAction
  {
    Burning = 0,
    Burned = 1
  }
}
