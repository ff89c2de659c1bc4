using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.Common.Collections
{
    /// <summary>
    /// Observable list of rows built from database views and kept in the comparer's order. Rows are
    /// matched to views by RangedCollectionPOCO.Equals(TView), that is by id; a new row goes to its
    /// sorted place, after rows that compare equal.
    /// </summary>
    public class RangedCollection<TPOCO, TView> : ObservableCollection<TPOCO>
        where TPOCO : RangedCollectionPOCO<TView>, new()
    {
        private readonly IComparer<TPOCO> _comparer;

        public RangedCollection(IComparer<TPOCO> comparer)
        {
            _comparer = comparer;
        }

        public RangedCollection(IEnumerable<TView> views, IComparer<TPOCO> comparer) : this(comparer)
        {
            HandleRange(views);
        }

        public RangedCollection(IEnumerable<TPOCO> items, IComparer<TPOCO> comparer) : this(comparer)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Merges the views in: a view without a row gets a new row, and a row whose NeedUpdate
        /// says so is rebuilt from its view and put back in its sorted place. Other rows stay as
        /// they are.
        /// </summary>
        public void HandleRange(IEnumerable<TView> views)
        {
            if (views == null)
            {
                return;
            }

            foreach (var view in views)
            {
                var existing = this.FirstOrDefault(x => x.Equals(view));

                if (existing != null)
                {
                    if (!existing.NeedUpdate(view))
                    {
                        continue;
                    }

                    Remove(existing);
                }

                var item = new TPOCO();
                item.Init(view);
                Add(item);
            }
        }

        /// <summary>
        /// Removes the rows with these ids; ids not in the list are ignored.
        /// </summary>
        public void Remove(IEnumerable<string> ids)
        {
            if (ids == null)
            {
                return;
            }

            foreach (var id in ids.ToList())
            {
                var item = this.FirstOrDefault(x => x.Id == id);

                if (item != null)
                {
                    Remove(item);
                }
            }
        }

        /// <summary>
        /// Every insert, Add included, goes to the item's sorted place rather than the index asked.
        /// </summary>
        protected override void InsertItem(int index, TPOCO item)
        {
            base.InsertItem(GetSortedIndex(item), item);
        }

        private int GetSortedIndex(TPOCO item)
        {
            if (_comparer == null)
            {
                return Count;
            }

            for (var i = 0; i < Count; i++)
            {
                if (_comparer.Compare(item, this[i]) < 0)
                {
                    return i;
                }
            }

            return Count;
        }
    }
}
