/*
 * Holds one process-wide static login flag, false until some code sets it.
 */
namespace JalbeFen.MVVM
{
    public class Auth
    {
        public static bool Login;
    }
}
