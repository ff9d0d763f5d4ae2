/*
 * Builds the chart toolbar. In the freeware edition it disables the save, print, copy, X-reference
 * and settings buttons. It also keeps the button tooltips in German or English as the region
 * reported by Tools changes. Clicks are not acted on here: OnBtn_Click passes each one on through
 * ChartToolBoxButtonClick. The Set methods and InitSettingStatus let the owner push chart state
 * back into the toggle buttons' check marks, and help clicks resolve to a help key that goes to
 * Tools.OnRightMouseHelpClick. The constructor subscribes the tooltip handler and Dispose removes
 * it; repeat Dispose calls do nothing.
 */
using WPF.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelvoVio
{
    public partial class ChartToolBox : RedToolBarTray, System.IDisposable
    {
        #region Constructor
        public ChartToolBox()
        {
            // Must run first, because every Btn and Separator field used below is created by the
            // loaded markup, and touching one earlier would hit a null reference.
            InitializeComponent();
            // In the freeware edition these eight buttons stay disabled for the toolbox's
            // lifetime, since nothing in this class sets IsEnabled back to true.
            if (Version.IsFreeware)
            {
                BtnSave.IsEnabled = false;
                BtnPrint.IsEnabled = false;
                BtnCopy.IsEnabled = false;
                BtnReferenceX.IsEnabled = false;
                BtnSettings.IsEnabled = false;
                BtnSettingsX.IsEnabled = false;
                BtnSettingsY.IsEnabled = false;
                BtnLegendSettings.IsEnabled = false;
            }
            // A z-index of 40 places the toolbar above any sibling in the same panel that has a
            // lower index.
            Panel.SetZIndex(this, 40);
            // Applies the current region's tooltips at once; subscribing alone would leave the
            // buttons without tooltips until the region next changes.
            Tools_ToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs { Region = Tools.ToolTipRegion });
            // From here on the Tools event holds a delegate to this instance until Dispose removes
            // it.
            Tools.ToolTipRegionChangeFinished += Tools_ToolTipRegionChangeFinished;
            // Passes the inverse of IsFreeware as IsShareware, so a freeware build reports
            // IsShareware as false.
            Version.OnVersionChanged(this, new Version.VersionChangedEventArgs { IsShareware = !Version.IsFreeware });
            // Collapsed rather than Hidden, so in freeware the separators take up no layout space
            // at all.
            SeparatorSettings.Visibility = !Version.IsFreeware ? Visibility.Visible : Visibility.Collapsed;
            SeparatorSave.Visibility = !Version.IsFreeware ? Visibility.Visible : Visibility.Collapsed;
            // The X properties start as the same button instances; assigning one later through its
            // public setter does not change which button BtnAnchor, BtnReferenceY or BtnReferenceX
            // refers to.
            XBtnAnchor = BtnAnchor;
            XBtnRefY = BtnReferenceY;
            XBtnRefX = BtnReferenceX;
        }
        #endregion
        /// <summary>
        /// Guards Dispose so the handler is removed at most once.
        /// </summary>
        private bool disposed = false;
        public void Dispose()
        {
            if (disposed) return;
            // Without this, every later region change would still reach this toolbox and rebuild
            // its tooltips.
            Tools.ToolTipRegionChangeFinished -= Tools_ToolTipRegionChangeFinished;
            disposed = true;
        }
        
        #region Set values (checkmark) for buttons
        /// <summary>
        /// Copies four flags from the settings args onto the toggles. The grid button is not part
        /// of this and is set only through SetShowGrid.
        /// </summary>
        public void InitSettingStatus(ChartSettingsChangedEventArgs e)
        {
            BtnShow3d.IsChecked = e.View3D;
            BtnShowLabels.IsChecked = e.LabelEnabled;
            BtnShowLegend.IsChecked = e.ShowLegend;
            BtnShowAxis.IsChecked = e.AxisEnabled;
        }
        /// <summary>
        /// Writing the property updates both the field and BtnAnchor's check mark. The getter
        /// returns the field, not the button's current check state.
        /// </summary>
        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;
                BtnAnchor.IsChecked = value;
            }
        }
        private bool _IsAnchored = false;
        /// <summary>
        /// Can only switch anchoring on; clearing it goes through the IsAnchored setter.
        /// </summary>
        public void SetAnchorStatus() { IsAnchored = true; }              
        /// <summary>
        /// Matches the style name exactly and case-sensitively, so at most one item ends up
        /// checked. For example, "Color" checks only ItemBackgroundColor, while "color", null or
        /// any unknown name clears all four.
        /// </summary>
        public void SetBGCheckMark(string s)
        {
            ItemBackgroundFlat.IsChecked = s == "Flat";
            ItemBackgroundDefault.IsChecked = s == "Default";
            ItemBackgroundColor.IsChecked = s == "Color";
            ItemBackgroundSingleBorder.IsChecked = s == "SingleBorder";
        }
        /// <summary>
        /// These setters change only the shown check mark and store no state in this class.
        /// </summary>
        public void SetShowLegend(bool b) { BtnShowLegend.IsChecked = b; }
        public void SetShowAxis(bool b) { BtnShowAxis.IsChecked = b; }
        public void SetShowGrid(bool b) { BtnShowGrid.IsChecked = b; }
        public void SetShowLabels(bool b) { BtnShowLabels.IsChecked = b; }
        public void Set3DCheckmark(bool b) { BtnShow3d.IsChecked = b; }
        #endregion Set values (checkmark) for buttons
        /// <summary>
        /// Public handles to the anchor and reference toggles, filled in by the constructor.
        /// </summary>
        public RedRibbonToggleButton XBtnAnchor { get; set; }
        public RedRibbonToggleButton XBtnRefY { get; set; }
        public RedRibbonToggleButton XBtnRefX { get; set; }

        #region RoutedEvents
        public delegate void ChartToolBoxButtonClickEventHandler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Handlers tell the buttons apart by the sender, which OnBtn_Click passes through
        /// unchanged.
        /// </summary>
        public event ChartToolBoxButtonClickEventHandler ChartToolBoxButtonClick;        
        private void OnBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click is dropped; otherwise the original args object is
            // handed on as is.
            ChartToolBoxButtonClick?.Invoke(sender, e);
        }
        #endregion RoutedEvents

        #region ToolTip
        /// <summary>
        /// Any region other than the exact string "German", null included, gets the English texts.
        /// Each call builds new tooltip objects and replaces the old ones, so it can run
        /// repeatedly. In the German branch several titles stay English and only three tooltips set
        /// a width; the English branch sets a width only for BtnClose.
        /// </summary>
        private void Tools_ToolTipRegionChangeFinished(ToolTipRegionChangedEventArgs e)
        {
            if (e.Region == "German")
            {
                BtnClose.ToolTip = new RedToolTip { Title = "Close", Description = "Schließt die Box", Width = 160 };
                BtnSendToBack.ToolTip = new RedToolTip { Title = "Send to back", Description = "Schiebt die Box in den Hintergrund", Width = 220 };
                BtnBringToFront.ToolTip = new RedToolTip { Title = "Bring to front", Description = "Holt die Box in den Vordergrund", Width = 200 };
                BtnAnchor.ToolTip = new RedToolTip { Title = "Anchor", Description = "Verbindet oder löscht eine Verankerung mit einer anderen Box" };
                BtnUndock.ToolTip = new RedToolTip { Title = "Rahmen", Description = "Charts in einem separaten Fenster angezeigen." };
                BtnSave.ToolTip = new RedToolTip { Title = "Sichern", Description = "Charts in einer Datei speichern." };
                BtnPrint.ToolTip = new RedToolTip { Title = "Drucken", Description = "Charts zum Drucker senden." };
                BtnCopy.ToolTip = new RedToolTip { Title = "Kopieren", Description = "Charts zum Clipboard kopieren." };
                BtnLines.ToolTip = new RedToolTip { Title = "Line - Liniendiagramm", Description = "Zeigt Trends der Daten auf einer Zeitlinie", FooterTitle = "Hinweis", FooterDescription = "Ein Y-Wert pro Datenpunkt\nEine oder mehrere Serien" };
                BtnArea.ToolTip = new RedToolTip { Title = "Area - Flächendiagramm", Description = "Zeichent eine geschlossene Kurve durch jeden Datenpunkt in einer Reihe", FooterTitle = "Hinweis", FooterDescription = "Ein Y-Wert pro Datenpunkt\nEine oder mehrere Serien" };
                BtnColumns.ToolTip = new RedToolTip { Title = "Column - Säulendiagramm", Description = "Verwendet eine Sequenz von Säulen zum Vergleichen von Werten in verschiedenen Kategorien", FooterTitle = "Hinweis", FooterDescription = "Ein Y-Wert pro Datenpunkt\nEine oder mehrere Serien" };
                BtnPie.ToolTip = new RedToolTip { Title = "Pie - Kreisdiagramm", Description = "Zeigt die Proportionen von Daten, kreisförmig dargestellt als Teile des Ganzes", FooterTitle = "Hinweis", FooterDescription = "Ein Y-Wert pro Datenpunkt\nEine Serie" };
                BtnSeries.ToolTip = new RedToolTip { Title = "Chart Typ", Description = "Dialogbox zur Auwahl weiterer Charttypen." };
                BtnReferenceY.ToolTip = new RedToolTip { Title = "Referenz", Description = "Setzt die selektierte Variable als Chart-Referenz ein." };
                BtnReferenceX.ToolTip = new RedToolTip { Title = "X-Achen Referenz", Description = "Setzt die selektierte Variable als Referenz der X-Achse ein. Der erste und letzte Wert dieser Feld-Variablen bestimmt die Skala der X-Achse.", FooterTitle = "[5,20] ist identisch mit [5,10,15,20]" };
                BtnSettings.ToolTip = new RedToolTip { Title = "Chart Einstellungen", Description = "Dialogbox zur Änderung der Chart Einstellungen." };
                BtnSettingsY.ToolTip = new RedToolTip { Title = "Y-Ache", Description = "Ändern der Y-Achse." };
                BtnSettingsX.ToolTip = new RedToolTip { Title = "X-Achse", Description = "Ändern der X-Achse." };
                BtnLegendSettings.ToolTip = new RedToolTip { Title = "Legende", Description = "Ändern der Legende." };
                BtnBackgroundSettings.ToolTip = new RedToolTip { Title = "Hintergrund", Description = "Ändert den Hintergrund der Chartbox." };
                BtnShowLegend.ToolTip = new RedToolTip { Title = "Legende anzeigen", Description = "Schaltet die Legende ein und aus." };
                BtnShowAxis.ToolTip = new RedToolTip { Title = "Achsen anzeigen", Description = "Schaltet die Achsen ein und aus" };
                BtnShowLabels.ToolTip = new RedToolTip { Title = "Label anzeigen", Description = "Schaltet Labels an den Datenpunkten ein oder aus." };
                BtnShow3d.ToolTip = new RedToolTip { Title = "3D Effekt", Description = "Schaltet 3D Effekte ein oder aus." };
            }
            else
            {
                BtnClose.ToolTip = new RedToolTip { Title = "Close", Description = "Close this box", Width = 160 };
                BtnSendToBack.ToolTip = new RedToolTip { Title = "Send to back", Description = "Sends the control to the back" };
                BtnBringToFront.ToolTip = new RedToolTip { Title = "Bring to front", Description = "Brings the control in front" };
                BtnAnchor.ToolTip = new RedToolTip { Title = "Anchor", Description = "Connects or deletes the anchor with another box" };
                BtnUndock.ToolTip = new RedToolTip { Title = "Undock", Description = "Charts are displayed in a separate window." };
                BtnSave.ToolTip = new RedToolTip { Title = "Save", Description = "Save charts to file." };
                BtnPrint.ToolTip = new RedToolTip { Title = "Print", Description = "Send charts to printer." };
                BtnCopy.ToolTip = new RedToolTip { Title = "Copy", Description = "Copy charts to clipboard." };
                BtnLines.ToolTip = new RedToolTip { Title = "Line chart", Description = "Line chart for series that contains a large number of data points", FooterTitle = "Remark", FooterDescription = "One Y-value per data point\nOne or more series" };
                BtnArea.ToolTip = new RedToolTip { Title = "Area chart", Description = "Emphasizes the degree of change over time and shows the relationship of the parts to a whole", FooterTitle = "Remark", FooterDescription = "One Y-value per data point\nOne or more series" };
                BtnColumns.ToolTip = new RedToolTip { Title = "Column chart", Description = "To show frequencies and for comparing values of different categories", FooterTitle = "Remark", FooterDescription = "One Y-value per data point\nOne or more series" };
                BtnPie.ToolTip = new RedToolTip { Title = "Pie chart", Description = "Shows how proportions of data, shown as pie-shaped pieces, contribute to the data as a whole", FooterTitle = "Remark", FooterDescription = "One Y-value per data point\nOne series" };
                BtnSeries.ToolTip = new RedToolTip { Title = "Chart type", Description = "Open a dialog box with more chart type." };
                BtnReferenceY.ToolTip = new RedToolTip { Title = "Reference", Description = "Paste the selected variable as reference to this chart." };
                BtnReferenceX.ToolTip = new RedToolTip { Title = "X-axis reference", Description = "Paste the selected variable as x-axis reference. The first and the last value determine the x-axis scale.", FooterTitle = "[5,20] is equal to [5,10,15,20]" };
                BtnSettings.ToolTip = new RedToolTip { Title = "Settings", Description = "Change the chart settings." };
                BtnSettingsY.ToolTip = new RedToolTip { Title = "Y-axis", Description = "Change y-axis settings." };
                BtnSettingsX.ToolTip = new RedToolTip { Title = "X-axis", Description = "Change x-axis settings." };
                BtnLegendSettings.ToolTip = new RedToolTip { Title = "Legend settings", Description = "Dialog box to change legend settings." };
                BtnBackgroundSettings.ToolTip = new RedToolTip { Title = "Background", Description = "Change chart background." };
                BtnShowLegend.ToolTip = new RedToolTip { Title = "Show legend", Description = "Show or hide legend." };
                BtnShowAxis.ToolTip = new RedToolTip { Title = "Show axes", Description = "Show or hide axes." };
                BtnShowLabels.ToolTip = new RedToolTip { Title = "Show labels", Description = "Show or hide labels at data points." };
                BtnShow3d.ToolTip = new RedToolTip { Title = "Show 3d", Description = "Displays charts in 3D-design." };
            }
        }
        #endregion ToolTip

        #region Mouse Right Click
        /// <summary>
        /// The whole toolbar maps to one fixed help key, whatever part of it was clicked.
        /// </summary>
        private void ToolBarBox_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartToolBar" });
        }
        /// <summary>
        /// The background button sends the general "Charts" help key instead of its own HelpLink.
        /// </summary>
        private void BtnBackgroundSettings_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "Charts" });
        }
        /// <summary>
        /// Takes the help key from the sender's HelpLink when the sender is a ribbon button or
        /// toggle button. For any other sender the key stays an empty string and is still sent.
        /// </summary>
        private void Help_MouseUp(object sender, MouseButtonEventArgs e)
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
        #endregion Mouse Right Click

    }
}
