/*
 * About window that shows the resource's version label followed by the assembly version, and
 * closes from its button.
 */
using System.Reflection;
using System.Windows;

namespace WpfApp1
{
    /// <summary>
    /// WindowAbout.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowAbout : Window
    {
        public WindowAbout()
        {
            InitializeComponent();
            // The assembly version is appended to the label text as it is, with no separator
            // added.
            VersionText.Text = Properties.Resources.Version + Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
