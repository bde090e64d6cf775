/*
 * Plain title-and-status holder whose changes raise no property notifications.
 */
namespace JalbeFen.MVVM
{
    public class ArticleViewModel
    {
        public string Title { get; set; }
        public string Status { get; set; }
    }
}
