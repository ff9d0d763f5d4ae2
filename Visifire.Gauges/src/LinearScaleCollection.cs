using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// LinearScale Collection Class
    /// </summary>
    public class LinearScaleCollection : ObservableCollection<LinearScale>
    {
        /// <summary>
        /// Initializes a new instance of LinearScaleCollection
        /// </summary>
        public LinearScaleCollection() { }
    }
}
