/*
 * A user control with no logic of its own; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalbeFen.ZennoVo
{
	/// <summary>
	/// CheckWaiting.xaml 的交互逻辑
	/// </summary>
	public partial class CheckWaiting : UserControl
	{
		public CheckWaiting()
		{
			InitializeComponent();
		}
	}
}
