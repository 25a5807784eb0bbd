using System;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Model.UI
{
  /// <summary>
  /// An action the page shows as a button: its kind, where it goes and what it runs.
  /// </summary>
  public sealed class UIAction
  {
    public UIAction(ActionType type, Func<Task> handler, ActionPosition position)
    {
      Type = type;
      Handler = handler ?? throw new ArgumentNullException(nameof(handler));
      Position = position;
    }

    public Func<Task> Handler { get; }

    public ActionPosition Position { get; }

    public ActionType Type { get; }
  }
}
