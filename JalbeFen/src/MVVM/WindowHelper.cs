/*
 * Shared static navigation delegate, null until some code assigns it.
 */
using System;

namespace JalbeFen.MVVM
{
    public class WindowHelper
    {
        /// <summary>
        /// 跳转到首页
        /// </summary>
        public static Action ShowPageHome;
    }
}
