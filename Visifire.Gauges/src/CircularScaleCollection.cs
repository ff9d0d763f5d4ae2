using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// CircularScale Collection Class
    /// </summary>
    public class CircularScaleCollection : ObservableCollection<CircularScale>
    {
        /// <summary>
        /// Initializes a new instance of CircularScaleCollection class
        /// </summary>
        public CircularScaleCollection() { }
    } 
}
