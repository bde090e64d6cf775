/*
 * Plain result holder: an integer code, a message and a string payload, all set by the
 * constructor.
 */
namespace JalbeFen.Entity
{
    public class ApiResult
    {
        public int Code { get; set; }
        public string Msg { get; set; }

        public string Data { get; set; }

        public ApiResult(int code, string msg, string data)
        {
            Code = code;
            Msg = msg;
            Data = data;
        }

    }
}
