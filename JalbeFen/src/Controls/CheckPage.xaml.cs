/*
 * Hosts the detail view and article grid and registers both with GlobalData. It does this in the
 * constructor, on load and before file selection, so the singleton always points at these
 * controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalbeFen.ZennoVo
{
	/// <summary>
	/// CheckPage.xaml 的交互逻辑
	/// </summary>
	public partial class CheckPage : UserControl
	{
		public CheckPage()
		{
			InitializeComponent();

			SetControls();
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			SetControls();
		}

		private void SetControls()
		{
			Tools.GlobalData.Instance.CheckDetailPage = detailPage;
			Tools.GlobalData.Instance.WeekArticleGrid = gridArticles;
		}

		public void OpenFileSelection()
		{
			SetControls();
			// This goes through the singleton, which SetControls has just pointed at this page's
			// grid.
			Tools.GlobalData.Instance.WeekArticleGrid.OpenFileSelection();
		}
	}
}
