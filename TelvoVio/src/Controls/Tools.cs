using System;

namespace WPF.Controls
{
    /// <summary>
    /// Settings and notifications shared by all toolbars of the application.
    /// </summary>
    public static class Tools
    {
        private static string _toolTipRegion = "English";
        /// <summary>
        /// The language of the tooltips. Setting it raises ToolTipRegionChangeFinished, so every
        /// open toolbar rebuilds its tooltips.
        /// </summary>
        public static string ToolTipRegion
        {
            get { return _toolTipRegion; }
            set
            {
                _toolTipRegion = value;
                ToolTipRegionChangeFinished?.Invoke(new ToolTipRegionChangedEventArgs { Region = value });
            }
        }
        public delegate void ToolTipRegionChangedEventHandler(ToolTipRegionChangedEventArgs e);
        public static event ToolTipRegionChangedEventHandler ToolTipRegionChangeFinished;

        public delegate void RightMouseHelpClickEventHandler(object sender, RightMouseHelpClickEventArg e);
        /// <summary>
        /// Raised by a right click on a toolbar; the host opens the help topic e.Help.
        /// </summary>
        public static event RightMouseHelpClickEventHandler RightMouseHelpClick;
        public static void OnRightMouseHelpClick(object sender, RightMouseHelpClickEventArg e)
        {
            RightMouseHelpClick?.Invoke(sender, e);
        }
    }

    public class ToolTipRegionChangedEventArgs : EventArgs
    {
        public string Region { get; set; }
    }

    public class RightMouseHelpClickEventArg : EventArgs
    {
        public string Help { get; set; }
    }
}
