/*
 * Routes actions to the UI thread through a swappable executor. Until InitializeWithDispatcher
 * runs, actions run inline. It must be called on the UI thread because it captures that thread's
 * dispatcher; after that, calls from other threads are queued asynchronously.
 */
using System;
using System.Windows.Threading;

namespace JalbeFen.MVVM
{
    /// <summary>
    /// 上下文调度: ui线程调度器  
    /// </summary>
    public static class Execute
    {
        static Action<Action> executor = action => action();  

        public static void InitializeWithDispatcher()
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            executor = action =>
            {
                if (dispatcher.CheckAccess()) 
                    action();
                else 
                    dispatcher.BeginInvoke(action);
            };
        }

        /// <summary>
        /// 扩展方法：在UI线程上执行
        /// </summary>
        public static void OnUIThread(this Action action)
        {
            executor(action);
        }
    }
}
