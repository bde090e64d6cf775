/*
 * Shows the stored articles in a DataGrid and lets the user import Word files, tick rows, delete
 * or check them, filter the list and open a file or its folder. LoadArticles fills Articles from
 * ArticleManager and binds it. Every later change goes into Articles and ArticleManager, then
 * ReloadArticles rebinds the grid and RefreshStatusImages redraws each row's status icon from its
 * RiskStatus. ArticleBulkCheck counts the ticked rows, resets CurrentCheckBatch and
 * TotalCountToCheck, and starts one Task per article running CheckOneArticle; each task posts its
 * UI work back through the Dispatcher, and the batch summary appears once TotalCount reaches
 * TotalCountToCheck. Cells are found by column position (1 holds the tick box, 3 the status image)
 * plus a template element name, so only rows whose containers have been generated can be reached.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Diagnostics;
using WpfAnimatedGif;
using Newtonsoft.Json;
using JalbeFen.Entity;
using JalbeFen.Tools;
using System.Collections.ObjectModel;

namespace JalbeFen.ZennoVo
{
    public partial class PostGrid : UserControl
    {
        /// <summary>
        /// Backing field for Instance; the constructor overwrites it, so it refers to the most
        /// recently constructed PostGrid.
        /// </summary>
        static PostGrid instance;
        private ArticleManager articleManager = ArticleManager.Instance;
        /// <summary>
        /// The full article list behind the grid; it stays null until LoadArticles runs from the
        /// Loaded handler, which is why UpdateArticle and UpdateArticleStatus check it before use.
        /// </summary>
        private ObservableCollection<Article> Articles;
        private WaitingWindow waitingWindow;
        /// <summary>
        /// The icon paths, one per risk status, go to new Uri(string), which accepts only absolute
        /// paths or URIs and throws UriFormatException otherwise.
        /// </summary>
        private string strNormalImg = global::JalbeFen.Entity.EntityVariables.NormalPictureFullPath;
        private string strViolationImg = global::JalbeFen.Entity.EntityVariables.ViolationPictureFullPath;
        private string strNoCheckImg = global::JalbeFen.Entity.EntityVariables.NoCheckPictureFullPath;
        private string strChecking = global::JalbeFen.Entity.EntityVariables.CheckingPictureFullPath;
        private string strServiceException = global::JalbeFen.Entity.EntityVariables.ServiceExceptionPictureFullPath;

        /// <summary>
        /// Tallies for the running check batch; they are zeroed at the start of each
        /// ArticleBulkCheck and changed only inside Dispatcher callbacks, so updates from parallel
        /// tasks run one at a time on the UI thread.
        /// </summary>
        public CheckBatch CurrentCheckBatch = new CheckBatch();
        /// <summary>
        /// Number of completions that triggers the summary; it starts as the ticked count and drops
        /// by one for each article skipped or failed. Example: 5 ticked, 1 file missing gives 4,
        /// and the summary appears after the fourth success.
        /// </summary>
        public int TotalCountToCheck = 0;
        private string strImg;

        public PostGrid()
        {
            InitializeComponent();

            // Extended allows Ctrl and Shift multi-selection, but delete and check act on the
            // tick-box column, not on the selection.
            this.gridArticles.SelectionMode = DataGridSelectionMode.Extended;

            // A later PostGrid replaces an earlier one here, so static callers reach only the
            // newest control.
            PostGrid.Instance = this;
        }

        public static PostGrid Instance
        {
            get
            {
                return PostGrid.instance;
            }
            set
            {
                PostGrid.instance = value;
            }
        }

        /// <summary>
        /// Assigning the same collection again would not refresh the bindings, so the grid's
        /// DataContext is cleared first, which makes it re-read every item's properties. Setting it
        /// on gridArticles overrides the DataContext it inherits from the control, including any
        /// filtered list set by the filter handlers. Icons are set in code, not bound, so they are
        /// redrawn afterwards.
        /// </summary>
        public void ReloadArticles()
        {
            gridArticles.DataContext = null;
            gridArticles.DataContext = Articles;

            RefreshStatusImages();
        }

        /// <summary>
        /// Walks every item from first to last. UpdateLayout plus ScrollIntoView make the grid
        /// create that row's container, so its status cell can be found even under virtualization.
        /// The grid is left scrolled to the last row.
        /// </summary>
        public void RefreshStatusImages()
        {
            Article article = null;
            string strStatus = EntityVariables.NoCheck;

            for (int i = 0; i <= gridArticles.Items.Count - 1; i++)
            {
                gridArticles.UpdateLayout();
                gridArticles.ScrollIntoView(gridArticles.Items[i]);

                // Returns null when the row's status cell has not been generated; such rows keep
                // their current icon.
                Object statusControl = FindName(gridArticles, 3, i, "StatusImage");

                if (statusControl != null)
                {
                    DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                    // The row's bound item gives the RiskStatus that decides which icon is used.
                    article = drr.Item as Article;
                    strStatus = article.RiskStatus;

                    BitmapImage bitmap1 = new BitmapImage();
                    bitmap1.BeginInit();

                    // Each known status maps to its own icon. Example: Violation loads
                    // strViolationImg, and any unmatched value falls through to the not-checked
                    // icon.
                    if (strStatus == EntityVariables.Normal)
                    {
                        bitmap1.UriSource = new Uri(strNormalImg);
                    }
                    else if (strStatus == EntityVariables.Violation)
                    {
                        bitmap1.UriSource = new Uri(strViolationImg);
                    }
                    else if (strStatus == EntityVariables.NoCheck)
                    {
                        bitmap1.UriSource = new Uri(strNoCheckImg);
                    }
                    else if (strStatus == EntityVariables.Checking)
                    {
                        bitmap1.UriSource = new Uri(strChecking);
                    }
                    else if (strStatus == EntityVariables.ServiceException)
                    {
                        bitmap1.UriSource = new Uri(strServiceException);
                    }
                    else
                    {
                        bitmap1.UriSource = new Uri(strNoCheckImg);
                    }

                    bitmap1.EndInit();

                   // WpfAnimatedGif's attached property is used in place of Image.Source so that
                   // GIF icons, such as the in-progress one, animate.
                   ImageBehavior.SetAnimatedSource((Image)statusControl, bitmap1);
                }
            }
        }

        /// <summary>
        /// Copies the check results from a separately checked Article into the grid's instance with
        /// the same Id, stopping at the first match; Title, FilePath and other identity fields are
        /// kept. The grid is rebound even when nothing matched or the list is empty.
        /// </summary>
        public void UpdateArticle(Article article)
        {
            if(Articles != null && Articles.Count > 0)
            {
                foreach (Article a in Articles)
                {
                    if (a.Id == article.Id)
                    {
                        a.ArticleCheckResult = article.ArticleCheckResult;
                        a.EntryDate = article.EntryDate;
                        a.LabelExtract = article.LabelExtract;
                        a.OriginalAnalysis = article.OriginalAnalysis;
                        a.RiskCheck = article.RiskCheck;
                        a.RiskStatus = article.RiskStatus;
                        a.TitleAnalysis = article.TitleAnalysis;
                        break;
                    }
                }
            }

            ReloadArticles();
        }

        /// <summary>
        /// Changes only RiskStatus and does not rebind; CheckOneArticle pairs it with
        /// UpdateImageControl so the icon changes without a full reload.
        /// </summary>
        public void UpdateArticleStatus(Article article)
        {
            if (Articles != null && Articles.Count > 0)
            {
                foreach (Article a in Articles)
                {
                    if (a.Id == article.Id)
                    {
                        a.RiskStatus = article.RiskStatus;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The Display methods on the detail page take no arguments, so CurrentArticle is assigned
        /// first. A null article leaves the page unchanged.
        /// </summary>
        public void DisplayArticle(Article article)
        {
            long id;
            if (article != null)
            {
                id = article.Id;

                GlobalData.Instance.CheckDetailPage.CurrentArticle = article;
                GlobalData.Instance.CheckDetailPage.DisplayArticleTitle();

                GlobalData.Instance.CheckDetailPage.DisplayRiskCheck();

                GlobalData.Instance.CheckDetailPage.DisplayRiskCheckDetails();

                GlobalData.Instance.CheckDetailPage.DisplayOriginTotalScore();
                GlobalData.Instance.CheckDetailPage.DisplayBaiduOriginalScore();
                GlobalData.Instance.CheckDetailPage.DisplaySougouOriginalScore();
                GlobalData.Instance.CheckDetailPage.Display360OriginalScore();
                GlobalData.Instance.CheckDetailPage.DisplayDayuOriginalScore();
                GlobalData.Instance.CheckDetailPage.DisplayEmotionDescription();

                GlobalData.Instance.CheckDetailPage.DisplayTitleForbiddenWords();
                GlobalData.Instance.CheckDetailPage.DisplayArticleLabels();
                GlobalData.Instance.CheckDetailPage.DisplayArticleCategory();

                GlobalData.Instance.CheckDetailPage.DisplayOriginalCheckDetailsV2();
                GlobalData.Instance.CheckDetailPage.DisplayTitleAnalysisDetails();
                GlobalData.Instance.CheckDetailPage.DisplayExtractLabelDetails();
                GlobalData.Instance.CheckDetailPage.DisplayTitleSection();
            }
        }

        /// <summary>
        /// Opens the article's file by starting a process on the document path itself, maximized. A
        /// null article or a missing file only shows a message.
        /// </summary>
        public void OpenArticle(Article article)
        {
            if(article == null)
            {
                MessageBox.Show("没有选择任何文章！");
                return;
            }

            // FilePath is the relative path produced by CopyFile, so the file is looked up under
            // the application directory.
            String filepath = AppDomain.CurrentDomain.BaseDirectory + @"\" + article.FilePath;

            if (File.Exists(filepath))
            {
                Process myprocess = new Process();
                myprocess.StartInfo.FileName = filepath;
                myprocess.StartInfo.Arguments = "";
                myprocess.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                myprocess.Start();
            }
            else
            {
                MessageBox.Show("文件不存在！");
            }
        }

        /// <summary>
        /// Runs each time the control is loaded. It wires wheel scrolling, switches controls
        /// between the history view (filter combo shown) and the upload view (upload and delete
        /// buttons shown), sizes the filter box and then loads the articles.
        /// </summary>
        private void PostGridUesrControl_Loaded(object sender, RoutedEventArgs e)
        {
            gridArticles.PreviewMouseWheel += GridArticles_PreviewMouseWheel;

            if (GlobalData.Instance.IsHistoryPage)
            {
                cbxFilter.Visibility = Visibility.Visible;
                btnUpload.Visibility = Visibility.Hidden;
                btnDelete.Visibility = Visibility.Hidden;
                // The filter box is 30 units narrower when the grid's scroll viewer shows a
                // vertical bar: 230 or 260 on the history view, 340 or 370 on the upload view.
                if(scrollGrid.ComputedVerticalScrollBarVisibility.ToString() == "Visible")
                {
                    txtFilter.Width = 230;
                }
                else
                {
                    txtFilter.Width = 260;
                }
                
            }
            else
            {
                cbxFilter.Visibility = Visibility.Hidden;
                btnUpload.Visibility = Visibility.Visible;
                btnDelete.Visibility = Visibility.Visible;

                if (scrollGrid.ComputedVerticalScrollBarVisibility.ToString() == "Visible")
                {
                    txtFilter.Width = 340;
                }
                else
                {
                    txtFilter.Width = 370;
                }
            }
            LoadArticles();
        }

        /// <summary>
        /// For each file picked, copies it into the Upload folder under a time-stamped name, builds
        /// an Article marked not checked with a new Id from ArticleManager, adds it to Articles and
        /// stores it through InsertArticle. The grid is rebound only when at least one file was
        /// added.
        /// </summary>
        public void OpenFileSelection()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Title = "选择Word文章：";
                dlg.FileName = ""; // Default file name
                dlg.DefaultExt = ".docx"; // Default file extension
                dlg.Filter = "Word 文档 (.doc, .docx) | *.doc; *.docx";

                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Multiselect = true;

                // ShowDialog returns a nullable bool; only true continues, while false or null
                // means the dialog was cancelled.
                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {
                    string[] ArticleFiles = dlg.FileNames;
                    int count = 0;
                    foreach (string file in ArticleFiles)
                    {
                        // The title comes from the original file name without its extension, not
                        // from the time-stamped copy.
                        string filename = System.IO.Path.GetFileNameWithoutExtension(file);

                        string fileName = CopyFile(file);

                        WordDocument wd = new WordDocument();
                        wd.FullPath = file;
                        wd.Title = filename;

                        Article article = new Article();
                        article.Id = articleManager.getArticleId();
                        article.Title = filename;
                        article.RiskStatus = EntityVariables.NoCheck;
                        // Stores the relative Upload path; OpenArticle, CheckOneArticle and
                        // ViewArticleFileClick rebuild the full path from the application
                        // directory.
                        article.FilePath = fileName;
                        article.IdentityCode = GlobalData.Instance.IdentityCode;
                        article.EntryDate = DateTime.Now;
                        article.UserId = GlobalData.Instance.CurrentUser.Id;

                        Articles.Add(article);

                        ArticleManager.Instance.InsertArticle(article);

                        count++;
                    }

                    if (count > 0)
                    {
                        ReloadArticles();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure, the message is logged and shown, and the grid is rebound so it
                // shows the files that were added before the failure.
                LogManager.WriteLog(LogFile.Error, "添加文章时出现异常：" + ex.Message);
                MessageBox.Show("添加文章时出现异常：" + ex.Message);
                ReloadArticles();
            }
        }

        /// <summary>
        /// 上传并检测文章
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUpload_Click(object sender, RoutedEventArgs e)
        {
            OpenFileSelection();
        }

        /// <summary>
        /// Copies a file into the Upload folder under the application directory and returns its
        /// path relative to that directory. A millisecond count is added to the name so that
        /// repeated imports of one file do not collide. Example: report.docx with count 123456 is
        /// copied to ...\Upload\report123456.docx, and Upload\report123456.docx is returned.
        /// </summary>
        private string CopyFile(string fileFullPath)
        {
            string uploadDir = AppDomain.CurrentDomain.BaseDirectory + @"Upload\";

            if (Directory.Exists(uploadDir) == false)
            {
                Directory.CreateDirectory(uploadDir);
            }

            // ToLocalTime treats the unspecified 1970-01-01 value as UTC, so subtracting it from
            // DateTime.Now gives roughly the Unix time in milliseconds.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
            long timeStamp = (long)(DateTime.Now - startTime).TotalMilliseconds;
            string filename = System.IO.Path.GetFileNameWithoutExtension(fileFullPath);
            string exname = System.IO.Path.GetExtension(fileFullPath);
            string toFilename = "Upload\\" + filename + timeStamp.ToString() + exname;
            string fullpathName = uploadDir + @"\" + filename + timeStamp.ToString() + exname;

            // File.Copy without the overwrite flag throws IOException if the target already
            // exists; OpenFileSelection's catch reports it.
            System.IO.File.Copy(fileFullPath, fullpathName);

            return toFilename;
        }

        /// <summary>
        /// Fetches all articles and sets them as the control's DataContext. The grid picks this up
        /// only while it has no DataContext of its own, which ReloadArticles and the filter
        /// handlers set.
        /// </summary>
        public void LoadArticles()
        {
            Articles = articleManager.getAllArticles();
            this.DataContext = Articles;
            RefreshStatusImages();
        }

        /// <summary>
        /// Under extended selection, SelectedItem is the first selected row, so only that article
        /// is shown in the detail page.
        /// </summary>
        private void GridArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Article article = gridArticles.SelectedItem as Article;

            if (article != null)
            {
                DisplayArticle(article);
            }
        }

        /// <summary>
        /// Re-queries on every key release using the trimmed text and no date bounds. The grid is
        /// bound to the returned list while Articles keeps the full set, so the next ReloadArticles
        /// shows everything again.
        /// </summary>
        private void TxtFilter_KeyUp(object sender, KeyEventArgs e)
        {
            gridArticles.DataContext = articleManager.getFilteredArticles(txtFilter.Text.Trim(),"","");
        }

        private void ImgSelection_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Finds the row whose tick box raised the click by comparing checkbox instances across
        /// generated rows in column 1, then selects that row. Under extended selection this adds it
        /// to the current selection and raises SelectionChanged.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            int index = 0;

            for (int i = 0; i < gridArticles.Items.Count; i++)
            {
                DataGridTemplateColumn column = gridArticles.Columns[1] as DataGridTemplateColumn;

                FrameworkElement cellOfArticleCheckBox = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (cellOfArticleCheckBox != null)
                {
                    CheckBox cbChecked = column.CellTemplate.FindName("cbArticleChecked", cellOfArticleCheckBox) as CheckBox;

                    if (cb == cbChecked)
                    {
                        index = i;

                        DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                        SelectDataGridRow(gridArticles, i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A row's container can be null when it has not been generated yet. One UpdateLayout and a
        /// second lookup are tried before returning null, and the row is selected only when it is
        /// found.
        /// </summary>
        public static DataGridRow SelectDataGridRow(DataGrid datagrid, int rowIndex)
        {
            // 根据行index，定位到行  
            DataGridRow row = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);

            if (row == null)
            {
                datagrid.UpdateLayout();
                row = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }

            if (row != null)
            {
                row.IsSelected = true;
            }

            return row;
        }


        /// <summary>
        /// 删除选中的文章
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes every ticked row after the user confirms. The first pass only counts ticked
            // rows, so an empty selection is reported before any prompt is shown.
            int index = 0;

            int count = 0;

            // With no items, the method stops early, before any cell lookup.
            if (gridArticles.Items.Count == 0)
            {
                MessageBox.Show("系统未检测到任何文章！");
                return;
            }

            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn columnArticleChecked = gridArticles.Columns[1] as DataGridTemplateColumn;

                FrameworkElement cellOfArticleChecked = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (cellOfArticleChecked != null)
                {
                   CheckBox cbChecked = columnArticleChecked.CellTemplate.FindName("cbArticleChecked", cellOfArticleChecked) as CheckBox;

                    if (cbChecked.IsChecked.Value)
                    {
                        count++;
                    }
                }

                DataGridTemplateColumn columnImageStatus = gridArticles.Columns[3] as DataGridTemplateColumn;

                FrameworkElement cellOfImageStatus = gridArticles.Columns[3].GetCellContent(gridArticles.Items[i]);

                if (cellOfImageStatus != null)
                {
                    Image imageStatus = columnImageStatus.CellTemplate.FindName("StatusImage", cellOfImageStatus) as Image;
                } 
            }

            if (count == 0)
            {
                MessageBox.Show("你没有选中任何一条文章记录，请选中要删除的记录！");
                return;
            }

            // No is the default button. Cancel and No both abort the delete.
            if (MessageBox.Show("你确定删除选择的数据？", "提示", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning , MessageBoxResult.No) == MessageBoxResult.Yes)
            {

            }
            else
            {
                return;
            }

            // Rows are visited from last to first, so removing an article from the bound
            // collection does not shift the indexes of rows still to be visited.
            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn columnArticleChecked = gridArticles.Columns[1] as DataGridTemplateColumn;

                FrameworkElement cellOfArticleChecked = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (cellOfArticleChecked != null)
                {
                    CheckBox cbChecked = columnArticleChecked.CellTemplate.FindName("cbArticleChecked", cellOfArticleChecked) as CheckBox;

                    if (cbChecked.IsChecked.Value)
                    {
                        index = i;

                        DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                        Article article = drr.Item as Article;

                        // Removes the record from storage first, then from the in-memory list the
                        // grid is bound to.
                        articleManager.RemoveArticleById(article.Id);

                        Articles.Remove(article);

                        count++;
                    }
                }
            }

            ReloadArticles();
        }

        /// <summary>
        /// 按照筛选条件查询文章
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbxFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string strTitle = "";
            string strEndTime = "";
            string strBeginTime = "";

            strTitle = txtFilter.Text.ToString().Trim();

            switch (cbxFilter.SelectedIndex)
            {
                case 0:

                    gridArticles.DataContext = articleManager.getFilteredArticles(strTitle,"","");

                    break;

                case 1:

                    // In a custom format string, "/" is the current culture's date separator, so
                    // the exact text handed to getFilteredArticles depends on the machine's
                    // culture.
                    strEndTime = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd");
                    strBeginTime = DateTime.Now.AddDays(-6).ToString("yyyy/MM/dd");

                    gridArticles.DataContext = articleManager.getFilteredArticles(strTitle, strBeginTime, strEndTime);

                    break;

                case 2:

                    strEndTime = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd");
                    strBeginTime = DateTime.Now.AddMonths(-1).ToString("yyyy/MM/dd");

                    gridArticles.DataContext = articleManager.getFilteredArticles(strTitle, strBeginTime, strEndTime);

                    break;

                case 3:

                    strEndTime = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd");
                    strBeginTime = DateTime.Now.AddMonths(-2).ToString("yyyy/MM/dd");

                    gridArticles.DataContext = articleManager.getFilteredArticles(strTitle, strBeginTime, strEndTime);

                    break;

                case 4:

                    strEndTime = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd");
                    strBeginTime = DateTime.Now.AddMonths(-6).ToString("yyyy/MM/dd");

                    gridArticles.DataContext = articleManager.getFilteredArticles(strTitle, strBeginTime, strEndTime);

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a topmost window centred on the screen and kept off the taskbar, stores it here
        /// and in ArticleManager's waitingWindow field, then shows it without blocking.
        /// </summary>
        private void ShowWaitingWindow()
        {
            waitingWindow = new WaitingWindow();
            waitingWindow.ShowInTaskbar = false;
            waitingWindow.Topmost = true;
            waitingWindow.Opacity = 50;
            waitingWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            ArticleManager.Instance.waitingWindow = waitingWindow;

            waitingWindow.Show();

        }

        /// <summary>
        /// Closes the window held in the waitingWindow field, if there is one; the win parameter is
        /// not used for this.
        /// </summary>
        private void CloseWaitingWinow(Window win)
        {
            if (waitingWindow != null)
            {
                waitingWindow.Close();
            }
        }

        /// <summary>
        /// 检测文章
        /// </summary>
        /// <param name="originalArticle"></param>
        /// <param name="articleToCheck"></param>
        /// <param name="idx"></param>
        private void CheckOneArticle(Article originalArticle, Article articleToCheck, int idx)
        {

            // An article with no stored path cannot be checked, so it is removed from the expected
            // total before the message is shown.
            if (string.IsNullOrEmpty(articleToCheck.FilePath))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { TotalCountToCheck--; }));

                MessageBox.Show(articleToCheck.Title + "的文章磁盘上找不到！");

                return;
            }

            string strFileFullPath = AppDomain.CurrentDomain.BaseDirectory;
            // The relative FilePath is appended straight to BaseDirectory, so this check relies on
            // BaseDirectory ending with a separator.
            if(System.IO.File.Exists(strFileFullPath + articleToCheck.FilePath) == false)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { TotalCountToCheck--; }));

                MessageBox.Show(articleToCheck.Title + "的文章磁盘上找不到！");

                return;
            }

            // Set before the UI updates are posted, so the grid row shows the in-progress icon
            // while Check runs.
            articleToCheck.RiskStatus = EntityVariables.Checking;

            try
            {
                // BeginInvoke calls from one thread run in the order they were posted, so the
                // status is copied into the grid before the icon is redrawn from it.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateArticleStatus(articleToCheck); }));
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateImageControl(articleToCheck); }));

                ArticleManager.Instance.Check(articleToCheck, CurrentCheckBatch);

                // Runs on the UI thread after Check returns. It counts the completion, merges the
                // results into the grid, switches the detail page to this article and updates the
                // batch tallies, so the page ends up showing whichever article finished last.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CurrentCheckBatch.TotalCount++;
                    UpdateArticle(articleToCheck);
                    DisplayArticle(articleToCheck);//刷新显示

                    // IsCharged "1" counts as a charged check and "0" as a recheck; any other
                    // value adds to neither.
                    if (articleToCheck.IsCharged == "1")
                    {
                        CurrentCheckBatch.ChargeCount++;
                    }
                    else if(articleToCheck.IsCharged == "0")
                    {
                        CurrentCheckBatch.RecheckCount++;//重新检查
                    }
                    
                    if (articleToCheck.RiskStatus == EntityVariables.Normal)
                    {
                        CurrentCheckBatch.ValideCount++;
                    }
                    else if (articleToCheck.RiskStatus == EntityVariables.Violation)
                    {
                        CurrentCheckBatch.InvalideCount++;
                    }

                    // Completions are compared with the adjusted target. Example: 3 ticked, one
                    // throws so the target becomes 2, and the second success shows the summary.
                    if (CurrentCheckBatch.TotalCount == TotalCountToCheck)
                    {
                        string strText = "鉴定批次成功检测率：" + CurrentCheckBatch.TotalCount + "/" + CurrentCheckBatch.ChargeCount ;
                        strText += "   合规文章/不合规文章：" + CurrentCheckBatch.ValideCount + "/" + CurrentCheckBatch.InvalideCount ;
                        strText += "  免费：" + CurrentCheckBatch.RecheckCount;
                        strText = strText + "  格式错误：" + CurrentCheckBatch.FormatErrorCount;
                        MessageBox.Show(strText);
                    }
                }));
            }
            catch (Exception exp)
            {
                // The article is serialized to JSON so the log entry holds its full state next to
                // the exception.
                string strJson = JsonConvert.SerializeObject(articleToCheck);

                LogManager.WriteMethodExceptionLog(strJson,
                    "检测文章", exp);

                // The ServiceException status is set on the worker thread, then copied into the
                // grid inside the posted callback, which also lowers the expected total.
                articleToCheck.RiskStatus = EntityVariables.ServiceException;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalCountToCheck--;
                    UpdateArticle(articleToCheck);
                    MessageBox.Show(articleToCheck.Title + "的文章检测失败！");
                }));
            }
        }

        /// <summary>
        /// 检测选择一篇文章状态
        /// </summary>
        /// <param name="article"></param>
        /// <param name="status"></param>
        public void UpdateGridArticleStatus(Article article,string status)
        {
            if(article == null)
            {
                return;
            }

            foreach(Article One_Article in Articles)
            {
                if (One_Article.Id == article.Id)
                {
                    One_Article.RiskStatus = status;
                    this.ReloadArticles();
                    return;
                }
            }
        }

        /// <summary>
        /// 加载文章的状态图标
        /// </summary>
        /// <param name="article"></param>
        public void LoadStatusImage(Article article)
        {
            if (article == null)
            {
                return;
            }

            int index = 0;
            Article articleToCheck = null;

            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn columnStatusImage = gridArticles.Columns[3] as DataGridTemplateColumn;

                FrameworkElement cellOfFilename = gridArticles.Columns[3].GetCellContent(gridArticles.Items[i]);

                if (cellOfFilename != null)
                {
                    Image imageStatus = columnStatusImage.CellTemplate.FindName("gifStatus", cellOfFilename) as Image;
                    
                    if(imageStatus != null)
                    {
                        index = i;

                        DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                        articleToCheck = drr.Item as Article;

                        if (articleToCheck.Id == article.Id)
                        {
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.BeginInit();

                            if (articleToCheck.RiskStatus == EntityVariables.Normal)
                            {
                                bitmap.UriSource = new Uri(strNormalImg);
                            }
                            else if (articleToCheck.RiskStatus == EntityVariables.Violation)
                            {
                                bitmap.UriSource = new Uri(strViolationImg);
                            }
                            else if (articleToCheck.RiskStatus == EntityVariables.NoCheck)
                            {
                                bitmap.UriSource = new Uri(strNoCheckImg);
                            }
                            else if (articleToCheck.RiskStatus == EntityVariables.Checking)
                            {
                                bitmap.UriSource = new Uri(strChecking);
                            }
                            else if (articleToCheck.RiskStatus == EntityVariables.ServiceException)
                            {
                                bitmap.UriSource = new Uri(strServiceException);
                            }
                            else
                            {
                                bitmap.UriSource = new Uri(strNoCheckImg);
                            }

                            bitmap.EndInit();

                            ImageBehavior.SetAnimatedSource(imageStatus, bitmap);

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取文章对应的图形控件
        /// </summary>
        /// <param name="article"></param>
        /// <returns></returns>
        public Image GetImageControl(Article article)
        {
            Article articleToCheck = null;

            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn columnStatusImage = gridArticles.Columns[3] as DataGridTemplateColumn;

                FrameworkElement cellOfFilename = gridArticles.Columns[3].GetCellContent(gridArticles.Items[i]);

                if (cellOfFilename != null)
                {
                    DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                    articleToCheck = drr.Item as Article;

                    if (articleToCheck.Id == article.Id)
                    {
                        Image imageStatus = columnStatusImage.CellTemplate.FindName("StatusImage", cellOfFilename) as Image;

                        if (imageStatus != null)
                        {
                            return imageStatus;
                        }

                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Redraws only the status icon of the row matching the article's Id, using the status
        /// carried by the argument rather than the grid's copy. Statuses other than the four listed
        /// here, including ServiceException, get the not-checked icon.
        /// </summary>
        public void UpdateImageControl(Article article)
        {
            if (article == null)
            {
                return;
            }

            int index = 0;
            Article articleInGrid = null;

            string strStatus = article.RiskStatus;

            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                index = i;

                DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                articleInGrid = drr.Item as Article;

                if (articleInGrid.Id == article.Id)
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();

                    if (strStatus == EntityVariables.Normal)
                    {
                        bitmap.UriSource = new Uri(strNormalImg);
                    }
                    else if (strStatus == EntityVariables.Violation)
                    {
                        bitmap.UriSource = new Uri(strViolationImg);
                    }
                    else if (strStatus == EntityVariables.NoCheck)
                    {
                        bitmap.UriSource = new Uri(strNoCheckImg);
                    }
                    else if (strStatus == EntityVariables.Checking)
                    {
                        bitmap.UriSource = new Uri(strChecking);
                    }
                    else
                    {
                        bitmap.UriSource = new Uri(strNoCheckImg);
                    }

                    bitmap.EndInit();

                    // If the status image cannot be found in that row, the loop ends and the icon
                    // is left unchanged.
                    object imageStatus = FindName(gridArticles, 3, i, "StatusImage");

                    if (imageStatus == null)
                    {
                        break;
                    }

                    ImageBehavior.SetAnimatedSource((Image)imageStatus, bitmap);

                    return;
                }
            }
        }

        /// <summary>
        /// 全选和反选文章列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_3(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            int i;

            for (i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn column = gridArticles.Columns[1] as DataGridTemplateColumn;

                FrameworkElement cellOfArticleCheckBox = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (cellOfArticleCheckBox != null)
                {
                    CheckBox cbChecked = column.CellTemplate.FindName("cbArticleChecked", cellOfArticleCheckBox) as CheckBox;

                    if(cb.IsChecked.Value)
                    {
                        cbChecked.IsChecked = true;
                    }
                    else
                    {
                        cbChecked.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 全部文章检测
        /// </summary>
        void ArticleBulkCheck()
        {
            if(GlobalData.Instance.CurrentUser == null)
            {
                MessageBox.Show("请登录后进行操作！");
                return;
            }

            // IsRegistered is a string flag; "0" or null is treated as unregistered.
            if(GlobalData.Instance.CurrentUser.IsRegistered == "0" || GlobalData.Instance.CurrentUser.IsRegistered == null)
            {
                MessageBox.Show("没有注册，请注册！");

                UserRegister wnd = new UserRegister();
                wnd.ResizeMode = ResizeMode.NoResize;
                wnd.ShowDialog();

                return;
            }

            if(GlobalData.Instance.UserLoggedIn == false)
            {
                MessageBox.Show("未登录，请登录！");

                UserRegister wnd = new UserRegister();
                wnd.ResizeMode = ResizeMode.NoResize;
                wnd.ShowDialog();

                return;
            }

            if (GlobalData.Instance.CurrentUser.LeftCheckTimes < 1)
            {
                MessageBox.Show("您的使用权限不足，请申请更多权限！");

                LicenseWindow licenseWindow = new LicenseWindow();
                licenseWindow.ResizeMode = ResizeMode.NoResize;
                licenseWindow.ShowDialog();

                return;
            }

            int i;
            int index = 0;
            int count = 0;
            Article article = null;

            //统计出检测的文章数
            for (i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn columnArticleChecked = gridArticles.Columns[1] as DataGridTemplateColumn;

                FrameworkElement cellOfArticleChecked = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (cellOfArticleChecked != null)
                {
                    CheckBox cbChecked = columnArticleChecked.CellTemplate.FindName("cbArticleChecked", cellOfArticleChecked) as CheckBox;

                    if (cbChecked.IsChecked.Value)
                    {
                        count++;
                    }
                }
            }

            if(count == 0)
            {
                MessageBox.Show("你没有选中文章，请选中要检测的文章！");
                return;
            }

            // Example: 3 checks left with 4 rows ticked stops here, while 3 ticked rows proceed.
            if(GlobalData.Instance.CurrentUser.LeftCheckTimes < count)
            {
                MessageBox.Show("选中的文章数量大于你剩余的检测次数，不能进行检测！");
                return;
            }

            // Yes is the default button here; No or Cancel ends the method before any counter is
            // reset.
            if (MessageBox.Show("你确定检测选择的文章？", "提示", MessageBoxButton.YesNoCancel , MessageBoxImage.Warning , MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {

            }
            else
            {
                return;
            }

            index = 0;
            // The tallies are reset and the target set before any task starts, so no completion
            // callback can see values from the previous batch.
            CurrentCheckBatch.TotalCount = 0;
            CurrentCheckBatch.ChargeCount = 0;
            CurrentCheckBatch.ValideCount = 0;
            CurrentCheckBatch.InvalideCount = 0;
            CurrentCheckBatch.RecheckCount = 0;
            CurrentCheckBatch.FormatErrorCount = 0;
            TotalCountToCheck = count;

            count = 0;
            for (i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn column = gridArticles.Columns[1] as DataGridTemplateColumn;

                FrameworkElement cellOfArticleCheckBox = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (cellOfArticleCheckBox != null)
                {
                    CheckBox cbChecked = column.CellTemplate.FindName("cbArticleChecked", cellOfArticleCheckBox) as CheckBox;

                    if (cbChecked.IsChecked.Value)
                    {
                        index = i;

                        DataGridRow drr = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);

                        article = drr.Item as Article;

                        // ReCheckCount is cleared on the grid's instance before it is copied, so
                        // the copy sent for checking starts from zero.
                        article.ReCheckCount = 0;

                        // Checking runs on a copy. articleToProceed is declared inside the loop,
                        // so each task captures its own copy, and results return to the grid by Id
                        // through UpdateArticle.
                        Article articleToProceed = ArticleManager.Instance.CopyArticle(article);
                        // 线程

                        Task task2 = new Task(() =>
                        {
                            CheckOneArticle(article, articleToProceed, count);
                        });

                        // new Task followed by Start queues the work on the default scheduler,
                        // which is the thread pool, so this loop does not wait for any check.
                        task2.Start();

                        count++;
                    }
                }
            }
        }

        private void BtnCheck_Click(object sender, RoutedEventArgs e)
        {
            ArticleBulkCheck();
        }

        /// <summary>
        /// Sizes the grid to fill the space left below the upload bar and the filter bar. Example:
        /// 600 minus 40 minus 30 gives 530. It reads the Height properties, not ActualHeight.
        /// </summary>
        private void PostGridUesrControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            gridArticles.Height = this.Height - stackUpload.Height - dockFilter.Height;
        }

        /// <summary>
        /// Opens the article selected in the grid, or reports that no row is selected.
        /// </summary>
        private void OpenArticleClick(object sender, RoutedEventArgs e)
        {
            DataGrid view = sender as DataGrid;
            Article article = gridArticles.SelectedItem as Article;

            if (article != null)
            {
                OpenArticle(article);
            }
            else
            {
                MessageBox.Show("没有选择任何行！");
            }
        }

        /// <summary>
        /// Explorer's /e,/select, switches open the containing folder with the file highlighted.
        /// Here the path is BaseDirectory directly followed by the relative FilePath.
        /// </summary>
        private void ViewArticleFileClick(object sender, RoutedEventArgs e)
        {
            ProcessStartInfo psi = new ProcessStartInfo("explorer.exe");
            Article article = gridArticles.SelectedItem as Article;

            if (article != null)
            {
                String filepath = AppDomain.CurrentDomain.BaseDirectory + article.FilePath;

                psi.Arguments = @"/e,/select," + filepath;

                Process.Start(psi);
            }
            else
            {
                MessageBox.Show("没有选择任何行！");
            }
        }

        /// <summary>
        /// Hit-tests the point under the mouse and walks up the visual tree to a DataGridRow, so
        /// double-clicks on headers or empty space do nothing. The article comes from SelectedItem,
        /// which the preceding click has already set to that row.
        /// </summary>
        private void GridArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid view = (DataGrid)sender;
            Point pos = e.GetPosition(view);
            //得到鼠标当前选中的UI对象
            IInputElement element = view.InputHitTest(pos);
            DependencyObject parent = element as DependencyObject;
            //不断向上找到DataGridRou
            while (parent != null)
            {
                if (parent is DataGridRow)
                {
                    Article article = gridArticles.SelectedItem as Article;
                    if(article == null)
                    {
                        break;
                    }

                    OpenArticle(article);
                    break;
                }
                //向上查一级
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
        }

        private void BtnOpen_Click(object sender, RoutedEventArgs e)
        {

        }


        //搜索DataGrid控件中指定序号列的的控件，将其components返回
        public object FindName(DataGrid dataGrid, int columnIndex, int rowIndex, string controlName)
        {
            Image imageStatus = null;

            for (int i = 0; i <= gridArticles.Items.Count - 1; i++)
            {
                DataGridTemplateColumn imageColumn = gridArticles.Columns[columnIndex] as DataGridTemplateColumn;

                FrameworkElement cellOfImage = gridArticles.Columns[columnIndex].GetCellContent(gridArticles.Items[i]);

                if (cellOfImage != null)
                {
                    imageStatus = imageColumn.CellTemplate.FindName(controlName, cellOfImage) as Image;

                    if (rowIndex == i)
                    {
                        return imageStatus;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first child whose Name matches,
        /// in pre-order. If that element is not a T, the as cast gives null and the search stops
        /// there.
        /// </summary>
        public T FindVisualChildByName<T>(DependencyObject parent, string name)
                where T : DependencyObject
        {
            if (parent != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                    string controlName = child.GetValue(Control.NameProperty) as string;

                    if (controlName == name)
                    {
                        return child as T;
                    }
                    else
                    {
                        T result = FindVisualChildByName<T>(child, name);
                        if (result != null)
                            return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Number headers are 1-based. Under virtualization LoadingRow fires again when a container
        /// is reused, so a recycled row gets the number of its new index.
        /// </summary>
        private void GridArticles_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //为每行标头添加递增编号
            e.Row.Header = e.Row.GetIndex() + 1;

            int row = e.Row.GetIndex();

            Article article = e.Row.Item as Article;
        }

        private void GifImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void GridArticles_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void GridArticles_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {

        }

        /// <summary>
        /// Leaving Handled false lets the DataGrid apply its built-in column sort.
        /// </summary>
        private void GridArticles_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = false;
        }

        private void ArticleGridUesrControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sends the wheel to the outer scroll viewer, one line per event, in the direction of
        /// Delta's sign. The size of Delta is ignored, and Handled stays false, so the event keeps
        /// routing.
        /// </summary>
        private void GridArticles_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                scrollGrid.LineUp();
            }
            else
            {
                scrollGrid.LineDown();
            }
        }
    }
}
