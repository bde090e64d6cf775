// 代用服务器：代替厂商的服务器（登录注册、授权、文章检测、购买页），不是真正的服务。
using System;
using System.Net;
using System.Threading;

namespace JalbeFen.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : ApiServer.DefaultPrefix;
            using (ApiServer server = new ApiServer(prefix, Console.Out))
            {
                try
                {
                    server.Start();
                }
                catch (HttpListenerException ex)
                {
                    Console.Error.WriteLine("无法监听 " + prefix + "：" + ex.Message);
                    return 1;
                }
                Console.WriteLine("JalbeFen 代用服务器：代替厂商的服务器（登录注册、授权、文章检测、购买页），不是真正的服务。");
                Console.WriteLine("监听 " + prefix + " ，按 Enter 或 Ctrl+C 停止。");

                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Thread reader = new Thread(() =>
                {
                    // 没有控制台输入（后台运行）时 ReadLine 立即返回 null，此时只等 Ctrl+C
                    if (Console.In.ReadLine() != null)
                    {
                        stop.Set();
                    }
                });
                reader.IsBackground = true;
                reader.Start();

                stop.Wait();
                Console.WriteLine("已停止。");
            }
            return 0;
        }
    }
}
