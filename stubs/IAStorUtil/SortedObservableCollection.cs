// Stand-in for IAStorUtil.SortedObservableCollection<T> (outside helper assembly): an observable collection that can sort itself.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IAStorUtil
{
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Puts the items in the comparer's order (stable) with Move, so bound views keep their items.
        /// </summary>
        public void Sort(IComparer<T> comparer)
        {
            List<T> sorted = this.OrderBy(x => x, comparer).ToList();
            EqualityComparer<T> equal = EqualityComparer<T>.Default;
            for (int i = 0; i < sorted.Count; i++)
            {
                int oldIndex = i;
                while (!equal.Equals(this[oldIndex], sorted[i]))
                {
                    oldIndex++;
                }
                if (oldIndex != i)
                {
                    Move(oldIndex, i);
                }
            }
        }
    }
}
