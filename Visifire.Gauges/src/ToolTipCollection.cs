using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// ToolTip Collection class.
    /// </summary>
    public class ToolTipCollection : ObservableCollection<ToolTip>
    {
        /// <summary>
        /// Initializes a new instance of ToolTipCollection.
        /// </summary>
        public ToolTipCollection() { }
    }
}
