/*
 * Reads single values from an INI file by plain string parsing. Each call rereads the whole file,
 * tracks the latest [section] header and returns the first matching key=value line in that
 * section. Section and key are compared without regard to case.
 */
using System;
using System.IO;

namespace DataAccess
{
    /// <summary>
    /// 读取INI配置文件，以托管代码解析，不调用kernel32
    /// </summary>
    public class ReadIniFile
    {
        //INI文件路径
        private string path;

        public ReadIniFile(string iniPath)
        {
            path = iniPath;
        }

        /// <summary>
        /// 读取[section]节中key的值，找不到时返回空字符串
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            string currentSection = "";

            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // "[ Db ]" gives section "Db". Lines before any header count as section "".
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }

                int index = line.IndexOf('=');
                if (index > 0 && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first '=' splits the line, so "Pwd = a=b" gives "a=b".
                    return line.Substring(index + 1).Trim();
                }
            }

            return "";
        }
    }
}
