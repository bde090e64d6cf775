/*
 * Reads hardware identifiers through WMI: the constructor queries processor id, system type and
 * total memory once, while GetSystemDiskNo queries the system drive's volume serial number on
 * every call. All of them go through Query, which returns the first non-null value of the
 * requested property, trimmed, or "unknown" when the query throws or yields no value.
 */
using System;
using System.Management;

namespace YiArticle.Tools
{
    /// <summary>
    /// 本机硬件信息（WMI），用于生成机器码；读不到的项返回 "unknown"
    /// </summary>
    public class Computer
    {
        private const string Unknown = "unknown";

        public string CpuID { get; private set; }
        public string SystemType { get; private set; }
        /// <summary>
        /// WMI reports this as a byte count, stored here as text.
        /// </summary>
        public string TotalPhysicalMemory { get; private set; }

        public Computer()
        {
            CpuID = Query("SELECT ProcessorId FROM Win32_Processor", "ProcessorId");
            SystemType = Query("SELECT SystemType FROM Win32_ComputerSystem", "SystemType");
            TotalPhysicalMemory = Query("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem", "TotalPhysicalMemory");
        }

        /// <summary>
        /// 系统盘的卷序列号
        /// </summary>
        public string GetSystemDiskNo()
        {
            string drive = Unknown;
            try
            {
                // The system folder path starts with its drive, so the first two characters give
                // the DeviceID form, e.g. C:\Windows\system32 gives C:.
                drive = Environment.GetFolderPath(Environment.SpecialFolder.System).Substring(0, 2);
            }
            catch
            {
            }
            // If the path could not be read, the query asks for DeviceID 'unknown', which matches
            // no disk, so the result is "unknown" as well.
            return Query("SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DeviceID='" + drive + "'", "VolumeSerialNumber");
        }

        private static string Query(string wql, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wql))
                {
                    // Only the first object with a non-null value counts; later matches are
                    // ignored.
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        object value = mo[property];
                        if (value != null)
                        {
                            return value.ToString().Trim();
                        }
                    }
                }
            }
            catch
            {
            }
            return Unknown;
        }
    }
}
