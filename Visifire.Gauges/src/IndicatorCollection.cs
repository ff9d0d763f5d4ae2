using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// Indicator Collection Class
    /// </summary>
    public class IndicatorCollection : ObservableCollection<Indicator>
    {
        /// <summary>
        /// Initializes a new instance of IndicatorCollection
        /// </summary>
        public IndicatorCollection() { }
    }
}
