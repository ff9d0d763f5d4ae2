using System;

namespace TelvoVio
{
    /// <summary>
    /// The chart settings whose checkmarks ChartToolBox.InitSettingStatus sets.
    /// </summary>
    public class ChartSettingsChangedEventArgs : EventArgs
    {
        public bool View3D { get; set; }
        public bool LabelEnabled { get; set; }
        public bool ShowLegend { get; set; }
        public bool AxisEnabled { get; set; }
    }
}
