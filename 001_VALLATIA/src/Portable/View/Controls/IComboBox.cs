/*
 * An editable control whose items are key/value string pairs; the selection is tracked by key, not
 * by index.
 */
using VALLATIA.Portable.View.Reactive;
using System.Collections.Generic;

namespace VALLATIA.Portable.View.Controls
{
  public interface IComboBox : IEditableControl
  {
    IObservableProperty<List<(string key, string value)>> Items { get; }

    IObservableProperty<string> SelectedKey { get; }
  }
}
