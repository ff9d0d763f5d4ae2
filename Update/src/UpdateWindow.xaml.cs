/*
 * Shows the offered version and its update notes, and returns the user's answer through
 * DialogResult: true to update, false to skip.
 */
using System.Windows;

namespace Update
{
    /// <summary>
    /// 显示新版本及更新说明，询问是否更新
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow(string content, double ver)
        {
            InitializeComponent();
            TxtVersion.Text = "新版本：" + ver;
            TxtContent.Text = content;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns this value.
            this.DialogResult = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
