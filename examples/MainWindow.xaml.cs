using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using TelvoVio;
using WPF.Controls;

namespace Example
{
    /// <summary>
    /// A host of both toolbars: it writes each forwarded click and each help request to the
    /// console.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            ChartBox.ChartToolBoxButtonClick += (sender, e) => Console.WriteLine("Chart toolbar: " + ((FrameworkElement)sender).Name);
            TableBox.ButtonClick += (sender, e) => Console.WriteLine("Table toolbar: " + ((FrameworkElement)sender).Name);
            // The use-selection button is not forwarded; its click bubbles up after it has flipped UseSelection.
            TableBox.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
            {
                if (((FrameworkElement)e.OriginalSource).Name == "BtnUseSelection")
                    Console.WriteLine("Table toolbar: UseSelection = " + TableBox.UseSelection);
            }));
            Tools.RightMouseHelpClick += (sender, e) => Console.WriteLine("Help topic: " + e.Help);

            // The checkmarks the host sets.
            ChartBox.InitSettingStatus(new ChartSettingsChangedEventArgs { View3D = false, LabelEnabled = true, ShowLegend = true, AxisEnabled = true });
            ChartBox.SetShowGrid(true);
            ChartBox.SetBGCheckMark("Default");
            ChartBox.IsAnchored = true;
            TableBox.SetReferenceText("A1:B10");

            ValueSlider.ValueChanged += (sender, e) => Indicator.Value = e.NewValue;

            // Every open toolbar rebuilds its tooltips in German.
            Tools.ToolTipRegion = "German";
        }
    }
}
