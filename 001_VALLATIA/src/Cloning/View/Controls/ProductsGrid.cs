using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// A grid of tools: the has/hasn't answer, the rows (one controller per model, made by the
  /// factory), the add button with its label and the two column labels. The answer can be changed
  /// and the add button is shown only while the grid is editable; adding needs the "has" answer.
  /// </summary>
  public sealed class ProductsGrid<TM, TC> : IProductsGrid<TM, TC> where TC : IEditableControllerForModel<TM>
  {
    private readonly Func<TM, TC> factory;
    private readonly ILabel addLabel;

    public ProductsGrid(IToggleButton hasTools, IToggleButton hasntTools, IEditableControllerCollection<TM, TC> children,
      IButton addButton, ILabel addLabel, ILabel gridLabel1, ILabel gridLabel2, Func<TM, TC> factory)
    {
      HasTools = hasTools ?? throw new ArgumentNullException(nameof(hasTools));
      HasntTools = hasntTools ?? throw new ArgumentNullException(nameof(hasntTools));
      Children = children ?? throw new ArgumentNullException(nameof(children));
      AddButton = addButton ?? throw new ArgumentNullException(nameof(addButton));
      this.addLabel = addLabel ?? throw new ArgumentNullException(nameof(addLabel));
      GridLabel1 = gridLabel1 ?? throw new ArgumentNullException(nameof(gridLabel1));
      GridLabel2 = gridLabel2 ?? throw new ArgumentNullException(nameof(gridLabel2));
      this.factory = factory ?? throw new ArgumentNullException(nameof(factory));

      Editable.CombineLatest(HasTools.IsChecked, (editable, has) => (editable, has)).Link((editable, has) =>
      {
        HasTools.Enabled.Value = HasntTools.Enabled.Value = editable;
        AddButton.Visible.Value = this.addLabel.Visible.Value = editable && has;
      });
    }

    public IButton AddButton { get; }

    public IEditableControllerCollection<TM, TC> Children { get; }

    public IObservableProperty<bool> Editable => Children.Editable;

    public IControl GridLabel1 { get; }

    public IControl GridLabel2 { get; }

    public IToggleButton HasntTools { get; }

    public IToggleButton HasTools { get; }

    public void AddController(TM model)
    {
      Children.Add(factory(model));
      Children.NotifyDataSetChanged();
    }

    public void Clear()
    {
      Children.Clear();
      Children.NotifyDataSetChanged();
    }

    public IEnumerator<TM> GetEnumerator() => Children.Select(c => c.Model).GetEnumerator();

    public void NotifyDataSetChanged() => Children.NotifyDataSetChanged();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
