/*
 * Runs the Excel toolbar. It tracks a use-selection flag and an anchored flag, mirrors them onto
 * their toggle buttons, and forwards clicks through ButtonClick. It also sets German or English
 * tooltips whenever Tools reports a region change. The owner sets the reference caption, the
 * window check mark and the selection button's enabled state through the Set methods. The
 * constructor subscribes to the region event, and Dispose removes that handler.
 */
using WPF.Controls;
using System.Windows;
using System.Windows.Input;

namespace TelvoVio
{
    /// <summary>
    /// Interaction logic for ExcelToolBox.xaml
    /// </summary>
    public partial class ExcelToolBox : RedToolBarTray
    {
        /// <summary>
        /// Setting the property updates the field and BtnUseSelection's check mark together,
        /// whereas the click handler below changes only the field.
        /// </summary>
        public bool UseSelection
        {
            get { return _UseSelection; }
            set
            {
                _UseSelection = value;
                BtnUseSelection.IsChecked = value;
            }
        }
        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;
                BtnAnchor.IsChecked = value;
            }
        }
        /// <summary>
        /// Public handle to the same instance as BtnAnchor, assigned in the constructor.
        /// </summary>
        public RedRibbonToggleButton XBtnAnchor { get; set; }
        private bool _UseSelection = false;
        private bool _IsAnchored = false;

        #region Constructor
        public ExcelToolBox()
        {
            InitializeComponent();
            XBtnAnchor = BtnAnchor;
            // Subscribing before the direct call makes no difference, because the call does not go
            // through the event. Either order gives the same tooltips at start.
            Tools.ToolTipRegionChangeFinished += Tools_ToolTipRegionChangeFinished;
            Tools_ToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs { Region = Tools.ToolTipRegion });
        }
        #endregion

        /// <summary>
        /// Makes Dispose a one-time operation; later calls return without touching the event.
        /// </summary>
        private bool disposed = false;
        public void Dispose()
        {
            if (disposed) return;
            Tools.ToolTipRegionChangeFinished -= Tools_ToolTipRegionChangeFinished;
            disposed = true;
        }

        #region RoutedEvent
        public delegate void BtnEventHandler(object sender, RoutedEventArgs e);
        public event BtnEventHandler ButtonClick;             
        /// <summary>
        /// Protected, so subclasses can raise the same event; with no subscribers the click goes
        /// nowhere.
        /// </summary>
        protected void OnButtonClick(object sender, RoutedEventArgs e)
        {
            ButtonClick?.Invoke(sender, e);
        }
        #endregion RoutedEvent

        #region Mouse right click
        /// <summary>
        /// Falls back to an empty help key when the sender is neither kind of ribbon button.
        /// </summary>
        private void BtnHelp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            string s = "";
            if (sender is RedRibbonButton)
            {
                s = (sender as RedRibbonButton).HelpLink;
            }
            else if (sender is RedRibbonToggleButton)
            {
                s = (sender as RedRibbonToggleButton).HelpLink;
            }
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = s });
        }
        #endregion Mouse right click

        #region Button Method

        /// <summary>
        /// Flips only the field and leaves display to the toggle button's own check state. For
        /// example, false becomes true on the first click. Setting UseSelection afterwards
        /// overwrites whatever the clicks produced.
        /// </summary>
        private void BtnUseSelection_Click(object sender, RoutedEventArgs e)
        {
            _UseSelection = !_UseSelection;
        }    
        #endregion BtnMethod

        #region Set values for Control        
        public void SetReferenceText(string s)
        {
            TextBlockReferenceName.Text = s;
        }
        /// <summary>
        /// Only enables or disables the button; it leaves UseSelection and the check mark
        /// unchanged.
        /// </summary>
        public void SetUseSelection(bool b)
        {
            BtnUseSelection.IsEnabled = b;
        }
        public void SetWindowCheckmark(bool b)
        {
            BtnExcelFrame.IsChecked = b;
        }
        /// <summary>
        /// Can only switch anchoring on; use IsAnchored to clear it.
        /// </summary>
        public void SetAnchorState() { IsAnchored = true; }
        #endregion SetValue

        #region ToolTip
        private void Tools_ToolTipRegionChangeFinished(ToolTipRegionChangedEventArgs e)
        {
            // Exact, case-sensitive match on "German". Every other region, null included, falls
            // back to English, and each call rebuilds all six tooltips.
            if (e.Region == "German")
            {
                BtnClose.ToolTip = new RedToolTip { Title = "Close", Description = "Schließt die Box", Width = 160 };
                BtnSendToBack.ToolTip = new RedToolTip { Title = "Send to back", Description = "Schiebt die Box in den Hintergrund", Width = 220 };
                BtnBringToFront.ToolTip = new RedToolTip { Title = "Bring to front", Description = "Holt die Box in den Vordergrund", Width = 200 };
                BtnAnchor.ToolTip = new RedToolTip { Title = "Anchor", Description = "Verbindet oder löscht eine Verankerung mit einer anderen Box" };
                BtnExcelFrame.ToolTip = new RedToolTip { Title = "Extern window", Description = "Tabellen werden in einem separaten Fenster angezeigt" };
                BtnUseSelection.ToolTip = new RedToolTip { Title = "Use selection", Description = "In einer Berechnung wird nur der selektierte Bereich verwendet" };
            }
            else
            {
                BtnClose.ToolTip = new RedToolTip { Title = "Close", Description = "Close this box", Width = 160 };
                BtnSendToBack.ToolTip = new RedToolTip { Title = "Send to back", Description = "Sends the control to the back" };
                BtnBringToFront.ToolTip = new RedToolTip { Title = "Bring to front", Description = "Brings the control in front" };
                BtnAnchor.ToolTip = new RedToolTip { Title = "Anchor", Description = "Connects or deletes the anchor with another box" };
                BtnExcelFrame.ToolTip = new RedToolTip { Title = "Extern window", Description = "Tables are displayed in a separate window" };
                BtnUseSelection.ToolTip = new RedToolTip { Title = "Use selection", Description = "Only the selected range is used in a calculation" };
            }
        }
        #endregion ToolTip
    }
}
