/*
 * Mutable list-item controller that pairs a model with an async click handler and a highlight
 * flag. The handler is fixed at construction, while the model and the highlight can change.
 */
using System;
using System.Threading.Tasks;

namespace VALLATIA.Portable.View.Controls
{
    public class HighlightableClickController<TM> : IMutableControllerForModel<TM>, IHighlightable
    {
        public HighlightableClickController(TM tool, Func<Task> click)
        {
            Model = tool;
            Click = click;
        }

        public Func<Task> Click { get; private set; }

        public TM Model { get; set; }

        public bool Highlighted { get; set; }
    }
}
