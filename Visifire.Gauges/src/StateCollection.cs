using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// State Collection Class
    /// </summary>
    public class StateCollection : ObservableCollection<State>
    {
        /// <summary>
        /// Initializes a new instance of StateCollection
        /// </summary>
        public StateCollection() { }
    }    
}
