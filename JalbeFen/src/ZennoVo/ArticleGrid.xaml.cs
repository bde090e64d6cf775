/*
 * WPF user control that lists articles in a DataGrid and lets the user import document files,
 * delete or bulk-check ticked rows, filter the list, and open or reveal a document's file.
 * Articles is loaded from ArticleManager and bound through gridArticles.DataContext;
 * ReloadArticles rebinds it and redraws each row's status image from the article's RiskStatus
 * string. Rows are reached by index through ItemContainerGenerator and the cell templates of
 * column 1 (the "checkBox" tick box) and column 3 (the "imgStatus" image), so those positions and
 * names must match the XAML. Bulk checking copies each ticked article and checks it on a Task,
 * sending every grid and batch-counter update back through the Dispatcher, and shows a summary
 * once CurrentCheckBatch.TotalCount reaches TotalCountToCheck.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using JalbeFen.Entity;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// Interaction logic for ArticleGrid.xaml
    /// </summary>
    public partial class ArticleGrid : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Backing field for Instance; the constructor assigns it, so it refers to the most
        /// recently constructed grid.
        /// </summary>
        private static ArticleGrid instance;
        private ArticleManager articleManager;
        /// <summary>
        /// Collection bound to the grid by LoadArticles and ReloadArticles; imports add to it and
        /// deletes remove from it, while the filter handlers bind other result sets without
        /// changing it.
        /// </summary>
        private ObservableCollection<Article> Articles;
        private WaitingWindow waitingWindow;
        /// <summary>
        /// Pack URIs of the status images, chosen by RiskStatus in RefreshStatusImages,
        /// LoadStatusImage and UpdateImageControl.
        /// </summary>
        private string strNormalImg;
        private string strViolationImg;
        private string strNoCheckImg;
        private string strChecking;
        private string strServiceException;
        /// <summary>
        /// Counters for the running bulk check; ArticleBulkCheck zeroes them and CheckOneArticle
        /// increments them on the UI thread.
        /// </summary>
        public CheckBatch CurrentCheckBatch;
        /// <summary>
        /// Number of results the batch summary waits for; it starts at the ticked-row count and
        /// drops by one for each article that is skipped or fails.
        /// </summary>
        public int TotalCountToCheck;
        private string strImg;

        public ArticleGrid()
        {
            articleManager = ArticleManager.Instance;
            strNormalImg = "pack://application:,,,/JalbeFen;component/Images/loading.gif";
            strViolationImg = "pack://application:,,,/JalbeFen;component/Images/wv2.gif";
            strNoCheckImg = "pack://application:,,,/JalbeFen;component/Images/nv2.gif";
            strChecking = "pack://application:,,,/JalbeFen;component/Images/jcz2.gif";
            strServiceException = "pack://application:,,,/JalbeFen;component/Images/fwyc.jpeg";
            CurrentCheckBatch = new CheckBatch();
            strImg = "pack://application:,,,/JalbeFen;component/Images/error.png";
           // The image URIs and ArticleManager are set before InitializeComponent, so they are
           // ready for any handler that runs while the XAML is being built.
           InitializeComponent();
            gridArticles.SelectionMode = DataGridSelectionMode.Extended;
            // Published through the static Instance so other code can reach this grid.
            Instance = this;
        }
        public static ArticleGrid Instance { get => instance; set => instance = value; }

        public void ReloadArticles()
        {           
            // Clearing the DataContext first makes WPF rebind even when Articles is the same
            // instance as before; assigning the same value again would not count as a change.
            gridArticles.DataContext = null;
            gridArticles.DataContext = Articles;
            // The status images are not bound; they are set in code, so each rebind must be
            // followed by a refresh.
            RefreshStatusImages();
                
        }

        /// <summary>
        /// Walks every grid item and sets its status image from the row's RiskStatus; each row is
        /// made visible first so its container and cell content exist for FindName.
        /// </summary>
        public void RefreshStatusImages()
        {
            Article article = null;
            string status = "待审核";
            for (int i = 0; i <= gridArticles.Items.Count - 1; i++)
            {
                // UpdateLayout plus ScrollIntoView realizes row i; without them GetCellContent
                // returns null for off-screen rows and those rows keep their old image.
                gridArticles.UpdateLayout();
                gridArticles.ScrollIntoView(gridArticles.Items[i]);
                object statusImage = FindName(gridArticles, 3, i, "imgStatus");
                if (statusImage != null)
                {
                    // The Article is read from the generated row container rather than from
                    // Articles, so it matches whatever collection is currently bound, including a
                    // filtered one.
                    DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);
                    article = dataGridRow.Item as Article;
                    status = article.RiskStatus;
                    System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                    image2.BeginInit();
                    // Status mapping: "正常" gives strNormalImg, "违规" gives strViolationImg, "检测中"
                    // gives strChecking, "服务异常" gives strServiceException, and "待审核" or any other
                    // value gives strNoCheckImg.
                    if (status == "正常")
                    {
                        image2.UriSource = new Uri(strNormalImg);
                    }
                    else if (status == "违规")
                    {
                        image2.UriSource = new Uri(strViolationImg);
                    }
                    else if (status == "待审核")
                    {
                        image2.UriSource = new Uri(strNoCheckImg);
                    }
                    else if (status == "检测中")
                    {
                        image2.UriSource = new Uri(strChecking);
                    }
                    else if (status == "服务异常")
                    {
                        image2.UriSource = new Uri(strServiceException);
                    }
                    else
                    {
                        image2.UriSource = new Uri(strNoCheckImg);
                    }
                    image2.EndInit();
                    // Sets the image through WpfAnimatedGif so that GIF sources play as animations
                    // in the Image control.
                    WpfAnimatedGif.ImageBehavior.SetAnimatedSource((Image)statusImage, image2);

                }
            }
        }

        /// <summary>
        /// Copies the check-result fields from a separate article object into the item in Articles
        /// that has the same Id, then rebinds the whole grid so the new values and status image
        /// appear.
        /// </summary>
        public void UpdateArticle(Article article)
        {
            if (Articles != null && Articles.Count > 0)
            {
                foreach (Article ar in Articles)
                {
                    if (ar.Id == article.Id)
                    {
                        ar.ArticleCheckResult = article.ArticleCheckResult;
                        ar.EntryDate = article.EntryDate;
                        ar.LabelExtract = article.LabelExtract;
                        ar.OriginalAnalysis = article.OriginalAnalysis;
                        ar.RiskCheck = article.RiskCheck;
                        ar.RiskStatus = article.RiskStatus;
                        ar.TitleAnalysis = article.TitleAnalysis;
                        // Ids are treated as unique, so the search stops at the first match; if no
                        // Id matches nothing is copied, but the grid is still reloaded.
                        break;
                    }
                }
            }
            ReloadArticles();
        }

        /// <summary>
        /// Copies only RiskStatus into the matching item and does not reload, so the status image
        /// is not redrawn; CheckOneArticle follows this with UpdateImageControl for that.
        /// </summary>
        public void UpdateArticleStatus(Article article)
        {
            if (Articles != null && Articles.Count > 0)
            {
                foreach (Article ar in Articles)
                {
                    if (ar.Id == article.Id)
                    {
                        ar.RiskStatus = article.RiskStatus;                     
                        break;                        
                    }
                }
            }
        }

        /// <summary>
        /// Loads the article into the shared detail page, only while a user is logged in; a null
        /// article or a logged-out state does nothing.
        /// </summary>
        public void DisplayArticle(Article article)
        {
            if (article != null && GlobalData.Instance.UserLoggedIn)
            {
                long articleId = article.Id;
                // CurrentArticle is set before any Display call, so every section below is drawn
                // after the page holds this article.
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
        /// Opens the article's stored copy with the program Windows associates with its file type,
        /// maximized; shows a message when no article is given or the file no longer exists.
        /// </summary>
        public void OpenArticle(Article article) {
            if (article == null)
            {
                MessageBox.Show("请先选择一个文档");
                return;
            }
            // FilePath is the relative path returned by CopyFile, so the full path is built under
            // the application's base directory.
            string fullPath = AppDomain.CurrentDomain.BaseDirectory + @"\" + article.FilePath;
            if (File.Exists(fullPath))
            {
                Process p = new Process();

                p.StartInfo.FileName = fullPath;
                p.StartInfo.Arguments = "";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                p.Start();
            }
            else {
                MessageBox.Show("文档文件可能已经被删除或者移动，文档无法打开");
            }
        }

        /// <summary>
        /// Runs when the control loads: wires mouse-wheel scrolling, switches controls between
        /// history and check mode, sizes the filter box, and loads articles if a user is logged in.
        /// </summary>
        private void ArticleGridUesrControl_Loaded(object sender, RoutedEventArgs e)
        {
            gridArticles.PreviewMouseWheel += GridArticles_PreviewMouseWheel;
            // In history mode the date filter combo box is shown and the upload and delete buttons
            // are hidden; check mode does the opposite.
            if (GlobalData.Instance.IsHistoryPage == true)
            {
                cbxFilter.Visibility = Visibility.Visible;
                btnUpload.Visibility = Visibility.Hidden;
                btnDelete.Visibility = Visibility.Hidden;
                // The filter box is a little narrower when the outer scroll viewer shows its
                // vertical scroll bar.
                if (scrollGrid.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                {
                    txtFilter.Width = 230;
                }
                else {
                    txtFilter.Width = 260;
                }
                
            }
            else {
                cbxFilter.Visibility = Visibility.Hidden;
                btnUpload.Visibility = Visibility.Visible;
                btnDelete.Visibility = Visibility.Visible;
                if (scrollGrid.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                {
                    txtFilter.Width = 360;
                }
                else {
                    txtFilter.Width = 370;
                }
                
            }
            if (GlobalData.Instance.UserLoggedIn == true) {               
                LoadArticles();
            }
        }

        /// <summary>
        /// Lets the user pick one or more files, copies each into the Documents folder, and records
        /// it as a new pending article both in Articles and through ArticleManager.
        /// </summary>
        public void OpenFileSelection() {
            // Stops before showing the dialog when the user is not logged in or has no checks
            // left; CheckServiceAvailable shows its own dialogs in those cases.
            if (CheckServiceAvailable() == false) {
                return;
            }
            try
            {
                var dlg = new OpenFileDialog();
                dlg.Title = "选择待审核的文章";
                dlg.FileName = "";
                dlg.DefaultExt = ".doc";
                dlg.Filter = "Word Documents (*.doc;*.docx;*.pdf)|*.doc;*.docx;*.pdf|All Files (*.*)|*.*";
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Multiselect = true;
                bool? result = dlg.ShowDialog();
                // Process open file dialog box results 
                if (result == true)
                {
                    // Open document 
                    string[] files = dlg.FileNames;
                    // Counts imported files so the grid is only rebound when at least one was
                    // added; a cancelled dialog changes nothing.
                    int fileCount = 0;                    
                    for (int i = 0; i < files.Length; i++)
                    {
                        string fileName = files[i];
                        string filetitle = Path.GetFileNameWithoutExtension(fileName);
                        // The article keeps the copy's path, not the path the user picked, so
                        // later opening and checking use the copy.
                        string newFileName = CopyFile(fileName);
                        WordDocument doc = new WordDocument();
                        doc.FullPath = fileName;
                        doc.Title = filetitle;
                        Article article = new Article();
                        // Each article takes a fresh Id from ArticleManager, and UpdateArticle and
                        // the other lookups rely on that Id.
                        article.Id = articleManager.getArticleId();
                        article.Title = filetitle;
                        article.RiskStatus = "待审核";
                        article.FilePath = newFileName;
                        article.IdentityCode = GlobalData.Instance.IdentityCode;
                        article.EntryDate = DateTime.Now;
                        article.UserId = GlobalData.Instance.CurrentUser.Id;
                        // Added to the bound collection and to ArticleManager together, so the
                        // grid and the store list the same article.
                        Articles.Add(article);

                        ArticleManager.Instance.InsertArticle(article);
                        fileCount++;
                    }
                    if (fileCount > 0)
                    {
                        ReloadArticles();
                    }
                }
            }
            catch (Exception ex)
            {
                // If a copy or insert throws, files handled before it stay imported and the rest
                // of the selection is skipped; the grid is rebound so the earlier ones still show.
                LogManager.WriteLog(LogFile.Error, "审核文章上传文件出错：" + ex.Message);
                MessageBox.Show("审核文章上传文件出错：" + ex.Message);
                ReloadArticles();
            }
        }

        private void BtnUpload_Click(object sender, RoutedEventArgs e)
        {           
            OpenFileSelection();
        }

        /// <summary>
        /// Copies a file into the Documents folder under the base directory and returns a path
        /// relative to the base directory, beginning with a backslash, for Article.FilePath.
        /// </summary>
        private string CopyFile(string fileFullPath)
        {
            string documentPath = AppDomain.CurrentDomain.BaseDirectory + @"Documents\";
            if (!Directory.Exists(documentPath))
            {
                // Creates the folder on first use so File.Copy has a target.
                Directory.CreateDirectory(documentPath);
            }
            DateTime startDate = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
            // Milliseconds elapsed between 1970-01-01 converted to local time and now; appending
            // them to the name keeps repeated imports of one file apart. For "report.docx" with
            // 1234567 ms the copy is named "report1234567.docx".
            long ticks = (long)(DateTime.Now - startDate).TotalMilliseconds;            
            string fileTitle = Path.GetFileNameWithoutExtension(fileFullPath);
            string ext = Path.GetExtension(fileFullPath);
            // The returned path has the form "\Documents\report1234567.docx"; the actual copy goes
            // to the absolute path built on the next line.
            string fileNewFullName = "\\Documents\\" + fileTitle + ticks.ToString() + ext;
            string newFileFullName = documentPath + @"\" + fileTitle + ticks.ToString() + ext;
            // File.Copy does not overwrite, so it throws if the target name already exists;
            // OpenFileSelection catches that.
            File.Copy(fileFullPath, newFileFullName);
            return fileNewFullName;
        }

        public void LoadArticles()
        {            
            // Replaces Articles with a fresh collection from ArticleManager and binds it directly,
            // then paints the status images.
            Articles = articleManager.getAllArticles();
            gridArticles.DataContext = Articles;
            RefreshStatusImages();
        }

        public void ClearArticles()
        {
            // Clearing the DataContext empties the grid without changing Articles.
            gridArticles.DataContext = null;
        }

        /// <summary>
        /// Shows the newly selected article in the detail page; when the selection is cleared
        /// SelectedItem is null and nothing happens.
        /// </summary>
        private void GridArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Article selectedItem = gridArticles.SelectedItem as Article;
            if (selectedItem != null)
            {               
                DisplayArticle(selectedItem);              
            }
        }

        /// <summary>
        /// Runs on every key release; the trimmed text filters with empty start and end dates, and
        /// the result is bound in place of Articles.
        /// </summary>
        private void TxtFilter_KeyUp(object sender, KeyEventArgs e)
        {
            if (GlobalData.Instance.UserLoggedIn == false) {
                return;
            }
            gridArticles.DataContext = articleManager.getFilteredArticles(txtFilter.Text.Trim(), "", "");
            RefreshStatusImages();
        }

        /// <summary>
        /// Finds the row whose tick box raised the click by comparing it with each row's template
        /// instance in column 1, then selects that row.
        /// </summary>
        private void CheckBox_Click(Object sender, RoutedEventArgs e)
        {            
            CheckBox checkBox = sender as CheckBox;
            // Get the selected row.            
            int rowId = 0;
            for (int i = 0; i < gridArticles.Items.Count; i++)
            {
                // Only rows whose cell content has been generated return an element here, so rows
                // that have not been realized are not compared.
                DataGridTemplateColumn col = gridArticles.Columns[1] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (ce != null)
                {
                    CheckBox chkbutton = col.CellTemplate.FindName("checkBox", ce) as CheckBox;                  
                    if (checkBox == chkbutton) {                       
                        rowId = i;                        
                        DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);
                        SelectDataGridRow(gridArticles, i);
                        break;
                    }
                }
            }            
        }

        /// <summary>
        /// Marks the row at rowIndex as selected and returns it; if its container does not exist
        /// yet, one layout pass is forced and the lookup is tried again, and null is returned if
        /// the row still has no container.
        /// </summary>
        public static DataGridRow SelectDataGridRow(DataGrid datagrid, int rowIndex)
        {
            
            DataGridRow selectedRow = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            if (null == selectedRow)
            {
                datagrid.UpdateLayout();
                selectedRow = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }
            if (selectedRow != null)
            {
                selectedRow.IsSelected = true;
            }
            return selectedRow;
        }

        /// <summary>
        /// Deletes every ticked article after a confirmation prompt, from ArticleManager's store
        /// and from Articles, then rebinds the grid.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            int deletedItemCount = 0;            
            // First pass only counts ticked rows, so the empty-list and nothing-ticked cases can
            // be reported before asking for confirmation.
            for (int i = 0; i < gridArticles.Items.Count; i++)
            {
                DataGridTemplateColumn col = gridArticles.Columns[1] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (ce != null)
                {
                    CheckBox chkbutton = col.CellTemplate.FindName("checkBox", ce) as CheckBox;
                    if (chkbutton.IsChecked == true)
                    {                        
                        deletedItemCount++;                        
                    }
                }


                // Now get the other column            
                col = gridArticles.Columns[3] as DataGridTemplateColumn;
                ce = gridArticles.Columns[3].GetCellContent(gridArticles.Items[i]);

                if (ce != null)
                {
                    Image img = col.CellTemplate.FindName("imgStatus", ce) as Image;
                }                               
            }

            if (gridArticles.Items.Count == 0)
            {
                MessageBox.Show("文档列表为空。");
                return;
            }
            if(deletedItemCount == 0){
                MessageBox.Show("请勾选要删除的文档。");
                return;
            }


            // The Yes/No/Cancel prompt defaults to No; anything other than Yes, including closing
            // it, cancels the delete.
            MessageBoxResult result = MessageBox.Show("确定要删除文档？", "提示", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, MessageBoxResult.No);            
            if (result != MessageBoxResult.Yes)
            {                
                return;
            }
        
            int removeIndex = 0;
            if (deletedItemCount > 0)
            {               
                Article articleToDelete;
                // Walks the rows from last to first so that removing an article does not shift the
                // indexes of rows that have not been visited yet.
                for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
                {
                    DataGridTemplateColumn col = gridArticles.Columns[1] as DataGridTemplateColumn;
                    FrameworkElement ce = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                    if (ce != null)
                    {
                        CheckBox chkbutton = col.CellTemplate.FindName("checkBox", ce) as CheckBox;
                        if (chkbutton.IsChecked == true)
                        {
                            removeIndex = i;                            
                            DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex( i);
                            // The article is taken from the row container and removed by Id from
                            // the store and by reference from Articles.
                            articleToDelete = dataGridRow.Item as Article;                            
                            articleManager.RemoveArticleById(articleToDelete.Id);                           
                            Articles.Remove(articleToDelete);                           
                            deletedItemCount++;                            
                        }
                    }
                }
            }
            ReloadArticles();
        }

        /// <summary>
        /// Applies the chosen time range together with the current filter text and binds the result
        /// in place of Articles; does nothing while logged out.
        /// </summary>
        private void CbxFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GlobalData.Instance.UserLoggedIn == false)
            {
                return;
            }
            string filterWord = "";
            string startDate = "";
            string endDate = "";
            filterWord = txtFilter.Text.ToString().Trim();
            // Index 0 means no date range; indexes 1 to 4 start 6 days, 1 month, 2 months or 6
            // months before today, and each ends on the day after today, as yyyy-MM-dd strings.
            // Index 1 thus spans seven calendar days ending today.
            switch (cbxFilter.SelectedIndex)
            {
                case 0:
                    gridArticles.DataContext = articleManager.getFilteredArticles(filterWord, "", "");
                    RefreshStatusImages();
                    break;
                case 1:
                    endDate = DateTime.Now.AddDays(1.0).ToString("yyyy-MM-dd");
                    startDate = DateTime.Now.AddDays(-6.0).ToString("yyyy-MM-dd");
                    gridArticles.DataContext = articleManager.getFilteredArticles(filterWord, startDate, endDate);
                    RefreshStatusImages();
                    break;
                case 2:
                    endDate = DateTime.Now.AddDays(1.0).ToString("yyyy-MM-dd");
                    startDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    gridArticles.DataContext = articleManager.getFilteredArticles(filterWord, startDate, endDate);
                    RefreshStatusImages();
                    break;
                case 3:
                    endDate = DateTime.Now.AddDays(1.0).ToString("yyyy-MM-dd");
                    startDate = DateTime.Now.AddMonths(-2).ToString("yyyy-MM-dd");
                    gridArticles.DataContext = articleManager.getFilteredArticles(filterWord, startDate, endDate);
                    RefreshStatusImages();
                    break;
                case 4:
                    endDate = DateTime.Now.AddDays(1.0).ToString("yyyy-MM-dd");
                    startDate = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd");
                    gridArticles.DataContext = articleManager.getFilteredArticles(filterWord, startDate, endDate);
                    RefreshStatusImages();
                    break;
            }
        }

        /// <summary>
        /// Creates a topmost, centered waiting window without a taskbar entry and shows it without
        /// blocking; the same window is stored on ArticleManager.Instance so it can be reached from
        /// there too.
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
        /// Closes the window held in waitingWindow if one was shown.
        /// </summary>
        private void CloseWaitingWinow(Window win)
        {            
            if (waitingWindow != null)
            {               
                waitingWindow.Close();
            }
        }

        

        /// <summary>
        /// Checks a single article on a background task; every change to the grid or to the batch
        /// counters is queued to the UI thread through the Dispatcher.
        /// </summary>
        private void CheckOneArticle(Article originalArticle, Article articleToCheck, int idx)
        {
            // An article without a file path is skipped; lowering TotalCountToCheck lets the
            // summary still appear once the remaining articles finish.
            if (String.IsNullOrEmpty(articleToCheck.FilePath))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { TotalCountToCheck -= 1; }));
                MessageBox.Show(articleToCheck.Title + "该文档可能已经被删除或者移动，文档无法审核");
                return;
            }
            string fullPath = AppDomain.CurrentDomain.BaseDirectory;
            // The file is looked for under the base directory, and a missing file is skipped the
            // same way; with three ticked rows and one missing file, the summary waits for two
            // results.
            if (!File.Exists(fullPath + articleToCheck.FilePath))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { TotalCountToCheck -= 1; }));
                MessageBox.Show(articleToCheck.Title + "该文档可能已经被删除或者移动，文档无法审核");
                return;
            }
            // The copy is marked as being checked, and the grid item and its status image are
            // updated before the check call runs.
            articleToCheck.RiskStatus = "检测中";
            try
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateArticleStatus(articleToCheck); }));
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {                   
                    UpdateImageControl(articleToCheck);
                }));

                // articleManager.Check is called on this background thread, and the next block is
                // queued only after it returns.
                articleManager.Check(articleToCheck, CurrentCheckBatch);
                
                
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs on the UI thread, so the counter updates from concurrent tasks are made
                    // one at a time on that thread.
                    CurrentCheckBatch.TotalCount++;
                    UpdateArticle(articleToCheck);
                    DisplayArticle(articleToCheck);
                    // IsCharged "1" counts as a charged check and "0" as a recheck; any other
                    // value adds to neither.
                    if (articleToCheck.IsCharged == "1")
                    {
                        CurrentCheckBatch.ChargeCount++;
                    }
                    else if (articleToCheck.IsCharged == "0")
                    {
                        CurrentCheckBatch.RecheckCount++;
                    }
                    // Only "正常" and "违规" results are counted as valid or invalid; other statuses
                    // add only to TotalCount.
                    if (articleToCheck.RiskStatus == "正常")
                    {
                        CurrentCheckBatch.ValideCount++;
                    }
                    else if (articleToCheck.RiskStatus == "违规")
                    {
                        CurrentCheckBatch.InvalideCount++;
                    }
                    // The summary is shown once, when the processed count equals the expected
                    // total, whichever task finishes last.
                    if (CurrentCheckBatch.TotalCount == TotalCountToCheck)
                    {
                        string resultMsg = "文档检测成功:" + CurrentCheckBatch.TotalCount + ", 收费检测：" + CurrentCheckBatch.ChargeCount + "。";
                        resultMsg += " 结果正常：" + CurrentCheckBatch.ValideCount + ", 结果违规：" + CurrentCheckBatch.InvalideCount + "。";
                        resultMsg += " 重复检测：" + CurrentCheckBatch.RecheckCount + "。";
                        resultMsg += " 格式错误文档：" + CurrentCheckBatch.FormatErrorCount;
                        MessageBox.Show(resultMsg);
                    }
                }));
            }
            catch (Exception exp)
            {
                // The failing article is written to the log as JSON, marked "服务异常", and removed
                // from the expected total, and the grid item is given that status.
                string articleJson = JsonConvert.SerializeObject(articleToCheck);
                LogManager.WriteMethodExceptionLog(articleJson, "CheckOneArticle", exp);                               
                articleToCheck.RiskStatus = "服务异常";
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalCountToCheck -= 1;
                    UpdateArticle(articleToCheck);
                    MessageBox.Show(articleToCheck.Title + "检测失败，请稍候重试");
                }));
            }
        }

        /// <summary>
        /// Sets the status of the item in Articles with the same Id and rebinds the grid; nothing
        /// happens when the article is null or no item matches.
        /// </summary>
        public void UpdateGridArticleStatus(Article article, String status) {
            if (article == null) {
                return;
            }
            foreach (Article art in Articles) {
                if (art.Id == article.Id) {
                    art.RiskStatus = status;
                    ReloadArticles();
                    break;
                }
            }
        }

        /// <summary>
        /// Redraws the status image of the single row holding the given article's Id, searching
        /// from the last row and using the same status mapping as RefreshStatusImages.
        /// </summary>
        public void LoadStatusImage(Article article)
        {
            if (article == null)
            {
                return;
            }
            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn col = gridArticles.Columns[3] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[3].GetCellContent(gridArticles.Items[i]);
                if (ce != null)
                {
                    Image img = col.CellTemplate.FindName("imgStatus", ce) as Image;
                    if (img != null)
                    {
                        // The status comes from the row's own item, not from the argument, so the
                        // image reflects what the grid currently holds.
                        DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);
                        Article articleToDisplay = dataGridRow.Item as Article;
                        if (articleToDisplay.Id == article.Id)
                        {
                            System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                            image2.BeginInit();
                            if (articleToDisplay.RiskStatus == "正常")
                            {
                                image2.UriSource = new Uri(strNormalImg);
                            }
                            else if (articleToDisplay.RiskStatus == "违规")
                            {
                                image2.UriSource = new Uri(strViolationImg);
                            }
                            else if (articleToDisplay.RiskStatus == "待审核")
                            {
                                image2.UriSource = new Uri(strNoCheckImg);
                            }
                            else if (articleToDisplay.RiskStatus == "检测中")
                            {
                                image2.UriSource = new Uri(strChecking);
                            }
                            else if (articleToDisplay.RiskStatus == "服务异常")
                            {
                                image2.UriSource = new Uri(strServiceException);
                            }
                            else
                            {
                                image2.UriSource = new Uri(strNoCheckImg);
                            }
                            image2.EndInit();
                            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(img, image2);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the status Image of the row whose article has the given Id, searching rows whose
        /// cell content has been generated, or null when none matches.
        /// </summary>
        public Image GetImageControl(Article article)
        {
            Article articleToDisplay;
            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn col = gridArticles.Columns[3] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[3].GetCellContent(gridArticles.Items[i]);
                if (ce != null)
                {
                    DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);
                    articleToDisplay = dataGridRow.Item as Article;
                    if (articleToDisplay.Id == article.Id)
                    {
                        Image img = col.CellTemplate.FindName("imgStatus", ce) as Image;
                        if (img != null)
                        {
                            return img;
                        }                       
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Redraws the status image of the row matching the article's Id, using the status carried
        /// by the argument rather than the row's item; CheckOneArticle calls it after
        /// UpdateArticleStatus.
        /// </summary>
        public void UpdateImageControl(Article article) {
            if (article == null)
            {
                return;
            }
            var index = 0;
            Article articleToDisplay;
            string status = article.RiskStatus;
            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {                
                index = i;
                // Get current article.
                DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);
                articleToDisplay = dataGridRow.Item as Article;
                if (articleToDisplay.Id == article.Id)
                {
                    System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage();
                    image2.BeginInit();
                    if (status == "正常")
                    {
                        image2.UriSource = new Uri(strNormalImg);
                    }
                    else if (status == "违规")
                    {
                        image2.UriSource = new Uri(strViolationImg);
                    }
                    else if (status == "待审核")
                    {
                        image2.UriSource = new Uri(strNoCheckImg);
                    }
                    else if (status =="检测中"){
                        image2.UriSource = new Uri(strChecking);
                    }
                    else
                    {
                        image2.UriSource = new Uri(strNoCheckImg);
                    }
                    image2.EndInit();
                    // FindName only returns an image for a row whose cell content exists; if none
                    // is found, the loop stops without changing any image.
                    var imgTip = FindName(gridArticles, 3, i, "imgStatus");
                    if (imgTip == null)
                    {
                        break;
                    }
                    WpfAnimatedGif.ImageBehavior.SetAnimatedSource((Image)imgTip, image2);
                    break;
                }

            }           
        }
        /// <summary>
        /// Sets every generated row's tick box to the state of the clicked box, so one click ticks
        /// or clears all visible rows.
        /// </summary>
        private void CheckBox_Click_3(Object sender, RoutedEventArgs e)
        {
            CheckBox checkedBox = (CheckBox)sender;
            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn col = gridArticles.Columns[1] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);
                if (ce != null)
                {
                    var chkbutton = col.CellTemplate.FindName("checkBox", ce) as CheckBox;

                    if (checkedBox.IsChecked.Value == true)
                    {
                        chkbutton.IsChecked = true;
                    }
                    else
                    {
                        chkbutton.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gate for importing and checking: a logged-out user is shown the login dialog, and a user
        /// with fewer than one check left is shown the license dialog. Either way it returns false
        /// even after the dialog closes, so the user must start the action again.
        /// </summary>
        private bool CheckServiceAvailable() {
            if (GlobalData.Instance.UserLoggedIn == false)
            {
                MessageBox.Show("你必须先登陆系统，否则无法使用审核功能。");
                UserLogin ulogin = new UserLogin();
                ulogin.ResizeMode = ResizeMode.NoResize;
                ulogin.ShowDialog();
                return false;
            }
            if (GlobalData.Instance.CurrentUser.LeftCheckTimes < 1)
            {
                MessageBox.Show("你需要输入一个审核授权码");
                LicenseWindow license = new LicenseWindow();
                license.ResizeMode = ResizeMode.NoResize;
                license.ShowDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bulk check: counts ticked rows, makes sure the user has that many checks left and
        /// confirms, resets the batch counters, then starts one background task per ticked article.
        /// </summary>
        private void ArticleBulkCheck()
        {
            if (CheckServiceAvailable() == false) {
                return;
            }                      
            int count = 0;
            int rowId;
            // Counting pass; only rows with generated cell content are included, here and in the
            // start loop below.
            for (int i2 = gridArticles.Items.Count - 1; i2 >= 0; i2--)
            {
                DataGridTemplateColumn col2 = gridArticles.Columns[1] as DataGridTemplateColumn;
                FrameworkElement ce2 = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i2]);

                if (ce2 != null)
                {
                    CheckBox chkbutton = col2.CellTemplate.FindName("checkBox", ce2) as CheckBox;

                    if (chkbutton.IsChecked == true)
                    {
                        count++;
                    }
                }
            }
            if (count == 0)
            {
                MessageBox.Show("您需要勾选要审核的文档");
                return;
            }
            // With 5 checks left and 6 rows ticked, the batch is refused and the 5 is reported.
            if (GlobalData.Instance.CurrentUser.LeftCheckTimes < count)
            {
                MessageBox.Show("您最多可再审核 " + GlobalData.Instance.CurrentUser.LeftCheckTimes + " 篇文档。");
                return;
            }
            // Proceeds only on Yes; No, Cancel or closing the box stops the batch.
            MessageBoxResult result1 = MessageBox.Show("您的账户与本机地址绑定，同一时间只能在一台机器上审核文档。",
                "提示", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, MessageBoxResult.Yes);
            if (result1 != MessageBoxResult.Yes)
            {
                return;
            }
            rowId = 0;
            // Counters are zeroed and the expected total set before any task starts, so no task
            // can finish against stale numbers.
            CurrentCheckBatch.TotalCount = 0;
            CurrentCheckBatch.ChargeCount = 0;
            CurrentCheckBatch.ValideCount = 0;
            CurrentCheckBatch.InvalideCount = 0;
            CurrentCheckBatch.RecheckCount = 0;
            CurrentCheckBatch.FormatErrorCount = 0;
            TotalCountToCheck = count;
            count = 0;
            for (int i = gridArticles.Items.Count - 1; i >= 0; i--)
            {
                DataGridTemplateColumn col = gridArticles.Columns[1] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[1].GetCellContent(gridArticles.Items[i]);

                if (ce != null)
                {
                    CheckBox chkbutton = col.CellTemplate.FindName("checkBox", ce) as CheckBox;

                    if (chkbutton.IsChecked == true)
                    {
                        rowId = i;
                        DataGridRow dataGridRow = (DataGridRow)gridArticles.ItemContainerGenerator.ContainerFromIndex(i);
                        Article article = dataGridRow.Item as Article;
                        // The grid item receives the user's mobile number and a zero recheck count
                        // before it is copied, so the copy sent to the check carries them.
                        article.MobileNo = GlobalData.Instance.CurrentUser.MobileNo;
                        article.ReCheckCount = 0;
                        // The task works on a copy made by ArticleManager, and results reach the
                        // grid item only through the UI-thread UpdateArticle call inside
                        // CheckOneArticle.
                        Article articleToProceed = ArticleManager.Instance.CopyArticle(article);                                               
                        Task task = new Task(() =>
                        {
                            CheckOneArticle(article, articleToProceed, count);
                        });
                        // Each task is started at once, so the checks run concurrently instead of
                        // one after another.
                        task.Start();
                        count++;
                    }
                }
            }
        }

        private void BtnCheck_Click(object sender, RoutedEventArgs e)
        {
            this.ArticleBulkCheck();
        }

        private void ArticleGridUesrControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The grid fills the control height that remains after the upload strip and the filter
            // dock.
            gridArticles.Height = articleGridUesrControl.Height - stackUpload.Height - dockFilter.Height;
        }

        /// <summary>
        /// Opens the selected article's file, or asks the user to select one first.
        /// </summary>
        private void OpenArticleClick(object sender, RoutedEventArgs e)
        {
            DataGrid itemGrid = sender as DataGrid;
            var selectedItem = gridArticles.SelectedItem as Article;
            if (selectedItem != null)
            {                
                OpenArticle(selectedItem);
                return;
            }
            MessageBox.Show("请先选择一个文档");
        }

        /// <summary>
        /// Starts Windows Explorer with "/select," so it opens the folder holding the article's
        /// copy with that file highlighted.
        /// </summary>
        private void ViewArticleFileClick(object sender, RoutedEventArgs e)
        {

            ProcessStartInfo ProcessInfo = new ProcessStartInfo(@"C:\Windows\explorer.exe");
            var selectedItem = gridArticles.SelectedItem as Article;
            if (selectedItem != null)
            {
                string fullPath = AppDomain.CurrentDomain.BaseDirectory + selectedItem.FilePath;
                // The base directory ends with a backslash and FilePath starts with one, so the
                // doubled separator is collapsed to one; "...\app\" plus "\Documents\a1.docx"
                // becomes "...\app\Documents\a1.docx".
                fullPath = fullPath.Replace("\\\\", "\\");
                ProcessInfo.Arguments = @"/select, " + fullPath;
                Process.Start(ProcessInfo);
                return;
            }
            MessageBox.Show("请先选择一个文档");
        }

        /// <summary>
        /// Walks up the visual tree from the double-clicked element and opens the selected article
        /// only if the click landed inside a DataGridRow, so double-clicks on headers or empty
        /// space are ignored.
        /// </summary>
        private void GridArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            Point p = e.GetPosition(datagrid);
            IInputElement element = datagrid.InputHitTest(p);
            DependencyObject depObj = element as DependencyObject;
            while (depObj != null)
            {
                if (depObj is DataGridRow)
                {
                    var selectedItem = gridArticles.SelectedItem as Article;
                    if (selectedItem == null) {
                        break;
                    }                    
                    OpenArticle(selectedItem);
                    break;
                }
                depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
            }
        }

        private void BtnOpen_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the element named controlName, as an Image, from gridArticles's column
        /// columnIndex for row rowIndex, or null if that row's cell content has not been generated.
        /// </summary>
        public object FindName(DataGrid dataGrid, int columnIndex, int rowIndex, string controlName)
        {
            for (int i = 0; i <= gridArticles.Items.Count - 1; i++)
            {
                DataGridTemplateColumn col = gridArticles.Columns[columnIndex] as DataGridTemplateColumn;
                FrameworkElement ce = gridArticles.Columns[columnIndex].GetCellContent(this.gridArticles.Items[i]);
                if (ce != null)
                {
                    Image img = col.CellTemplate.FindName(controlName, ce) as Image;
                    if (rowIndex == i)
                    {
                        return img;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent for the first child whose Name equals
        /// name, returned as T; the result is null when nothing matches or the match is not a T.
        /// </summary>
        public T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                    string controlName = child.GetValue(System.Windows.FrameworkElement.NameProperty) as string;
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

        private void GridArticles_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Shows 1-based row numbers in the row headers, so the first row is numbered 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void GridArticles_Sorting(object sender, DataGridSortingEventArgs e)
        {
        }

        /// <summary>
        /// Replaces any sorting on the grid's default collection view with one sort on ColumnName
        /// and refreshes the view; the sort arrow is set on the column shown first.
        /// </summary>
        private void DataGridSort(string ColumnName, System.ComponentModel.ListSortDirection DescOrAsce)
        {
            System.ComponentModel.ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.gridArticles.ItemsSource);
            dataView.SortDescriptions.Clear();  //清空DataGrid排序
            System.ComponentModel.SortDescription sd = new System.ComponentModel.SortDescription(ColumnName, DescOrAsce);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh(); //刷新
            this.gridArticles.ColumnFromDisplayIndex(0).SortDirection = DescOrAsce; //显示排序的方向
        }

        /// <summary>
        /// Wheel movement is passed to the outer scroll viewer one line per event; a positive Delta
        /// means the wheel moved up, so the view scrolls up.
        /// </summary>
        private void GridArticles_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                scrollGrid.LineUp();
                return;
            }
            scrollGrid.LineDown();
        }
    }
}
