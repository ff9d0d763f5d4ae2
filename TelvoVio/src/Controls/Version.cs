using System;

namespace WPF.Controls
{
    /// <summary>
    /// The edition of the application.
    /// </summary>
    public static class Version
    {
        /// <summary>
        /// True in the free edition, which disables the toolbar buttons of the full edition.
        /// </summary>
        public static bool IsFreeware
        {
            get { return true; }
        }

        public class VersionChangedEventArgs : EventArgs
        {
            public bool IsShareware { get; set; }
        }
        public delegate void VersionChangedEventHandler(object sender, VersionChangedEventArgs e);
        public static event VersionChangedEventHandler VersionChanged;
        public static void OnVersionChanged(object sender, VersionChangedEventArgs e)
        {
            VersionChanged?.Invoke(sender, e);
        }
    }
}
