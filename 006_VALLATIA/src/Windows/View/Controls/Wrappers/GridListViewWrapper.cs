using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers
{

    /// <summary>
    /// Lays out one view per controller in a Grid, RowsPerItem rows each; views keep their rows
    /// while controllers are re-sorted and rebound onto them.
    /// </summary>
    internal abstract class GridListViewWrapper<TM, TV> : FrameworkElementWrapper<Grid>,
        IControllerCollection<TM, HighlightableClickController<TM>>
        where TM : IEquatable<TM> where TV : GridListViewWrapper<TM, TV>.IItem
    {

        private readonly List<HighlightableClickController<TM>> controllers = new List<HighlightableClickController<TM>>();
        private readonly List<TV> views = new List<TV>();
        private Comparison<HighlightableClickController<TM>> comparer;

        protected GridListViewWrapper(Grid control, int rowsPerItem) : base(control)
        {
            this.RowsPerItem = rowsPerItem;
            // This star row keeps the bottom of the grid filling leftover space; item rows are
            // inserted above it.
            control.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        }

        public Comparison<HighlightableClickController<TM>> Comparer {
            set {
                if (value == null) return;
                this.comparer = value;
                this.NotifyDataSetChanged();
            }
        }

        public int Count => this.controllers.Count;

        private int RowsPerItem { get; }

        /// <summary>
        /// New rows go in at the top, so the new view gets the last rows before the star row. For
        /// example, with 2 rows per item and 1 existing item, rows become 5 and the view starts at
        /// row 3.
        /// </summary>
        public void Add(HighlightableClickController<TM> controller) {
            for (int i = 0; i < this.RowsPerItem; i++)
            {
                this.Control.RowDefinitions.Insert(0, new RowDefinition());
            }
            this.views.Add(this.CreateView(this.Control.RowDefinitions.Count - this.RowsPerItem, controller));
            this.controllers.Add(controller);
            this.NotifyDataSetChanged();
        }

        public IEnumerator<HighlightableClickController<TM>> GetEnumerator() {
            return this.controllers.GetEnumerator();
        }

        /// <summary>
        /// Controllers are sorted, then bound in order to the views, whose row positions never
        /// move.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            this.controllers.Sort(this.comparer);
            foreach ((var controller, var view) in this.controllers.Zip(this.views, (controller, view) => (controller, view))) {
                this.Bind(controller, view);
            }
        }

        /// <summary>
        /// Views are removed from the end, as many as the removal list has entries, and as many
        /// rows are dropped from the top, because any view can show any controller.
        /// </summary>
        public void RemoveAll(IEnumerable<HighlightableClickController<TM>> toRemove) {
            var toRemoveList = toRemove as IList<HighlightableClickController<TM>> ?? toRemove.ToList();
            foreach (var controller in toRemoveList)
            {
                // Matches by model equality, so every controller with an equal model is removed,
                // not only the instance given.
                this.controllers.RemoveAll(i => i.Model.Equals(controller.Model));
            }
            for (var i = this.views.Count - toRemoveList.Count; i < this.views.Count; i++)
            {
                this.views[i].Remove(this.Control);
            }
            this.views.RemoveRange(this.views.Count - toRemoveList.Count, toRemoveList.Count);
            this.Control.RowDefinitions.RemoveRange(0, toRemoveList.Count);
            this.NotifyDataSetChanged();
        }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        protected abstract void Bind(HighlightableClickController<TM> controller, TV view);

        protected abstract TV CreateView(int i, HighlightableClickController<TM> controller);

        public interface IItem {
            void Remove(Panel control);
        }
    }
}
