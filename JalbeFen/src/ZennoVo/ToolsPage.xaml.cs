/*
 * Code-behind for the toolbox page that only builds its XAML-defined controls.
 */
using System.Windows.Controls;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// 工具箱页面
    /// </summary>
    public partial class ToolsPage : UserControl
    {
        public ToolsPage()
        {
            InitializeComponent();
        }
    }
}
