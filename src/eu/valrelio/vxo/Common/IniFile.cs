/*
 * Wraps the Windows profile-string API to read and write single keys in one ini file, whose path
 * is fixed at construction. The path is stored in a public field and can be changed afterwards.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace eu.valrelio.vxo.Common
{
    public class IniFile
    {
        public string path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // Values are read into a 255-character buffer, so longer values are cut off. A missing
            // key gives an empty string.
            StringBuilder buffer = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", buffer, 255, this.path);
            return buffer.ToString();

        }
    }
}
