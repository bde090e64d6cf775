/*
 * Defines the five check-status texts shown for an article, each with a matching PictureFullPath
 * constant pointing at its status image. The images are pack URIs into the JalbeFen assembly's
 * Images folder, so each file must be built into that assembly as a resource; the
 * service-exception image is the only JPEG.
 */
namespace JalbeFen.Entity
{
    /// <summary>
    /// 文章检测状态及其状态图片
    /// </summary>
    public static class EntityVariables
    {
        public const string Normal = "正常";
        public const string Violation = "违规";
        public const string NoCheck = "待审核";
        public const string Checking = "检测中";
        public const string ServiceException = "服务异常";

        public const string NormalPictureFullPath = "pack://application:,,,/JalbeFen;component/Images/loading.gif";
        public const string ViolationPictureFullPath = "pack://application:,,,/JalbeFen;component/Images/wv2.gif";
        public const string NoCheckPictureFullPath = "pack://application:,,,/JalbeFen;component/Images/nv2.gif";
        public const string CheckingPictureFullPath = "pack://application:,,,/JalbeFen;component/Images/jcz2.gif";
        public const string ServiceExceptionPictureFullPath = "pack://application:,,,/JalbeFen;component/Images/fwyc.jpeg";
    }
}
