/*
 * The four kinds of action, numbered implicitly from 0 to 3.
 */
namespace VALLATIA.Cloning.Model.UI
{
  public enum ActionType
  {
    Edit,
    Save,
    Cancel,
    Next
  }
}
