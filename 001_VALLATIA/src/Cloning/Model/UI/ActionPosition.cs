/*
 * Which side, left or right, an action is placed on.
 */
namespace VALLATIA.Cloning.Model.UI
{
  public enum ActionPosition
  {
    Left,
    Right
  }
}
