/*
 * Registry access relative to the SubKey property. Writing and the existence check always work
 * under HKEY_CURRENT_USER, CreateSubKey works under the hive chosen by RegDomain, and
 * ReadRegeditKey takes its own path and hive and does not use SubKey at all.
 */
using Microsoft.Win32;

namespace YiArticle.Tools
{
    public enum RegDomain
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS,
        HKEY_CURRENT_CONFIG
    }

    public enum RegValueKind
    {
        String,
        ExpandString,
        Binary,
        DWord,
        MultiString,
        QWord
    }

    /// <summary>
    /// 注册表读写，SubKey 为操作的项路径
    /// </summary>
    public class WinRegister
    {
        public string SubKey { get; set; }

        /// <summary>
        /// 在 HKEY_CURRENT_USER\SubKey 下写入值，项不存在时创建
        /// </summary>
        public void WriteRegeditKey(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKey))
            {
                // A string value is stored as REG_SZ, replacing any existing value of the same
                // name.
                key.SetValue(name, value);
            }
        }

        public object ReadRegeditKey(string name, string subKey, RegDomain domain)
        {
            using (RegistryKey key = Root(domain).OpenSubKey(subKey))
            {
                // A missing key gives null instead of an exception, and GetValue also gives null
                // for a missing value name.
                return key == null ? null : key.GetValue(name);
            }
        }

        public bool IsSubKeyExist(string name)
        {
            // Tests SubKey\name, e.g. SubKey A\B and name C check HKEY_CURRENT_USER\A\B\C.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKey + "\\" + name))
            {
                return key != null;
            }
        }

        public void CreateSubKey(string name, RegDomain domain)
        {
            // CreateSubKey opens the key when it already exists, so repeated calls leave a single
            // key; the returned handle is disposed at once. Creating keys under HKEY_LOCAL_MACHINE
            // or HKEY_CLASSES_ROOT usually needs administrator rights.
            Root(domain).CreateSubKey(SubKey + "\\" + name).Dispose();
        }

        /// <summary>
        /// HKEY_CURRENT_USER and any value outside the listed cases fall to the default branch and
        /// resolve to the current-user hive.
        /// </summary>
        private static RegistryKey Root(RegDomain domain)
        {
            switch (domain)
            {
                case RegDomain.HKEY_CLASSES_ROOT: return Registry.ClassesRoot;
                case RegDomain.HKEY_LOCAL_MACHINE: return Registry.LocalMachine;
                case RegDomain.HKEY_USERS: return Registry.Users;
                case RegDomain.HKEY_CURRENT_CONFIG: return Registry.CurrentConfig;
                default: return Registry.CurrentUser;
            }
        }
    }
}
