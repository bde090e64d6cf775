/*
 * Shows article check export records in a grid and saves the grid's rows as a CSV file. The grid
 * is registered in GlobalData, filled once on load when a user is logged in, and refilled whenever
 * the title box, risk combo or time-range combo changes; each refill calls
 * getFilteredArticleCheckExport with title, start date, end date and risk text. Export reads the
 * grid's ItemsSource through reflection, using each column's binding path, and writes UTF-16 text
 * through a save dialog. Two one-way converters turn a bool into a storage label and hide zero
 * scores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using JalbeFen.Entity;
using JalbeFen.Tools;
using System.Collections;
using System.Reflection;
using System.Collections.ObjectModel;

namespace JalbeFen.Pages
{
    //文件：ArticleCheckExportPage.xaml.cs
    //功能：查看并导出文章质检日志
    /// <summary>
    /// ArticleCheckExportPage.xaml 的交互逻辑
    /// </summary>
    public partial class ArticleCheckExportPage : Page
    {
        private ObservableCollection<ArticleCheckExport> articleChecks;

        public ArticleCheckExportPage()
        {
            InitializeComponent();
            // The grid is registered here and again in the Loaded handler, so the shared reference
            // points at this page's grid even before the page has loaded.
            GlobalData.Instance.ArticleExportGrid = this.gridArticleCheckExport;
        }

        public void LoadArticleChecks()
        {
            // Passes empty title, dates and risk, the same values the filter handler sends for its
            // "all" choices.
            articleChecks = ArticleManager.Instance.getFilteredArticleCheckExport("", "", "", "");
            gridArticleCheckExport.DataContext = articleChecks;
        }

        private void PageArticleCheckExport_Loaded(object sender, RoutedEventArgs e)
        {
            GlobalData.Instance.ArticleExportGrid = this.gridArticleCheckExport;
            cbxFilter.SelectedIndex = 0;
            cbxRiskStatus.SelectedIndex = 0;

            if (GlobalData.Instance.UserLoggedIn)
            {
                LoadArticleChecks();
            }
        }

        /// <summary>
        /// 仍然采用该函数实现GridItemSource的Index号功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridArticleCheckExport_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void TxtTitle_KeyUp(object sender, KeyEventArgs e)
        {
            // Every keystroke reruns the whole query; a null event argument is fine because the
            // handler never reads it.
            CbxFilter_SelectionChanged(sender, null);
        }

        private void cbxRiskStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CbxFilter_SelectionChanged(sender, e);
        }

        private void CbxFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!GlobalData.Instance.UserLoggedIn)
            {
                return;
            }

            string title = "";
            string time1 = "";
            string time2 = "";
            title = txtTitle.Text.ToString().Trim();
            string risk = "";
            // Only indexes 1 and 2 set a risk text; index 0 or any other index leaves it empty.
            switch (cbxRiskStatus.SelectedIndex)
            {
                case 0:
                    risk = "";
                    break;
                case 1:
                    risk = "违规";
                    break;
                case 2:
                    risk = "正常";
                    break;
            }
            // Each range runs from time1 up to time2, both formatted as yyyy-MM-dd. For example,
            // "today" on day D sends D and D+1, "yesterday" sends D-1 and D, and "this week" sends
            // D-6 and D+1, which covers seven days including today. An index outside 0–5 leaves
            // the current DataContext unchanged.
            switch (cbxFilter.SelectedIndex)
            {
                //全部信息
                case 0:
                    gridArticleCheckExport.DataContext = ArticleManager.Instance.getFilteredArticleCheckExport(title, "", "",risk);
                    break;
                //今日发布的信息
                case 1:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.ToString("yyyy-MM-dd");
                    gridArticleCheckExport.DataContext = ArticleManager.Instance.getFilteredArticleCheckExport(title, time1, time2,risk);
                    break;
                //昨日发布的信息
                case 2:
                    time2 = DateTime.Now.ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    gridArticleCheckExport.DataContext = ArticleManager.Instance.getFilteredArticleCheckExport(title, time1, time2,risk);
                    break;
                //本周发布的信息
                case 3:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    gridArticleCheckExport.DataContext = ArticleManager.Instance.getFilteredArticleCheckExport(title, time1, time2,risk);
                    break;
                //一个月内发布的信息
                case 4:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    // AddMonths keeps the day of the month where it exists, so the window starts
                    // one calendar month back.
                    time1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    gridArticleCheckExport.DataContext = ArticleManager.Instance.getFilteredArticleCheckExport(title, time1, time2,risk);
                    break;
                //两个月内发布的信息
                case 5:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.AddMonths(-2).ToString("yyyy-MM-dd");
                    gridArticleCheckExport.DataContext = ArticleManager.Instance.getFilteredArticleCheckExport(title, time1, time2,risk);
                    break;
                default:
                    break;
            }
        }
    
		static string FormatCsvField(string data)
		{
			// Wraps the value in quotes, doubles embedded quotes and removes CR/LF, so each record
			// stays on one line; ab"c becomes "ab""c".
			return string.Format("\"{0}\"", data.Replace("\"", "\"\"").Replace("\n", "").Replace("\r", ""));
		}
		
		public class ReflectionUtil
		{
			/// <summary>
			/// Looks the name up on the runtime type. If it is not found and the name contains a
			/// dot, it reads the first segment and recurses with the rest; "A.B" reads A, then B on
			/// that result. A TargetException during the read, or a null value, gives "" so that
			/// callers can call ToString.
			/// </summary>
			public static object GetProperty(object obj, string propertyName)
			{ 
				PropertyInfo prop = obj.GetType().GetProperty(propertyName);
				if (prop == null && propertyName.Split('.').Count() > 1)
				{
					object innerObj = GetProperty(obj, propertyName.Split('.')[0]);
					int pos = propertyName.IndexOf('.');
					string propertyName2 = propertyName.Substring(pos + 1, propertyName.Length - pos - 1);
					
					return GetProperty(innerObj, propertyName2);
				}
				object val = null;
				try
				{
				    val = prop.GetValue(obj, null);
	            }
			    catch (System.Reflection.TargetException)
	            {
				    return "";
	            }
				
				if (val != null)
				{
					return val;
				}
				return "";
			}
		} //public class ReflectionUtil
		
        public static string ExportDataGrid(bool withHeaders, DataGrid grid, bool dataBind)
        {
			try
			{
				StringBuilder sb = new StringBuilder();
                // The export works from ItemsSource, not DataContext, and only when that source
                // implements IList; otherwise it returns an empty string.
                var itemsSource = grid.ItemsSource as IList;
				if (null == itemsSource) 
				{
					return "";
				}
				
			    List<string> colList = new List<string>();
                List<string> headerRows = new List<string>();
				
				var n = 0;
			    foreach (var column in grid.Columns) {
			        // The first column is skipped because it is the row-number column filled by
			        // the LoadingRow handler.
			        if (n == 0) //remove index column
					{
						n++;
						continue;
					}
						// Every remaining column adds a header, but only text columns and the
						// template column titled 是否推送 add a property name to headerRows.
						colList.Add(column.Header.ToString());
			        if (column is DataGridTextColumn) {
			            DataGridTextColumn col = column as DataGridTextColumn;
			            if (null != col) {
			                // The binding path string is used as the property name, so dotted
			                // paths are resolved by ReflectionUtil.GetProperty.
			                headerRows.Add((col.Binding as System.Windows.Data.Binding).Path.Path.ToString());
			            }
			        } else if (column is DataGridTemplateColumn && column.Header.Equals("是否推送")) {
			                // This template column has no binding to read, so the fixed property
			                // isPushTag is used for it.
			                headerRows.Add("isPushTag");
			        }
					n++;
			    }
                sb.Append(string.Join(",", colList.ToArray())).Append("\r\n");
			    foreach (var obj in itemsSource) {
			        List<string> colCells = new List<string>();
			        foreach (var propertyName in headerRows) {
						var cellData = ReflectionUtil.GetProperty(obj, propertyName).ToString();
			            if (null != cellData) {
							// These replacements apply to every column. Any cell whose trimmed
							// text is exactly 是, A, P or B (case-insensitive) is replaced by the
							// fixed label.
							if (cellData.Trim().ToLower() == "是")
							{
								cellData = "推送";
							}
							else if (cellData.Trim().ToUpper() == "A")
							{
								cellData = "待发布文章";
							}
							else if (cellData.Trim().ToUpper() == "P")
							{
								cellData = "已发布文章";
							}
							else if (cellData.Trim().ToUpper() == "B")
							{
								cellData = "价值待定";
							}
			                colCells.Add(FormatCsvField(cellData));
			            } else {
			                colCells.Add("");
			            }
			        }
			        sb.Append(string.Join(",", colCells.ToArray())).Append("\r\n");
			    }
			    // Rows are separated by CRLF, and the header line comes first.
			    return sb.ToString();
			}
			catch(Exception ex) 
			{
				LogManager.WriteMethodExceptionLog("ExportDataGrid", "lblat", ex);
				// The exception is logged and rethrown, so ExportDataGridSaveAs reports the
				// failure.
				throw;
			}
        }

        public static void ExportDataGridSaveAs(bool withHeaders, DataGrid grid)
        {
            try
            {
                // The CSV text is built before the dialog opens, so it is discarded if the user
                // cancels.
                string data = ExportDataGrid(true, grid, true);

                SaveFileDialog sfd = new SaveFileDialog
                {
                    Title = "保存",
                    DefaultExt = ".txt",
                    FileName = "数据表格",
                    Filter = "Text documents (.csv)|*.csv",
                    FilterIndex = 1
                };
                var result = sfd.ShowDialog();
                if (result == true)
                {
                    using (Stream stream = sfd.OpenFile())
                    {
                        // Encoding.Unicode is UTF-16 little-endian, and StreamWriter writes its
                        // byte-order mark at the start of the file.
                        using (StreamWriter sw = new StreamWriter(stream, Encoding.Unicode))
                        {
                            sw.Write(data);
                            sw.Close();
                        }
                        stream.Close();
                    }

                    // The success message appears only after the user confirms a file and the
                    // write completes.
                    MessageBox.Show("保存成功");
                }
			}
            catch (Exception exp)
			{
				LogManager.WriteMethodExceptionLog("ExportDataGridSaveAs", "lblat", exp);
				// Any failure, from building the text or from writing the file, is logged and
				// reported with a message box.
				MessageBox.Show("保存失败");
			}
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            if (!GlobalData.Instance.UserLoggedIn)
            {
                // Export is refused before login, matching the filter handler, which does nothing
                // while logged out.
                MessageBox.Show("请先登录，然后再导出！");
                return;
            }
            ExportDataGridSaveAs(true, gridArticleCheckExport);
        }

    }//public partial class ArticleCheckExportPage : Page

		[ValueConversion(typeof(string), typeof(string))]
        public class TitleSectionConverter : IValueConverter
        {
            /// <summary>
            /// A null value counts as false and gives 本地, while true gives 云端. A value that is not
            /// a boxed bool throws InvalidCastException, and ConvertBack is not supported, so the
            /// binding is one-way.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				var isLocal = false;
		        if (null != value)
		        {
					isLocal = (bool)value;
		        }
				if (!isLocal)				
					return "本地";
				else
                    return "云端";
			}

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        } //public class TitleSectionConverter : IValueConverter
        
        /// <summary>
		/// Zero toEmpty
        /// </summary>
        public class ZeroScoreStringConverter : IValueConverter
        {
            /// <summary>
            /// The value must be a boxed double, since an int or null fails here. Exactly 0 gives
            /// an empty cell, and any other value gives its default ToString text, so 0.5 shows as
            /// "0.5".
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((double)value == 0)
                    return "";

                return value.ToString();
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }//public class ZeroScoreStringConverter : IValueConverter

} //namespace
