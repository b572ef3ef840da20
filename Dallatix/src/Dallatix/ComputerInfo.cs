/*
 * Collects hardware identifiers through WMI queries and combines them into a JSON-like string or a
 * short key. GetSearchResult runs a select over a WMI class and returns the value of the first
 * property whose name contains a given fragment. The CPUID, DiskID and MotherboardID properties
 * each call it with a fixed class and fragment. Info first has SetWinService.StartService get the
 * WMI service running, while GenKey queries directly. Failed lookups are logged and yield empty
 * strings.
 */
using DallaTix.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace DallaTix
{
    /// <summary>
    /// 硬件信息
    /// </summary>
    public static class ComputerInfo
    {
        /// <summary>
        /// 机器名
        /// </summary>
        private static string MachineName
        {
            get
            {
                string v = string.Empty;
                try
                {
                    // If reading the machine name throws, the error is logged and an empty string
                    // is returned.
                    v = Environment.MachineName;
                }
                catch(Exception ex)
                {
                    LogUtility.LogError(ex.Message);
                }
                return v;
            }
        }
        /// <summary>
        /// 在WMI的属性中根据索引查询
        /// </summary>
        /// <param name="keyName">属性名称</param>
        /// <param name="searchName">查询二级属性值的索引</param>
        /// <returns></returns>
        private static string GetSearchResult(string keyName, string searchName)
        {
            string symbol = string.Empty; ;
            searchName = searchName.ToLower();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + keyName);
            try
            {
                foreach (var obj in searcher.Get())
                {
                    foreach (PropertyData p in obj.Properties)
                    {
                        // Matching ignores case and works by substring, e.g. "serialnum" matches a
                        // property named SerialNumber; the first match ends the search of this
                        // object.
                        if (p.Name.ToLower().IndexOf(searchName) != -1)
                        {
                            // A matched property with a null value throws here; the catch below
                            // logs the error and the result stays empty.
                            symbol = p.Value.ToString();
                            break;
                        }
                    }
                    // Stops at the first object that yields a non-empty value, so with several
                    // disks or processors only one is reported.
                    if (!string.IsNullOrEmpty(symbol))
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex.Message);
            }
            if (string.IsNullOrEmpty(symbol))
            {
                LogUtility.LogError(string.Format("ComputerInfo类的GetSearchResult方法未能获取{0}的信息",DallaTix.App_Code.Utility.GetNameByKey(keyName)));
            }
            return symbol;
        }
        /// <summary>
        /// CPUID
        /// </summary>
        private static string CPUID
        {
            get
            {
                return GetSearchResult("Win32_Processor", "ProcessorId");
            }
        }
        /// <summary>
        /// 硬盘ID
        /// </summary>
        private static string DiskID
        {
            get
            { 
                return GetSearchResult("Win32_DiskDrive", "serialnum");
            }
        }
        /// <summary>
        /// 主板ID
        /// </summary>
        private static string MotherboardID
        {
            get
            {
                return GetSearchResult("Win32_BaseBoard", "product");
            }
        }
        /// <summary>
        /// 获取信息
        /// </summary>
        public static string Info
        {
            get
            {
                if (SetWinService.StartService())
                {
                    string r = string.Format("\"cpuid\":\"{0}\",\"hdid\":\"{1}\",\"boardid\":\"{2}\",\"netname\":\"{3}\"", CPUID, DiskID, MotherboardID, MachineName);
                    List<char> _list = new List<char>();
                    foreach (char item in r)
                    {
                        //10 回车 9 Tab 空格 32
                        if (item > 32 && item < 123)
                        {
                            _list.Add(item);
                        }
                    }
                    // Braces are added after filtering because the filter would remove them,
                    // giving e.g. {"cpuid":"...","hdid":"...","boardid":"...","netname":"..."}.
                    r = string.Format("{{{0}}}", new string(_list.ToArray()));
                    LogUtility.LogError(r);
                    return r;
                }
                else
                {
                    // Without a running WMI service no query is made, and the result is an empty
                    // string.
                    return string.Empty;
                }
            }
        }

        public static string GenKey()
        {
            // Builds an 8-character key from 3 characters of the machine name, 3 of the CPU ID and
            // 2 of the disk ID.
            string r = MachineName;
            string retval = "";
            // The test is strictly greater-than, so a name of exactly 3 characters such as "ABC"
            // yields "000", while "ABCD" yields "ABC"; an empty value also yields zeros.
            if (r.Length > 3)
            {
                retval += r.Substring(0, 3);
            }
            else
            {
                retval += "000";
            }
            r= CPUID;
            if (r.Length > 3)
            {
                retval += r.Substring(0, 3);
            }
            else
            {
                retval += "000";
            }
            r = DiskID;
            if (r.Length > 2)
            {
                retval += r.Substring(0, 2);
            }
            else
            {
                retval += "00";
            }
            return retval;
        }
    }
}
