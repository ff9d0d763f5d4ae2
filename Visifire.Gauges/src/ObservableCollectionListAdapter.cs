using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Visifire.Gauges
{
    /// <summary>
    /// Keeps a target list, such as the children of a panel, in step with an observable collection.
    /// Items of the target list that did not come from the collection are left alone.
    /// </summary>
    public class ObservableCollectionListAdapter<T>
    {
        /// <summary>
        /// Source collection; its later changes are carried to TargetList.
        /// </summary>
        public ObservableCollection<T> Collection
        {
            get { return _collection; }
            set
            {
                if (_collection != null)
                    _collection.CollectionChanged -= Collection_CollectionChanged;
                _collection = value;
                if (_collection != null)
                    _collection.CollectionChanged += Collection_CollectionChanged;
            }
        }

        /// <summary>
        /// List that receives the items of Collection
        /// </summary>
        public IList TargetList { get; set; }

        /// <summary>
        /// Removes from TargetList the items that left Collection and adds the items it does not
        /// hold yet.
        /// </summary>
        public void Populate()
        {
            if (Collection == null || TargetList == null)
                return;

            foreach (T item in _items)
                if (!Collection.Contains(item))
                    TargetList.Remove(item);

            foreach (T item in Collection)
                if (!TargetList.Contains(item))
                    TargetList.Add(item);

            _items = new List<T>(Collection);
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Populate();
        }

        private ObservableCollection<T> _collection;

        // The items carried to TargetList by the last Populate
        private List<T> _items = new List<T>();
    }
}
