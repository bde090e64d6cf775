/*
 * Constant interface texts (customer-service link, login and logout prompts) and pack URIs for the
 * maximize and restore caption-button images and their mouse-over variants. These URIs resolve
 * into the JalbeFen assembly's Resources/Images folder, so each image must be compiled into that
 * assembly as a resource or the image fails to load.
 */
namespace JalbeFen.Language
{
    /// <summary>
    /// 界面文字和图标
    /// </summary>
    public static class Strings
    {
        public const string KefuUrl = "https://writing-assistant.example/kefu";
        public const string ExitCount = "退出登录";
        public const string CurrentLoginUser = " 已登录";
        public const string CurrentLoginUserQQ = " 已通过QQ登录";
        public const string ExitLoginConfirm = "确定要退出登录吗？";
        public const string PlzLoginFirst = "请先登录";
        public const string MaxIcon = "pack://application:,,,/JalbeFen;component/Resources/Images/max.png";
        public const string MaxIconMouseOver = "pack://application:,,,/JalbeFen;component/Resources/Images/max-over.png";
        public const string RestoreIcon = "pack://application:,,,/JalbeFen;component/Resources/Images/restore.png";
        public const string RestoreIconMouseOver = "pack://application:,,,/JalbeFen;component/Resources/Images/restore-over.png";
    }
}
