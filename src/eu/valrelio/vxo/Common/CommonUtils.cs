/*
 * Gathers static helpers for paths, arrays, strings and Base64, and for checking whether a file is
 * locked or the add-in is registered for all users. The static constructor runs before any member
 * is first used. It reads the version range from the ini file under the common application data
 * folder and copies the result into both Version and this class's fields. IniValue and
 * StoreIniValue open that same ini path on every call, so nothing is cached between reads.
 */
using eu.valrelio.vxo.Common;
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace eu.valrelio.vxo.Common
{
    public static class CommonUtils
    {
        public static string AppMinVersion;

        public static string AppMaxVersion;

        /// <summary>
        /// Ini values that are not blank overwrite Version's static fields, so every later reader
        /// of Version sees the ini values, not only CommonUtils.
        /// </summary>
        static CommonUtils()
        {
            string min = IniValue(AppConsts.iniSectionNameVersionInfo, AppConsts.iniParamNameMinVersion);
            if (!string.IsNullOrWhiteSpace(min))
            {
                Version.minVersion = min;
            }
            string max = IniValue(AppConsts.iniSectionNameVersionInfo, AppConsts.iniParamNameMaxVersion);
            if (!string.IsNullOrWhiteSpace(max))
            {
                Version.maxVersion = max;
            }
            // Both fields are copied once, so a later change to Version is not reflected here.
            AppMinVersion = Version.minVersion;
            AppMaxVersion = Version.maxVersion;
        }

        /// <summary>
        /// Get the byte array from given array starting from the index
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            // Array.Copy throws if index plus length runs past the end of data; a length of zero
            // gives an empty array.
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        public static T[] AddToArray<T>(T[] data, T obj)

        {
            // If both are null the result is null, and if only data is null the result is a
            // one-element array. A non-null data with a null obj still grows by one slot holding
            // null. The input array is never changed; a new array of length n+1 is built.
            if(null == data && null == obj) return null;
            if(null == data && null != obj )return new T[] {obj};
           int n = data.Length;
            T[] result = new T[n+1];
            for (int i = 0; i < n; i++)
            {
                result[i] = data[i];
            }
            result[n] = obj;
            return result;
        }

        public static  string ByteArrayToString(byte[] ba)
        {
            string hex = BitConverter.ToString(ba);
            hex = hex.Replace("-", "");
            // The last four hex digits, which are the final two bytes, are dropped. Input shorter
            // than two bytes makes length zero or negative, so the result is empty.
            int length = hex.Length - 4;
            int increaseSize = 2;
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < length; i = i + increaseSize)
            {
                // Only bytes at even positions become characters. For bytes 41 00 42 00 00 00 the
                // hex is "410042000000" and length is 8. Steps i=0 and i=4 append 0x41 and 0x42,
                // giving "AB".
                if (i / increaseSize % 2 == 0)
                {
                    str.Append((char)int.Parse(hex.Substring(i, increaseSize), System.Globalization.NumberStyles.HexNumber));
                }
            }
            return str.ToString();
        }

        public static string UserHomeDir()
        {
            string parent = Directory.GetParent(
                                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;

            // From a roaming folder such as C:\Users\<user>\AppData\Roaming, the first parent is
            // AppData. On major version 6 or higher a second step up reaches the user's profile
            // folder.
            if (Environment.OSVersion.Version.Major >= 6) // windows vista+
            {
                parent = Directory.GetParent(parent).FullName;
            }

            return parent + Path.DirectorySeparatorChar;
        }


        public static string UserAppDataDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar;        
        }

        public static string ApplicationDir()
        {
            // The result ends with a separator, so callers append a file name directly, as
            // IniValue does with the ini file name.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                                                AppConsts.OrganisationName,
                                                                                AppConsts.ApplicationName) + Path.DirectorySeparatorChar;
        }
        public static string IniValue(string section, string key)
        {
            // A missing file, section or key yields an empty string, because the default passed to
            // the profile API is "".
            IniFile venta_addinini = new IniFile(ApplicationDir() + AppConsts.iniFileName);
            return venta_addinini.IniReadValue(section, key);
        }

        public static void StoreIniValue(string section, string key, string value)
        {
            IniFile venta_addinini = new IniFile(ApplicationDir() + AppConsts.iniFileName);
            venta_addinini.IniWriteValue(section, key, value);
        }
        public static string UserDocumentsDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar;
        }

        public static string FilenameForMSGFile(string filenamePattern,string ext)
        {
            // The pattern is a DateTime format string applied to the local time. Two calls with
            // the same pattern within the pattern's smallest unit produce the same path.
            return Path.GetTempPath() + DateTime.Now.ToString(filenamePattern, CultureInfo.InvariantCulture) + "." + ext;
        }

        /// <summary>
        /// This is an implementation of org.apache.commons.lang.StringUtils.lastIndexOfAny method
        /// </summary>
        /// <param name="str"></param>
        /// <param name="searchStrs"></param>
        /// <returns></returns>
        public static int lastIndexOfAny(string str, string[] searchStrs)
        {
            // apache.commons.StringUtils.lastIndexOfAny
            if (str == null || searchStrs == null)
            {
                return -1;
            }
            int sz = searchStrs.Length;
            int ret = -1;
            int tmp = 0;
            // Null entries are skipped, and the highest position found wins. For "a/b\c" with
            // {"/", "\"} the matches are at 1 and 3, so the result is 3. If nothing matches, the
            // result stays -1.
            for (int i = 0; i < sz; i++)
            {
                String search = searchStrs[i];
                if (search == null)
                {
                    continue;
                }
                tmp = str.LastIndexOf(search);
                if (tmp > ret)
                {
                    ret = tmp;
                }
            }
            return ret;
        }
        /// <summary>
        /// Check whether the file can be opened for writing
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Boolean IsFileLocked(string path)
        {
            FileStream stream = null;
            try
            {
                // File.OpenWrite creates a missing file, so a path that does not exist gets an
                // empty file and the method reports it unlocked. A missing directory raises an
                // IOException subtype and reports locked. Exceptions that are not IOException,
                // such as access denied, propagate.
                stream = File.OpenWrite(path);
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        public static string FromBase64String(string str)
        {
            if (str is null)
            {
                return null;
            }
            // Padding is added to reach a multiple of four, and the URL-safe '-' and '_' are
            // mapped back to '+' and '/'. A length of 6 gets two '='. A length whose remainder is
            // 1 still fails, and Convert throws FormatException.
            var bytes = Convert.FromBase64String(str.PadRight(str.Length + (4 - str.Length % 4) % 4, '=')
                                     .Replace('-', '+').Replace('_', '/'));
            return Encoding.UTF8.GetString(bytes);
        }

        public static string ToBase64String(string str)
        {
            if (str is null)
            {
                return null;
            }
            // The output uses the standard alphabet with padding, and FromBase64String accepts it
            // unchanged.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
        /// <summary>
        /// Check All User Install or not
        /// </summary>
        /// <returns><c>bool</c></returns>
        public static  bool isAllUserInstall() {
            // The result is true exactly when this key opens under the 32-bit registry view path
            // of HKEY_LOCAL_MACHINE. Nothing inside the key is read.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Office\Outlook\Addins\VentaOutlookAddIn")) {
                return key != null;
            }
        }
    }
}
