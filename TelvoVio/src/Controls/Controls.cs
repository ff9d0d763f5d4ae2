using System.Windows.Controls.Ribbon;

namespace WPF.Controls
{
    /// <summary>
    /// Tray that holds the toolbars of a box; ChartToolBox and ExcelToolBox derive from it.
    /// </summary>
    public class RedToolBarTray : System.Windows.Controls.ToolBarTray
    {
    }

    /// <summary>
    /// Toolbar inside a RedToolBarTray.
    /// </summary>
    public class ToolBar : System.Windows.Controls.ToolBar
    {
    }

    /// <summary>
    /// Ribbon button whose HelpLink names the help topic opened by a right click.
    /// </summary>
    public class RedRibbonButton : RibbonButton
    {
        public string HelpLink { get; set; }
    }

    /// <summary>
    /// Ribbon toggle button whose HelpLink names the help topic opened by a right click.
    /// </summary>
    public class RedRibbonToggleButton : RibbonToggleButton
    {
        public string HelpLink { get; set; }
    }

    /// <summary>
    /// Ribbon menu button of a toolbar.
    /// </summary>
    public class RedRibbonMenuButton : RibbonMenuButton
    {
    }

    /// <summary>
    /// Tooltip of a toolbar button, with Title, Description, FooterTitle and FooterDescription.
    /// </summary>
    public class RedToolTip : RibbonToolTip
    {
    }
}
