/*
 * Extends the products grid with its models as a sequence, their editable controllers, and calls
 * to add, clear and refresh them.
 */
using VALLATIA.Portable.View.Controls;
using System.Collections.Generic;

namespace VALLATIA.Portable.View.Controls
{
  public interface IProductsGrid<TM, TC> : IProductsGrid, IEnumerable<TM>, IEditable where TC : IEditableControllerForModel<TM>
  {
    IEditableControllerCollection<TM, TC> Children { get; }

    void NotifyDataSetChanged();

    void AddController(TM model);

    void Clear();
  }
}
