/*
 * Holds the application-wide state of a WPF desktop client in one shared object that is created on
 * first use. The object keeps the main frame, pages, grids and labels, page flags, service
 * endpoint addresses and the current user session. Pages and controls register themselves by
 * setting its properties. The Switch methods then swap the frame's content, set one page flag and
 * clear the other eight, and highlight the matching left-panel button by index. The private
 * constructor fills in paths, the SQLite connection string, endpoints for the mode chosen by
 * IsTesting, free-use limits and a machine identity code. Login and Logout update the session and
 * reload or clear whatever the flags and registered controls point to.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Management;
using YiArticle.Tools;
using JalbeFen.ZennoVo;
using JalbeFen.Pages;
using JalbeFen.Entity;
using System.Windows.Controls;

namespace JalbeFen.Tools
{
    /// <summary>
    /// Objects of this class come only from the Instance property, because the constructor is
    /// private. Every page and window therefore reads and writes the same object, so a reference or
    /// flag set by one is seen by all the others.
    /// </summary>
    public class GlobalData
    {
        /// <summary>
        /// Each Switch method replaces this frame's Content, so it must be set before any of them
        /// is called. Otherwise the assignment throws a NullReferenceException.
        /// </summary>
        public Frame FramePages { get; set; }
        /// <summary>
        /// Page objects are assigned once from outside and reused. The Switch methods show these
        /// same instances rather than creating new ones, so a page keeps its state between visits.
        /// </summary>
        public WelcomePage WelcomePage { get; set; }
        public CheckPage CheckPage { get; set; }
        public CheckDetailPage CheckDetailPage { get; set; }
        public HistoryArticlesPage HistoryArticlesPage { get; set; }
        public ToolsPage ToolsPage { get; set; }
        /// <summary>
        /// Login reloads these grids when the check or history page is showing, and ClearScreenData
        /// clears both without a null check. Both must be registered before either method runs.
        /// </summary>
        public ArticleGrid WeekArticleGrid { get; set; }
        public ArticleGrid HistoryArticleGrid { get; set; }
        public DataGrid CheckLogGrid { get; set; }
        public Grid WeekSentencesGrid { get; set; }
        public Grid HistorySentencesGrid { get; set; }
        /// <summary>
        /// ClearScreenData sets this grid's DataContext to null on logout, which detaches its bound
        /// rows. It must be registered before that method runs.
        /// </summary>
        public DataGrid ArticleExportGrid { get; set; }
        public ScrollViewer CheckRiskViewer { get; set; }
        public ScrollViewer HistoryRiskViewer { get; set; }
        public YiLeftPanel LeftPanel { get; set; }
        /// <summary>
        /// Version, expiry and remaining-check labels come in two copies, one suffixed BuyBar and
        /// one LicWin. ClearScreenData checks each for null before blanking it, so either set may
        /// be left unregistered.
        /// </summary>
        public Label lblVersionBuyBar { get; set; }
        public Label lblExpireDateBuyBar { get; set; }
        public Label lblLeftCheckTimesBuyBar { get; set; }
        public Label lblVersionLicWin { get; set; }
        public Label lblExpireDateLicWin { get; set; }
        public Label lblLeftCheckTimesLicWin { get; set; }

        public YiTopBar YiTopBar { get; set; }
        /// <summary>
        /// Page flags: each Switch method sets its own flag to true and the other eight to false.
        /// Login reads IsCheckPage, IsHistoryPage, IsLogPage and IsExportPage to decide which data
        /// to load for the page currently showing.
        /// </summary>
        public bool IsWelcomePage { get; set; } = false;
        public bool IsCheckPage { get; set; } = false;
        public bool IsHistoryPage { get; set; } = false;
        public bool IsLogPage { get; set; } = false;
        public bool IsExportPage { get; set; } = false;
        public bool IsToolPage { get; set; } = false;
        public bool IsCheckRiskPage { get; set; } = false;
        public bool IsHistoryRiskPage { get; set; } = false;
        public bool IsCheckOriginPage { get; set; } = false;
        public bool IsActivated { get; set; } = false;
        /// <summary>
        /// Login sets this to true and Logout sets it to false. SwitchToCheckPage,
        /// SwitchToHistoryPage and CheckServiceAvailable read it to decide whether to load data or
        /// allow a check.
        /// </summary>
        public bool UserLoggedIn { get; set; } = false;

        /// <summary>
        /// Set in the constructor to the app domain's base directory. IniFile and
        /// SqliteConnectionString are built by joining text directly onto it, with no separator
        /// added here.
        /// </summary>
        public string AppPath { get; set; }
        public string IniFile { get; set; }
        public MainWindow MainWindow { get; set; }
        /// <summary>
        /// Shows the welcome page and passes index 0 to the left panel. Unlike the check and
        /// history switches, it loads no data.
        /// </summary>
        public void SwitchToWelcomePage()
        {
            IsWelcomePage = true;
            IsCheckPage = false;
            IsHistoryPage = false;
            IsLogPage = false;
            IsExportPage = false;
            IsToolPage = false;
            IsCheckRiskPage = false;
            IsHistoryRiskPage = false;
            IsCheckOriginPage = false;
            FramePages.Content = WelcomePage;
            ChangeLeftButtonImage(0);
        }
        /// <summary>
        /// Shows the check page and reloads its article grid, but only for a logged-in user whose
        /// grid already exists. For anyone else the grid keeps whatever it holds, which after
        /// Logout is the cleared state.
        /// </summary>
        public void SwitchToCheckPage()
        {
            IsWelcomePage = false;
            IsCheckPage = true;
            IsHistoryPage = false;
            IsLogPage = false;
            IsExportPage = false;
            IsToolPage = false;
            IsCheckRiskPage = false;
            IsHistoryRiskPage = false;
            IsCheckOriginPage = false;
            FramePages.Content = CheckPage;

            // Instance is the same object as this, because the constructor is private and only
            // Instance calls it.
            if (CheckPage.gridArticles != null && Instance.UserLoggedIn)
            {
                CheckPage.gridArticles.ReloadArticles();
            }
            // The left-panel indices used by the Switch methods are: welcome 0, check 1, history
            // 2, log 3, tools 4, export 5.
            ChangeLeftButtonImage(1);

        }
        /// <summary>
        /// Shows the history page and, as with the check page, reloads its grid only when it exists
        /// and a user is logged in.
        /// </summary>
        public void SwitchToHistoryPage()
        {
            IsWelcomePage = false;
            IsCheckPage = false;
            IsHistoryPage = true;
            IsLogPage = false;
            IsExportPage = false;
            IsToolPage = false;
            IsCheckRiskPage = false;
            IsHistoryRiskPage = false;
            IsCheckOriginPage = false;
            FramePages.Content = HistoryArticlesPage;

            if (HistoryArticlesPage.gridArticles != null && Instance.UserLoggedIn)
            {
                HistoryArticlesPage.gridArticles.ReloadArticles();
            }
            ChangeLeftButtonImage(2);
        }
        /// <summary>
        /// Shows the check-log page without loading anything. Its data is loaded by Login when this
        /// page is the one showing.
        /// </summary>
        public void SwitchToArticleCheckLogPage()
        {
            IsWelcomePage = false;
            IsCheckPage = false;
            IsHistoryPage = false;
            IsLogPage = true;
            IsExportPage = false;
            IsToolPage = false;
            IsCheckRiskPage = false;
            IsHistoryRiskPage = false;
            IsCheckOriginPage = false;
            FramePages.Content = ArticleCheckLogPage;
            ChangeLeftButtonImage(3);
        }
        /// <summary>
        /// Forwards to CheckPage's file selection, so CheckPage must be registered before this is
        /// called.
        /// </summary>
        public void OpenCheckPageFielSelection()
        {
            CheckPage.OpenFileSelection();
        }
        /// <summary>
        /// Shows the tools page and passes index 4 to the left panel. It loads no data.
        /// </summary>
        public void SwitchToToolsPage()
        {
            IsWelcomePage = false;
            IsCheckPage = false;
            IsHistoryPage = false;
            IsLogPage = false;
            IsExportPage = false;
            IsToolPage = true;
            IsCheckRiskPage = false;
            IsHistoryRiskPage = false;
            IsCheckOriginPage = false;
            FramePages.Content = ToolsPage;
            ChangeLeftButtonImage(4);
        }
        /// <summary>
        /// Shows the export page with left-panel index 5. Like the log page, it loads nothing here
        /// and relies on Login to load its rows.
        /// </summary>
        public void SwitchToArticleCheckExport()
        {
            IsWelcomePage = false;
            IsCheckPage = false;
            IsHistoryPage = false;
            IsLogPage = false;
            IsExportPage = true;
            IsToolPage = false;
            IsCheckRiskPage = false;
            IsHistoryRiskPage = false;
            IsCheckOriginPage = false;
            FramePages.Content = ArticleCheckExportPage;
            ChangeLeftButtonImage(5);
        }
        /// <summary>
        /// The constructor builds this connection string from a Decryt result, then AppPath, then a
        /// second Decryt result.
        /// </summary>
        public string SqliteConnectionString { get; set; }
        /// <summary>
        /// The constructor fills these endpoint addresses according to IsTesting. In mode 2, seven
        /// of the account endpoints are empty strings. For a value other than 0, 1 or 2, every
        /// endpoint stays null.
        /// </summary>
        public string ArticleApiCheckRiskUrl { get; set; }
        public string ArticleApiAnalysisTitleUrl { get; set; }
        public string ArticleApiExtractTagUrl { get; set; }
        public string ArticleApiCheckOriginalityUrl { get; set; }
        public string ArticleApiValidateUserUrl { get; set; }
        public string ArticleApiValidateUserByMobileNoUrl { get; set; }
        public string ArticleApiSmsValidateCodeUrl { get; set; }
        public string ArticleApiUserRegisterUrl { get; set; }
        public string ArticleApiUserLoginUrl { get; set; }
        public string ArticleApiSmsValidateCodeRecoverUrl { get; set; }
        public string ArticleApiMobileNoRegisteredUrl { get; set; }
        public string ArticleApiUserRecoverUrl { get; set; }
        public string ArticlePurchaseUrl { get; set; }
        /// <summary>
        /// The constructor sets this to 65.
        /// </summary>
        public int OriginalScoreStandard { get; set; }
        /// <summary>
        /// Holds the concatenation of four hardware values read in the constructor, joined with no
        /// separators.
        /// </summary>
        public string IdentityCode { get; set; }
        public string AesKey { get; set; }
        public Article ArticleAsync { get; set; }


        /// <summary>
        /// Loads an image from src into img. BitmapImage only applies UriSource when it is set
        /// between BeginInit and EndInit. UriKind.RelativeOrAbsolute accepts both relative paths
        /// and full URIs.
        /// </summary>
        public void ChangeImage(Image img, string src)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = new Uri(src, UriKind.RelativeOrAbsolute);
            bi.EndInit();
            img.Source = bi;
        }
        /// <summary>
        /// The null check lets page switches run before the left panel has registered itself. In
        /// that case no button is highlighted.
        /// </summary>
        public void ChangeLeftButtonImage(int idx)
        {
            if (LeftPanel != null)
            {
                LeftPanel.ChangeStackBackground(idx);
            }
        }
        /// <summary>
        /// The order of steps matters here. AppPath must be assigned before IniFile and
        /// SqliteConnectionString, because both concatenate it. IsTesting must be assigned before
        /// the two mode blocks that read it.
        /// </summary>
        private GlobalData()
        {
            // The result is stored in the private PublicKey field.
            PublicKey = EncryptAndDecryptHelper.Decryt("86b3bfa3b0abdec4a19ea5967586aedbc6dab2dae17ea172a0aec08cb3c3d69fd9d993a6716a8e94b8adaddf94d7d3995d987da48ec7daa8c979b5baab64a693ad9d99e4cad4a9d6a29578a263a0bc90e2b29d77d8b6aba0749da5b3b7a3b8caa8d3af999965739a8c94c1ce999ebab4b3849f968f8296afacba7ab4af929f8578a4c4b8e6b6a687aba3aca4a6658a99b99b97cd9cd7a375875b76a49fc6c391b18dd0b4839da66688b9daafabd3989abbb9969d7eb1b6d7bcb69eae97b586aba161838fa8e4b0c794cec3789daa7981b3a6d7d0aa93aea3ae76a9939fb9b5ad92bbb7d2e3a3649c799fb490b28d94b3dfa2aaa9849ba1ada2d1c7bc9ab49ea8aaa068847eced1a8a9b5abd3b0a072a5687ea2a4b79c7bda9da46b7f67a08d92c3c5cfa9bca7a48a72a1909696e1bccd789ce37982678882b4b79fdab5b0ced3b99caa798aa3c3d6b2d987abb06fac97aa8d7eccdfbcdbbdb1a373a2799e87b2c4b08d9dbad6c4aca6669dae879ea891b2b5c9e3aca7a36f738fd9dcd1d3abd3e27e738172798690b1dad5b5d3d3aea66e6d669cb4adadcabfbbcfaca7956f");
            // BaseDirectory is the folder the application loads from, not the current working
            // directory, so the paths built from it do not depend on where the program was
            // started.
            AppPath = System.AppDomain.CurrentDomain.BaseDirectory;
            IniFile = this.AppPath + 
                EncryptAndDecryptHelper.Decryt("94c2d8c4ca8ccadc6e9b9e9a");

            // Assembled as a Decryt prefix, then the application folder, then a Decryt suffix.
            // Calling ToString on a string returns the same text.
            SqliteConnectionString = EncryptAndDecryptHelper.Decryt("8ec2e0c38599d4e3b295956e").ToString() + 
                this.AppPath + 
                EncryptAndDecryptHelper.Decryt("94c2d8c4ca8ccadc6e9692"); 
            // Setting IsTesting to 0 here means only the first branch of each of the two blocks
            // below runs.
            IsTesting = 0;
            // The first block sets the four check-related endpoints for the chosen mode.
            if (IsTesting == 0)
            {
                //线上
                ArticleApiCheckRiskUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66abd3e0cbc8b2ca9da39a9594a29ccadfcd");
                ArticleApiAnalysisTitleUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66abd3e0cbc8b2ca9da1a0919db0bdcadfb6cebad1d3");
                ArticleApiExtractTagUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66abd3e0cbc8b2ca9da5aaa4a398add5c0c3cc");
                ArticleApiCheckOriginalityUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66abd3e0cbc8b2ca9da39a9594a299d3d5c9ceb4c6daa9a6a9");
            }
            else if (IsTesting == 1)
            {
                //测试
                ArticleApiCheckRiskUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6fdd9f89890949b9a9eda92c6ae99429bc5cefa9797b7bddd91c7b39f9f9bcd83ec74a7dbc0d7ab80e886aea8dcc599939d928edb9387bda3fa9c97b297ca46aea182c5c8c99aace193f0d97b8a7c9c7ba09fbccab9bad093faa89f949ddaa09c9dbfaa57cba2a3f97281cea067a7938a68e59176b8b8eaf498b6729d938ccc9be1ca8b86fe9f65ebadc9bdb7819b529fdbd5c4ecaf78bc98ccbb91819a9dabdb85b76c95dbd16f7fc4df7bef8ac2b48a567f58");
                ArticleApiAnalysisTitleUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6fdd9f89890949b9a9eda92c6ae999ecc91c5dbb3ea797385dbb3ca8c8593d08de87691a5bd85d39df6c8a18587818d91e98c8b9375a48ce0938b968c94ea679dd0ce8483cacbc1bfc69c8391c4938dbd918fe0c7f173c6e6b1bd9468acead4d39994f5769bda74a8d3b5be95e8a6de918fbcafad5e7d938e96c0dda980c8c68c839ccf8a82baa8a3a17c99e08b98dbefbab62e7eaa6e8c2c7e7e7f7724594dbb3ac03c748");
                ArticleApiExtractTagUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6fdd9f89890949b9a9eda92c6ae999ecce9f5deafee85d098f2c2d78091b5d2d390968ba0c6d9e5b099fea7a99fb2a588b0f7a6d2a4c6868099779d83cbad9289988396bbe1e6dba8adc1cacca5db86c990958f71aa9ec7d4848697f3dfcea2eebf92b498e47a9eb4929694dda07fcde8e0e1b799b0deb9adbe9194de7f8ab0c1c6c768dec8a5b3b8a4ecd1bcbf6f80ead0b0838fb16c8c9c3b2e9d6f299accaa9eafd98ab9dbe2aba8c1c091cef5c7b77a9269aadb84be7e85f390ed26b4e3cfb9c9e48173988561db7d0093d1c3ac3b441d49ff");
                ArticleApiCheckOriginalityUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6fdd9f89890949b9a9eda92c6ae99928d7c9ac7ffcacbc894a99a9b9884e5f68b93ffa9b889a2e9daa6a1b398ea9ce7a6ce8e82ebdc82ce9b7dffdea27789b98fd9a096dcac83bbaf979c8b829fd0cb9b7ccc84b3db7fabb5afd191df9a9bbe809d9e76c18a97a1d98f81e3a05fb4b9b3e5caa0f096b660b3a2c87c689d8564a3e4e0bbbad3918da69de095e59ee6d2c8d7a2b671edf3b6c8b286a3f99c8f76b4cc8ca38088813063daa48b26cb55");
            }
            else if (IsTesting == 2)
            {
                //开发
                ArticleApiCheckRiskUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b80bdd3eed8f68cb6b1c9e596f1d5c9a69ece7291b6ad6cdb868f9ed6c1b4a09e538a82cc80b6b2b39086a88be596be82e887f384e1b682e0be7c75b1a09ac2ea93b2ed9bb4cae0e3ac8d929a91be87aca7b5d8d7915dcdc0ca9ab8a69ce1a7f2ef9386cb718ca9f7d3a4e6ffb9aa8fdbadba92c18289c99fe884af8f75a097cf9b90c6a793f8dd9c9e80e69a84c7a62d565c3a");
                ArticleApiAnalysisTitleUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b80bdd3eed8f68cb6b1c9e596f1d5c9a69ece7291b6ad6cdb868f9ed6c492ffe4e093d493eec399aafcc1e8a1a6b1b2e2aeb5bad6f0ddb49fe798c8a3b1878b9fbca9818996c0a7894e7c7b589c9ac59e8999848193c89a88a8a59e8793a18ebaae9bdabbb1ed8e9593f7a5c1cb8eae9098dba086c3b78e879aa78bb9afa89c77748b879098c976c2d4a8a9cca99186e481c1eea185eadf9dafb3a2d27e95c2927fb1c29c78bbafd2a98b8cc2a3eab6cad858bdb99b29ee549a95989793b7bdc8edbf8eb9bdc8a099b6b38b97b1f7bddaecc2e3b1ab463c35");
                ArticleApiExtractTagUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b80bdd3eed8f68cb6b1c9e596f1d5c9a69ece7291b6ad6cdb868f9ed69def999f8fdca0ae94a58a8ed986f0e4d5f1968aa3b7bb99b7baf18584f2f7a3c57acf9c79b1f991878888b3d09da9a59edbbdbbe79a90b0b6b0879fded4a2f7e3e591eaba9a8d9ab5da91a9f0a9aac2cf92e9de5b6b758094e1ca9b8b8bb18fb4ade69c9de29f8587ecd07a679e48ccacc3dee3a5f8bfb398f19affe293cbdcb9bb9ecaada574b992a5d6b0d1efa0819bb78199b8b88d80e1c995a0d2b6ca97c0b5bdb69b8494c8c4a97b8290939392d4ceaec9384c46");
                ArticleApiCheckOriginalityUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b80bdd3eed8f68cb6b1c9e596f1d5c9a69ece7291b6ad6cdb868f9ed6c892d9c3d0dea3b78395a697b19f95e3b0a47c8abdbccfe9c491c0a7f5a6ac8481x7cc581c1c4e1a59d9c6fd680a0c845b1cbef8a67b3aacd7f967ca7b1eb99d2e8dd8b989f9f2d5765345066fb8aa3de97d07de48bb9af92ca83f884bba8ae97d4aead949eac92e8d0c89e82759a8de7bc998188679b88c5db9c98949bfb8c97c69186a49c875fbc");
            }
            // The second block uses the same mode value to set the account, SMS and purchase
            // endpoints.
            if (IsTesting == 0)
            {
                //线上
                ArticleApiValidateUserUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494bcc6daa99691a59c");
                ArticleApiValidateUserByMobileNoUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494bcc6daa99691a59c8cdab9d1c7afd1d38ea1");
                ArticleApiSmsValidateCodeUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494b9d2e196939c9a9babd5d1a5d4aaca");
                ArticleApiUserRegisterUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494b8cad5a9a5a496a9");
                ArticleApiUserLoginUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494b2d4d5a9a0");
                ArticleApiSmsValidateCodeRecoverUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494b9d2e196939c9a9babd5d1a5d4aacac0a5959fa79cbc");
                ArticleApiUserRecoverUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494b8cad1afa895a3");
                ArticleApiMobileNoRegisteredUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56f93a09a66bfd4d1d494b3d4d0a99e95839cb1cadfd6cab8cad2");
                ArticlePurchaseUrl = EncryptAndDecryptHelper.Decryt("b2d5e0d29f7594daaf95919d9fb9d4e09c9d7696a56fa2a5a39ab2c2dfc7");
            }
            else if (IsTesting == 1)
            {
                //测试
                ArticleApiValidateUserUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6f397aeb196eebcd99b99bac28ae5f88ae9de95ad88fd9f989693bdfe849790eec8696b73b27cc9bea6b4b494dc91d3d78090b0ae9562b48ec9ba75b3ed84c1889d942bb49da0ca929d9d7aba99aac1b189b0ac738bb8a7b492bac899b194c1eebc68d9d4a5c8a077a6aaa093dede93cfdad36980cb9f778fec7ac9f7c99491bf99e79eafd31c");
                ArticleApiValidateUserByMobileNoUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6f397aeb196eebcd99b99bac28ae39be3e5d7b2ddfaa2d7d0cdf4c2e1ec889181e89f949ebe9fe9c0a295959e7e968cefb3b188a0bec7e08b92ad8b60b0979c8eb273e7928192d2ec7e8e8ab0a2c2b57bb5b3be749d879c8699cc9ee9adbfdd8ea8a89dcabce5e5c0aac99e7d85b5cfa37cb1d3e0f351b08f7d");
                ArticleApiSmsValidateCodeUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6f397aeb196eebcd99b99bac28ae397b1f8c2fc83d58596f7a098a1bce89692c59c88a3f6f9b14d75ff4c57a396b8c9bad694b26d64a48a80c0cbabb68294e9c4c8ac369d968bfb9d90ae41a584e5929486a189b3c4869af4a6a2b4d2afc59777a6cebd9cb380edb960acb396d67bb7bd8799fb8c6b3f47c1fa4da0448ab8c97c6aad92a17385be85799c8a7f02562b30");
                ArticleApiUserRegisterUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b77e193e6fb96f1cca3d7a7906f8e9590c5f9ddcefd7a98f987839c02a76e87b49ee880c3b2eefdf99a94b0d97c74836c94ba91fae27192e686e4a58c9da9999689f18c86909eea934effa0849df9878397d8d094b279b8d9949592e99bd89f738b6b938acf0c54a9a2a4c3e4");
                ArticleApiUserLoginUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b77e193e6fb96f1cca3d7a7909adefd7ded5d9595939bc992e885b1a2f57c61c29c9a97abb7965689dca3ac94c8d8dcb98f9db6f5e9fa5cd7af72cbbb8490a3ed81b8b289bbfab47d8668cfa488f0d28d83eb3fb68c94cc4ebd82fa8b8aebacfc54a5cef6ec63e1bf545991");
                ArticleApiSmsValidateCodeRecoverUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b77e193e6fb96f08eecad65419563284771db838788fb849584a5c1c4a0b7dee0f8f0839391fce5bd5b978bd8db5b6b8393c4c9ccb1a3c08ab0e1a8ad6a97c76eafac9a92d3a69ba99e7276c983bba9b3d7b8e7e08b8784b3e6aab0c48589bb9c91e18b83869c9a6eb3aa97e0aeb5935f91a586b56e8f71967bdf86ec");
                ArticleApiUserRecoverUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b77e193e6fb96f1cca3d7a7906988a95d79934d808f89b27cadaa507ee56e5dc2938b96aeb76789e38099968375c69193c783ac9bd6bae0e6947eac95c1e16f68489097aa8972a7f25c7e91bc9a93f98e7c64a48a8c80abe999cdf271ed75b098b427c2");
                ArticleApiMobileNoRegisteredUrl = EncryptAndDecryptHelper.Decryt("adf494f1aab5ead49c82bb86959ec5a59f9e959f9b71b8c1c3e6b9dbc382ef9599cff79e7dbdbb9c98da938597dd899192c5ba95929a8dc6ecee83ccc3c5dba3ca90f09492aafcc7009aa9b29b979fefd49a9feeceb5839bec6b6eb6f397aeb196eebcd99b99bac28ae39be3e5d7b2ddfaa2d7d0cdf4c2e1ec889181e89f949ebe9fe9c0a295959e7e968cefb3b188a0bec7e08b92ad8b60b0979c8eb273e7928192d2ec7e8e8ab0a2c2b57bb5b3be749d879c8699cc9ee9adbfdd885798bacd9299cdb84b4ca2860cc6a484");
                ArticlePurchaseUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b84fd88f6656353a6cbb29ea49782adbe9c95b4d0bcb291aca394a19da9b8848370df6dc8e6848280d8d8c6ae8090db8aabab766d7a4f3330abb8");
            }
            else if (IsTesting == 2)
            {
                //开发
                ArticleApiValidateUserUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b80bdd3eed8f68cb6b1c9e596f1d5c9a69ece7291b6ad6cdb868f9ed6ce8c92ae96efc7afacdecbb8f19eb1e595b7876ce188a776c3dba0a7f882a3cf8e6baf5fc5d97efc8dfe939cba6ab48b8e9a9288e9f6a7c2979ebf6bb9ecc892e3c993bb64c1a7e49bd0bea7e181d2b898b188c4a9baa5ad9ca2ba988598b6fb86cf98b79cf89560dec7b3f287ba86f68be3a670ee98b485ab95e3bcc6bbe4cf849ac3a0c19c9c9f8cec8abb9f8cb6efb376af9c7e83bdad9f92cdccccb68c9f9aa2aba7b2aeb49a89cccdfd9b7c9da58e947f68ac9486d68c95bfaebccba99c9683a299b88a9dcda883eca9e0c0b8c88e9b8be2c0c2aebf7dc0eceaccf990fb9e55");
                // In mode 2 these endpoints are empty strings rather than null, so code that only
                // checks for null would still pass them on.
                ArticleApiValidateUserByMobileNoUrl = "";
                ArticleApiSmsValidateCodeUrl = "";
                ArticleApiUserRegisterUrl = "";
                ArticleApiUserLoginUrl = "";
                ArticleApiSmsValidateCodeRecoverUrl = "";
                ArticleApiUserRecoverUrl = "";
                ArticleApiMobileNoRegisteredUrl = "";
                ArticlePurchaseUrl = EncryptAndDecryptHelper.Decryt("d694f0f0ed9df4d7aacec2a3e1f7b2b6a1c4d0e1fabdedc0c3a0ddf2fbaf99e1b3ded58ca48f90b18a1b8f76e8e3c7cfc0c59bf3b3839ac0b5b6838597bee58b84b8d9ac766050a9e0b7a2b8e6ac9ae9b8ab8bdebb85a0afa09892b3ef93f8dcaeefc29abf89b5907c91f79cbab9efc6cc9f88ceb550f49a10");
            }

            // Sets the free-use limits: 10 free checks, and an expiry date parsed by
            // Convert.ToDateTime. That call uses the current culture and throws a FormatException
            // if the Decryt result is not a date, which would stop the constructor.
            TotalFreeCheckTimes = 10;
            FreeVersionExpireDate = Convert.ToDateTime(EncryptAndDecryptHelper.Decryt("7c919e999277979b7363"));
            OriginalScoreStandard = 65;

            // The Computer object is queried for hardware details that make up the machine code.
            Computer computer = new Computer();

            //完整的机器码
            var markcode = computer.CpuID + computer.SystemType + computer.TotalPhysicalMemory + computer.GetSystemDiskNo();
            // Joins the four values as strings. For example, the parts "A", "B", "C" and "D" give
            // "ABCD". Because there is no separator, different splits of the same characters
            // produce the same code.
            IdentityCode = markcode;
            // The key is produced once per process, in the constructor, and is kept for the
            // lifetime of the instance.
            AesKey = RSACryptoService2.initAESKey();
            // Every run starts logged out, and RememberExpiredDays is set to 15.
            UserLoggedIn = false;
            RememberExpiredDays = 15;

        }

        /// <summary>
        /// Returns true only when a user is logged in and has at least one check left. Otherwise it
        /// shows a message and opens a modal dialog: login when logged out, license when out of
        /// checks. For example, with LeftCheckTimes 0 the license window opens and the method
        /// returns false. The result stays false even if the user logs in or buys inside the
        /// dialog, so the caller must ask again. The remaining count is not decremented here.
        /// </summary>
        public bool CheckServiceAvailable()
        {
            if (!Instance.UserLoggedIn)
            {
                MessageBox.Show("请先登录再使用");
                UserLogin userLoginWindow = new UserLogin();
                userLoginWindow.ResizeMode = ResizeMode.NoResize;
                userLoginWindow.ShowDialog();
                return false;
            }
            // CurrentUser is assumed to be non-null whenever UserLoggedIn is true. Login sets both
            // together and Logout clears both.
            if (Instance.CurrentUser.LeftCheckTimes < 1)
            {
                MessageBox.Show("您剩余检测次数不足,请购买后再使用");

                LicenseWindow licenseWindow = new LicenseWindow();
                licenseWindow.ResizeMode = ResizeMode.NoResize;
                licenseWindow.ShowDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records the session and then loads data only for the page currently showing, judged by
        /// the page flags. The check and history pages also reload when switched to later, but the
        /// log and export pages load only here.
        /// </summary>
        public void Login(User user)
        {
            // user must not be null, because reading MobileNo from it would throw.
            Instance.CurrentMobileNo = user.MobileNo;
            Instance.UserLoggedIn = true;
            Instance.CurrentUser = user;

            if (Instance.IsCheckPage) {
                Instance.WeekArticleGrid.LoadArticles();
            }
            if (Instance.IsHistoryPage)
            {
                Instance.HistoryArticleGrid.LoadArticles();
            }
            if (Instance.IsLogPage) {
                Instance.ArticleCheckLogPage.LoadArticleChecks();
            }
            if (Instance.IsExportPage)
            {
                Instance.ArticleCheckExportPage.LoadArticleChecks();
            }
        }
        /// <summary>
        /// Empties every data view after logout. The detail page, both article grids, the check-log
        /// page and the export grid are used without null checks, so all must be registered. Only
        /// the six labels are checked for null.
        /// </summary>
        public void ClearScreenData()
        {
            Instance.CheckDetailPage.ClearScreen();
            this.WeekArticleGrid.ClearArticles();
            // Reaches through CheckDetailPage, then OriginalCheckPage, then SentencesPage. Each
            // link must be set, or a NullReferenceException stops the remaining clearing steps.
            Instance.CheckDetailPage.OriginalCheckPage.SentencesPage.ClearData();
            this.HistoryArticleGrid.ClearArticles();
            // Setting DataContext to null drops the bound rows from these grids without touching
            // the underlying data.
            this.ArticleCheckLogPage.gridArticleCheckLog.DataContext = null;
            this.ArticleExportGrid.DataContext = null;
            if (Instance.lblVersionBuyBar != null)
            {
                Instance.lblVersionBuyBar.Content = "";
            }
            if (Instance.lblVersionLicWin != null)
            {
                Instance.lblVersionLicWin.Content = "";
            }
            if (Instance.lblExpireDateBuyBar != null)
            {
                Instance.lblExpireDateBuyBar.Content = "";
            }
            if (Instance.lblExpireDateLicWin != null)
            {
                Instance.lblExpireDateLicWin.Content = "";
            }
            if (Instance.lblLeftCheckTimesBuyBar != null)
            {
                Instance.lblLeftCheckTimesBuyBar.Content = "";
            }
            if (Instance.lblLeftCheckTimesLicWin != null)
            {
                Instance.lblLeftCheckTimesLicWin.Content = "";
            }
        }
        /// <summary>
        /// The session is cleared first so that RefreshUserStatus, when it reads the shared state,
        /// sees the logged-out values. The screen data is cleared after that.
        /// </summary>
        public void Logout()
        {
            Instance.CurrentMobileNo = "";
            Instance.UserLoggedIn = false;
            Instance.CurrentUser = null;
            // The lowercase instance field refers to the same object that Instance returns.
            if (instance.YiTopBar != null)
            {
                Instance.YiTopBar.RefreshUserStatus();
            }
            Instance.ClearScreenData();
        }
        /// <summary>
        /// Reads the file version of the file name in the application folder. It returns null when
        /// any step throws, for example when the file does not exist. It can also return null when
        /// the file carries no version resource.
        /// </summary>
        public string GetAppVersion(string name)
        {
            string fileVer = null;
            try
            {
                //获取指定文件在系统上的完全路径
                FileVersionInfo file=FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + name);
                //获取文件的版本
                fileVer = file.FileVersion;

            }
            catch { }

            return fileVer;
        }
        /// <summary>
        /// Non-null only between Login and Logout.
        /// </summary>
        public User CurrentUser { get; set; }
        public string CurrentMobileNo { get; set; }
        public int TotalFreeCheckTimes { get; set; }
        public DateTime FreeVersionExpireDate { get; set; }
        public int RememberExpiredDays { get; set; }
        /// <summary>
        /// Mode selector, where 0, 1 and 2 each choose a different set of endpoints. The
        /// constructor assigns it before reading it, so the initializer here has no effect on which
        /// endpoints are chosen.
        /// </summary>
        public int IsTesting { get; set; } = 0;
        public CheckHistoryPage CheckHistoryPage { get; set; }
        public RichTextBox richTextBoxCheckArticleInfo { get; set; }
        public CheckHistoryWindow WindowCheckProgress { get; set; }
        public ArticleCheckLog ArticleCheckLogPage { get; set; }
        public ArticleCheckExportPage ArticleCheckExportPage { get; set; }
        /// <summary>
        /// Assigned once by the constructor and not exposed outside the class.
        /// </summary>
        private string PublicKey;


        /// <summary>
        /// Null until the first read of Instance, after which it holds the one shared object.
        /// </summary>
        private static GlobalData instance = null;
        /// <summary>
        /// Lock object used only by Instance to serialize the first construction.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// Uses double-checked locking. The outer null check skips the lock on every read after the
        /// first. The inner check stops a second construction when two threads both pass the outer
        /// check before either assigns the field. The constructor runs the hardware queries and key
        /// setup, so the first read is the costly one.
        /// </summary>
        public static GlobalData Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new GlobalData();
                        }
                    }
                }
                return instance;

            }
        }
    }
}
