/*
 * A window with no code-behind logic; its constructor only loads the layout from its markup.
 */
using System.Windows;

namespace JalbeFen
{
    /// <summary>
    /// WaitingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingWindow : Window
    {
        public WaitingWindow()
        {
            InitializeComponent();
        }
    }
}
