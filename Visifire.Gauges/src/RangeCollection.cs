using System;
using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// Range Collection Class
    /// </summary>
    public class RangeCollection : ObservableCollection<Range>
    {
        /// <summary>
        /// Initializes a new instance of RangeCollection
        /// </summary>
        public RangeCollection() { }
    }
}
