// 代用服务器：代替厂商的服务器（登录注册、授权、文章检测、购买页），不是真正的服务。
// 只在内存中保存状态，不发短信，不收费，不发放检测次数或激活码。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using JalbeFen.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JalbeFen.Stubs
{
    public class ApiServer : IDisposable
    {
        public const string DefaultPrefix = "http://localhost:8017/";

        /// <summary>
        /// 代用服务器的 RSA 私钥（2048 位，.NET XML 格式）。客户端（LicenseManager.PublicKey）持有它的公钥部分，用来加密请求。
        /// </summary>
        public const string PrivateKey =
            "<RSAKeyValue><Modulus>oBowv+GaqYtkStA9WJWAKzNreY+hLmDfnFd3PLk2vbvS8xhocq4UFr2ir/vP81sHknDlniV7VebnAYg5BcB3Ul4XUFsRoeX85CJU4OARmUGmzWzTAAF5lrv4SOX/5hVr55U+EmUeW/LGkFCkv5QoyCInR5MydmMzlvPT9h2GFyq0LEGxNbNiU8kzHJiEknEMI5nDybhoTA0Vqmuc2lHhj/F+/mz4jwTjjcAeeWTO0hxp7M4meFDoFepnBt14A8U75u/d9O6iC1WcjcW9dXBpYL5uZh27u9P7WKjV3xPjieyjzHSYbjPtAFB/zgyV4ksZvwL53pImPhcD+8tqVlt6lw==</Modulus><Exponent>AQAB</Exponent>"
            + "<P>1cJz1ovFZjrBBbbSSeTyC9ygupYPctHVP1y0YIrPu8bnDR/RxhQzqbjTJhRLCR5xfyZOOodcD12qHopSOV1I/nIl8yzlPS/0gCadAiwZeTp1sCFpudS7WJ4HTXOIS4TlF//u9XI/MRcP2Z+CkSmjhZnFyqe2Md421o+NHZrseHk=</P>"
            + "<Q>v71au++2xMDhapkSPh/dCbjaSUKkgkhOnCZaCRA67QO6s+r424nX0wk7rSoiWVWeI9JrioVr9Htn3BYFroxe8XtlB4/m7i5hUNqazpu+4vsARnqGDqtrXUY3DuW77JVGqYoEO9N7N4Rex7PJg5dfTrnDgpbBkUlmvKAGY5JH548=</Q>"
            + "<DP>i3V65712wxSP++9j0Ov6cny1rCXc3FdD3jvYPqgxkVvaQDjDPozNi+xWbaCNt9xRxdey8AKBsFC2fYhWzrAqwD6uvbFLuhjAVp9ajiFBWVMnlwqllKTSuaUYNJKsmECSyo6iUyX/TkKyh5PGtnhJBA/n+Chk+LH2axNqyKbbolk=</DP>"
            + "<DQ>DyqrQrJzgpy/N+9jwgZDNcGpgqIC4UtW7IMcHBtsjdL9sb2kcbk1mTvhvJDYprhfCfZbC1oCcBRS4tXbHTN9TxyzoSWA3tZMXFjuZelr8AhqvShz8jUdCQPE1yjU9KHaNQ71xsWzuXB/Dszp477ViySmkm3aYeOsfL8rwjSP+4E=</DQ>"
            + "<InverseQ>ekIfM4bsIC02QD1BKVAr/udPkv9lVSRQXD1qTE6XoiDCkREla+qEYlS7VDj02G160nkqepBNNuViRVB211uJ/EQDcxsgY3X19aBoojcqMOfHp7fT+5Plp5ggJEXRlwKH7E814jbXB7A/EXecEo9WrPTfuVhUuh6F+CnfzKhe5YQ=</InverseQ>"
            + "<D>QQRx0LK3QuwTJhisGQnZe3HNzxeHjtSTaqPQje3vb5zTnZpHbG8KRHPtmgcqm3rXt942OYOiMy/qlyIxegb/zgjc8eqR3gwOp7zTeGE2dGUHbrwncgSnUpHyUfRpeBAx+mGOzByZeCC/B4NgbFaoOyI3jmcWIqLFpCNP7E5wEn7F8KVtkJT02k0fZc8gHIpuHKgbLa8vctDyp2K/eY6cXPC1xLekFAdMeiL9WKx7KzSIJT4Tk/6LJbSETRwneZt1K4oPhk/knvvgNyu5toOdsXqj/wyrDwyePJky0acUyXTszbJMaND0dZ2OYo5Dwnbdjjhi5L/ihpF5v81i2C4DqQ==</D></RSAKeyValue>";

        private const int Failure = 0;
        private static readonly string[] AccountActions = { "smsValidateCode", "register", "login", "smsValidateCodeRecover", "mobileRegistered", "recover" };
        private static readonly Dictionary<string, string> CheckFields = new Dictionary<string, string>
        {
            { "checkRisk", "RiskCheck" }, { "analysisTitle", "TitleAnalysis" }, { "extractTag", "LabelExtract" }, { "checkOriginality", "OriginalAnalysis" }
        };
        private const string DateFormat = "yyyy-MM-dd HH:mm";

        private readonly HttpListener listener = new HttpListener();
        private readonly TextWriter log;
        private readonly RSA rsa = RSA.Create();
        private readonly ArticleChecks checks = new ArticleChecks();
        private readonly object sync = new object();
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, string> userNames = new Dictionary<string, string>();
        private readonly Dictionary<string, long> ids = new Dictionary<string, long>();
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private long lastId = 10000;
        private Task loop;

        public ApiServer(string prefix, TextWriter log)
        {
            this.log = TextWriter.Synchronized(log ?? TextWriter.Null);
            rsa.FromXmlString(PrivateKey);
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            loop = Task.Run(Serve);
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            if (loop != null)
            {
                loop.Wait(2000);
            }
        }

        public void Dispose()
        {
            Stop();
            listener.Close();
            rsa.Dispose();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    break; // 已停止
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Length > 1 ? request.Url.AbsolutePath.TrimEnd('/') : "/";
            (int Status, string Body) answer;
            try
            {
                answer = Route(request.HttpMethod, path, request);
            }
            catch (Exception ex)
            {
                log.WriteLine("出错 " + path + ": " + ex.Message);
                answer = (500, "服务器出错");
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer.Body);
                context.Response.StatusCode = answer.Status;
                context.Response.ContentType = (path == "/purchase" ? "text/html" : "text/plain") + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.OutputStream.Close();
            }
            catch (Exception ex)
            {
                log.WriteLine("无法应答 " + path + ": " + ex.Message);
            }
            log.WriteLine(request.HttpMethod + " " + path + " -> " + answer.Status);
        }

        private (int, string) Route(string method, string path, HttpListenerRequest request)
        {
            if (method == "GET" && path == "/purchase")
            {
                return (200, PurchasePage(request.QueryString["appCode"], request.QueryString["mobileNo"]));
            }
            if (method != "POST")
            {
                return (404, "未找到");
            }
            if (path == "/api/user/validate" || path == "/api/user/validateByMobileNo")
            {
                return (403, ""); // 授权一律拒绝，空应答
            }
            string action = path.Substring(path.LastIndexOf('/') + 1);
            if (path.StartsWith("/api/user/") && Array.IndexOf(AccountActions, action) >= 0)
            {
                return Account(action, request);
            }
            if (path.StartsWith("/api/article/") && CheckFields.ContainsKey(action))
            {
                return Check(action, request);
            }
            return (404, "未找到");
        }

        // ---------- 账号 ----------

        private (int, string) Account(string action, HttpListenerRequest request)
        {
            string json;
            string aesKey;
            if (!TryDecrypt(request, "paramString", "paramAESKey", out json, out aesKey))
            {
                return (400, "请求无法解读");
            }
            User user = JsonConvert.DeserializeObject<User>(json) ?? new User();
            string answer = JsonConvert.SerializeObject(AccountAnswer(action, user), new IsoDateTimeConverter { DateTimeFormat = DateFormat });
            return (200, AesEncrypt(HttpUtility.UrlEncode(answer), aesKey));
        }

        private User AccountAnswer(string action, User request)
        {
            string mobile = (request.MobileNo ?? "").Trim();
            string password = request.Password ?? "";
            string code = (request.ValidateCode ?? "").Trim();
            lock (sync)
            {
                bool registered = passwords.ContainsKey(mobile);
                if (mobile.Length == 0)
                {
                    return Reply(mobile, Failure, "请输入手机号码", "");
                }
                if (action == "mobileRegistered")
                {
                    return registered ? Reply(mobile, 1, "手机号已注册", "") : Reply(mobile, Failure, "手机号未注册", "");
                }
                if (action == "login")
                {
                    bool ok = registered && passwords[mobile] == password;
                    return ok ? Reply(mobile, 1, "登录成功", password) : Reply(mobile, Failure, "手机号或密码错误", "");
                }
                bool forRegister = action == "smsValidateCode" || action == "register";
                if (forRegister && registered)
                {
                    return Reply(mobile, Failure, "该手机号已注册", "");
                }
                if (!forRegister && !registered)
                {
                    return Reply(mobile, Failure, "手机号码不存在", "");
                }
                string kind = (forRegister ? "register:" : "recover:") + mobile;
                if (action == "smsValidateCode" || action == "smsValidateCodeRecover")
                {
                    codes[kind] = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                    log.WriteLine("确认码 " + mobile + ": " + codes[kind]);
                    return Reply(mobile, 1, "确认码已发送", "");
                }
                string expected;
                if (code.Length == 0 || !codes.TryGetValue(kind, out expected) || expected != code)
                {
                    return Reply(mobile, Failure, "确认码错误", "");
                }
                if (password.Length == 0)
                {
                    return Reply(mobile, Failure, "请输入密码", "");
                }
                codes.Remove(kind);
                passwords[mobile] = password;
                if (forRegister)
                {
                    userNames[mobile] = string.IsNullOrWhiteSpace(request.UserName) ? mobile : request.UserName.Trim();
                    return Reply(mobile, 1, "注册成功", password);
                }
                return Reply(mobile, 1, "密码已重置，请用新密码登录", password);
            }
        }

        /// <summary>
        /// 应答的用户：一律未付费，没有检测次数。调用时已持有 sync。
        /// </summary>
        private User Reply(string mobile, int code, string msg, string password)
        {
            long id;
            if (!ids.TryGetValue(mobile, out id))
            {
                id = ++lastId;
                ids[mobile] = id;
            }
            string userName;
            DateTime now = DateTime.Now;
            return new User
            {
                Id = id,
                MobileNo = mobile,
                UserName = userNames.TryGetValue(mobile, out userName) ? userName : mobile,
                Password = password,
                IsActive = "0",
                IsRegistered = "1",
                TotalCheckTimes = 0,
                LeftCheckTimes = 0,
                VipTypeName = "未付费",
                ExpireDate = now,
                LastValidateTime = now,
                EntryTime = now,
                RememberExpire = now,
                ApiResult = new ApiResult(code, msg, "")
            };
        }

        // ---------- 文章检测 ----------

        private (int, string) Check(string action, HttpListenerRequest request)
        {
            string json;
            string aesKey;
            if (!TryDecrypt(request, "bodyData", "data", out json, out aesKey))
            {
                return (400, "请求无法解读");
            }
            ArticleJson article = JsonConvert.DeserializeObject<ArticleJson>(json) ?? new ArticleJson();
            string title = article.Title ?? "";
            string content = article.Content ?? "";
            JObject result;
            switch (action)
            {
                case "checkRisk": result = checks.CheckRisk(title, content); break;
                case "analysisTitle": result = checks.AnalysisTitle(title, content); break;
                case "extractTag": result = checks.ExtractTag(title, content); break;
                default: result = checks.CheckOriginality(title, content, article.MobileNo ?? ""); break;
            }
            JObject answer = new JObject();
            answer["Id"] = article.Id;
            answer["Title"] = article.Title;
            answer[CheckFields[action]] = result.ToString(Formatting.None);
            return (200, AesEncrypt(answer.ToString(Formatting.None), aesKey));
        }

        // ---------- 购买页 ----------

        private static string PurchasePage(string appCode, string mobileNo)
        {
            string mobile = HttpUtility.HtmlEncode(string.IsNullOrEmpty(mobileNo) ? "（未登录）" : mobileNo);
            return "<!DOCTYPE html>\n<html lang=\"zh-CN\"><head><meta charset=\"utf-8\"><title>购买</title></head>\n<body>\n"
                + "<h1>账号状态</h1>\n"
                + "<p>账号 " + mobile + " 未付费。</p>\n"
                + "<p>应用代码：" + HttpUtility.HtmlEncode(appCode ?? "") + "</p>\n"
                + "<p>这是代用服务器的页面，不提供任何付款方式。</p>\n"
                + "</body></html>\n";
        }

        // ---------- 加解密 ----------

        /// <summary>
        /// 读表单，用私钥解出 JSON 和客户端的 AES 密钥；无法解读时返回 false
        /// </summary>
        private bool TryDecrypt(HttpListenerRequest request, string bodyField, string keyField, out string json, out string aesKey)
        {
            json = null;
            aesKey = null;
            try
            {
                NameValueCollection form;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8);
                }
                aesKey = RsaDecrypt(form[keyField]);
                json = RsaDecrypt(form[bodyField]);
                if (Encoding.UTF8.GetByteCount(aesKey) != 32)
                {
                    throw new FormatException("AES 密钥长度不对");
                }
                JToken.Parse(json);
                return true;
            }
            catch (Exception ex)
            {
                log.WriteLine("无法解读的请求: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Base64 的 RSA 分块密文（每块 256 字节，PKCS#1 v1.5）解密为 UTF-8 文本
        /// </summary>
        private string RsaDecrypt(string base64)
        {
            byte[] data = Convert.FromBase64String(base64 ?? "");
            int block = rsa.KeySize / 8;
            if (data.Length == 0 || data.Length % block != 0)
            {
                throw new FormatException("密文长度不对");
            }
            using (MemoryStream plain = new MemoryStream())
            {
                for (int offset = 0; offset < data.Length; offset += block)
                {
                    plain.Write(rsa.Decrypt(data.AsSpan(offset, block).ToArray(), RSAEncryptionPadding.Pkcs1));
                }
                return Encoding.UTF8.GetString(plain.ToArray());
            }
        }

        /// <summary>
        /// Base64(IV + AES-256-CBC-PKCS7 密文)，密钥为客户端 AES 密钥的 UTF-8 字节
        /// </summary>
        private static string AesEncrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                byte[] iv = RandomNumberGenerator.GetBytes(16);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7);
                byte[] all = new byte[iv.Length + cipher.Length];
                Buffer.BlockCopy(iv, 0, all, 0, iv.Length);
                Buffer.BlockCopy(cipher, 0, all, iv.Length, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }
    }
}
