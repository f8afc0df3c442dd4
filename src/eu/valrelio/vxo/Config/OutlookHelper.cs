using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using log4net;
using System.Diagnostics;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo;
using System.Runtime.InteropServices;
using Redemption;

namespace eu.valrelio.vxo.Config
{
    /**
     * Provides methods to check whether the Outlook-Helper-DLL is valid.
     * If not registers correct dll version and checks again.
     */
    public class OutlookHelper
    {
        /**
         * Logging...
         */
        private static readonly ILog logger = LogManager.GetLogger("Config");

        private const string REDEMPTION_5_0 = "5.0";

        #region OutlookHelper-Test
        /**
	     * Reads the registered OutlookHelper-DLL versions from the registry.
	     * 
	     * @return the registered versions, or <code>null</code> if none are registered.
	     */
        public static List<string> getHelperVersionsFromRegistry()
        {
            // Try to determine version from registry
            RegistryKey typeLibKey = Registry
                    .ClassesRoot
                    .OpenSubKey("typelib\\" + REGKEY_REDEMPTION_OLD);
            // Returns null when the type library key is absent; the caller treats null and an
            // empty list alike.
            if (typeLibKey == null)
            {
                return null;
            }

            // Subkey names are the registered version strings, such as 5.20.
            string[] subKeyNames = typeLibKey.GetSubKeyNames();
            typeLibKey.Close();

            return new List<string>(subKeyNames);
        }

        /**
     * Checks whether client has installed an OutlookHelper-AddIn and whether active user has enough rights.
     * 
     * @param pathToLibs
     *            a path were Outlook-Helper-Dll could be provided, if needed. May be <code>null</code>.
     * @return true, if OutlookHelper-DLL is installed and configured correctly.
     */
        public static Boolean checkOutlookHelper(String pathToLibs)
        {
            /* Determine OS Architecture */
            RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            RegistryKey environment = hklm.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment");
            String osProcessorArchitecture = (String)environment.GetValue("PROCESSOR_ARCHITECTURE");
            environment.Close();

            // Any value other than AMD64 counts as x86. osArch is read later by the architecture
            // check, the Office lookup and getDllPath, so this method must run before them.
            osArch = "AMD64".Equals(osProcessorArchitecture) ? X64 : X86;
            if (logger.IsInfoEnabled)
            {
                logger.Info("OS processor architecture: " + (X86.Equals(osArch) ? X86 : "x64 (" + osProcessorArchitecture + ")"));
            }

            /* Check current Helper versions */
            bool configuredVersionRegistered = false;
            
            // Try to determine version from registry
            List<String> currentVersions = getHelperVersionsFromRegistry();
            if (currentVersions != null && currentVersions.Count > 0)
            {
                if (currentVersions.Contains(Consts.ConfiguredOutlookHelperVersion))
                {
                    configuredVersionRegistered = true;
                }

                if (logger.IsDebugEnabled)
                {
                    logger.Debug("OutlookHelper-DLL Version(s) [" + string.Join(",", currentVersions) + "] currently registered.");
                }

                // Deregister all registered versions
                configuredVersionRegistered = false;

                int versionsToDereg = currentVersions.Count;
                int versionsDereged = 0;

                // Every registered version, including the configured one, is unregistered, so the
                // flag stays false and loading below always runs.
                foreach (string registeredVersion in currentVersions)
                {
                    // Test whether architecture of registration an the current system architectures are matching 
                    // -> only for versions >= 5.0
                    bool otherArchRegistered = false;
                    // This is a string comparison, not a numeric one: "5.20" >= "5.0" holds
                    // because the characters are compared one by one.
                    if (registeredVersion.CompareTo(REDEMPTION_5_0) >= 0)
                    {
                        otherArchRegistered = checkCurrentVersionArchitecture(registeredVersion, Consts.OutlookHelperName);
                    }

                    // Unregistering needs the file on disk; getDllPath extracts it from resources
                    // if it is absent, under the name for the registered architecture.
                    deregisterOutlookHelper(pathToLibs, registeredVersion, otherArchRegistered);
                    
                    versionsDereged++;
                }

                if (versionsToDereg > versionsDereged)
                {
                    logger.Error("Couldn't unregister Version(s) [" + string.Join(",", currentVersions) + "] -> Check failed.");
                    return false;
                }
            }
            else
            {
                if (logger.IsInfoEnabled)
                {
                    logger.Info("No Version of OutlookHelper-DLL currently registered.");
                }
            }
            
            if (!configuredVersionRegistered)
            {
                registerOutlookHelper(pathToLibs);
            }

            // perform CheckOutlookHelper dll version
            bool result = testOutlookHelper();

            // perform rereg
            if (!result)
            {
                registerOutlookHelper(pathToLibs);
                result = testOutlookHelper();
            }
            
            if (!result)
            {
                String outTxt = "Unknown problem. Check of OutlookHelper-Dll failed.";
                logger.Error(outTxt);
                throw new ConfigException(Consts.MessageID.OURLOOK_HELPER_REGISTRATION_ERROR, outTxt);
            }
            else
            { 
                if (logger.IsInfoEnabled)
                {
                    logger.Info("Registration and Test of OutlookHelper-DLL successfull.");
                }
            }

            return result;
        }

        private static bool checkCurrentVersionArchitecture(string currentVersion, string outlookHelperName)
        {
            // COM type library layout: the version, then locale 0, then the win32 platform key,
            // whose default value is the DLL path. Only the win32 entry is read.
            string win32SubKey = currentVersion + "\\0\\win32";

            RegistryKey currentKey = Registry
                    .ClassesRoot
                    .OpenSubKey("typelib\\" + REGKEY_REDEMPTION_OLD + "\\" + win32SubKey);
            // no architecture registered?!
            if (currentKey == null)
            {
                return false;
            }

            string rawRegisteredDll = (string)currentKey.GetValue(null);
            currentKey.Close();
            // Bitness is inferred from the file name only: a name containing "x64", such as
            // JxoOutlookHelper-x64-520.dll, counts as 64-bit.
            bool registeredX64 = Path.GetFileName(rawRegisteredDll).Contains(X64);
            
            // True when the registered bitness differs from the OS: an x64 DLL on an x86 OS, or an
            // x86 DLL on an x64 OS.
            return (X86.Equals(osArch) && registeredX64) ^ (X64.Equals(osArch) && !registeredX64);
        }

        private static string X86 = "x86";
        private static string X64 = "x64";
        #endregion

        #region OutlookHelper-Registration
        /**
     * Registers OutlookHelper-Dll in the system.
     * 
     * @param pathToLibs
     *            a path were Outlook-Helper-Dll could be provided, if needed. May be <code>null</code>.
     * @throws ConfigException
     *             if no Office architecture could be determined.
     */
        public static void registerOutlookHelper(String pathToLibs)
        {
            /* Determine Office Architecture */
            String officeArch = getInstalledOfficeArchitecture();
            
            // Nothing is written to the registry here; the DLL is located, or extracted, and its
            // path is handed to RedemptionLoader.
            String registerText = "Loading version " + Consts.ConfiguredOutlookHelperVersion + " of OutlookHelper-DLL ";
            if (logger.IsDebugEnabled)
            {
                logger.Debug(registerText + "...");
            }

            // Only the location for the detected Office bitness is set; the other loader location
            // is left untouched.
            if (X86.Equals(officeArch))
            {
                // No architecture is passed, so the name is JxoOutlookHelper-520.dll; the x64
                // branch yields JxoOutlookHelper-x64-520.dll.
                RedemptionLoader.DllLocation32Bit = getDllPath(pathToLibs, Consts.ConfiguredOutlookHelperVersion, false);
            }
            else if (X64.Equals(officeArch))
            {
                RedemptionLoader.DllLocation64Bit = getDllPath(pathToLibs, Consts.ConfiguredOutlookHelperVersion, false, X64);
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug(registerText + "successful.");
            }
        }

        private static string getInstalledOfficeArchitecture()
        {
            /* Determine Office Architecture */
            String officeVersionArch = checkArchitectureOf14PlusVersions();

            string officeArch;

            // A 32-bit OS can only host 32-bit Office. The Office lookup above still runs, so a
            // machine without Office throws even here.
            if (X86.Equals(osArch))
            {
                officeArch = X86;
            }
            else
            {
                // Built from the "version_bitness" string, e.g. "16.0_x64" gives x64; a missing
                // Bitness value gives "16.0_" and so x86.
                officeArch = officeVersionArch.Contains(X64) ? X64 : X86;
            }
            
            if (logger.IsInfoEnabled)
            {
                logger.Info("Installed MS Office version: " + officeVersionArch);
            }
            return officeArch;
        }

        private static string checkArchitectureOf14PlusVersions()
        {
            // The first version found wins and the list is checked oldest first, so if both 14.0
            // and 16.0 keys exist, the 14.0 bitness is used.
            string[] versions = { @"14.0", @"15.0", @"16.0" };
            string versionAndBitness = null;

            foreach (string version in versions)
            {
                String bitnessOfInsOfficeVer = null;
                // A missing key makes OpenSubKey return null, and the GetValue call then throws;
                // the catch moves on to the next version.
                try
                {
                    RegistryKey outlookKey = Microsoft.Win32.Registry.LocalMachine;
                    outlookKey = outlookKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\" + version + "\\Outlook");
                    bitnessOfInsOfficeVer = (String)outlookKey.GetValue("Bitness");
                    outlookKey.Close();

                    versionAndBitness = version + "_" + bitnessOfInsOfficeVer;
                }
                catch (Exception)
                {
                    continue;
                }

                // Reached only when the lookup succeeded.
                break;
            }

            if (versionAndBitness == null)
            {
                throw new ConfigException(Consts.MessageID.HELPER_ENV_CHECK_ERROR_NO_V14_BITNESS_FOUND, "No Office architecture found. Possibly newer version than 2016 installed?");
            }

            return versionAndBitness;
        }
        #endregion

        #region OutlookHelper-Deregistration
        /**
	     * DeRegisters OutlookHelper-Dll in the system.
	     * 
	     * @param pathToLibs
	     *            a path were Outlook-Helper-Dll could be provided, if needed. May be <code>null</code>.
	     */
        public static void deregisterOutlookHelper(String pathToLibs, string version, bool otherArchRegistered)
        {
            String unregisterText = "Unregistering version " + version + " of OutlookHelper-DLL ";
            if (logger.IsDebugEnabled)
            {
                logger.Debug(unregisterText + "...");
            }

            String pathToDLL = getDllPath(pathToLibs, version, otherArchRegistered);

            // construct a command for regserver unregistration of DLL
            String command = "/s /u \"" + pathToDLL + "\"";
            
            Process p = new Process();

            p.StartInfo.FileName = REGSRV_EXE;
            p.StartInfo.Arguments = command;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardOutput = true;
            
            /** Actual deregistration of the Dll **/
            p.Start();
            // Waits for each regsvr32 run to end, so versions are unregistered one after another.
            // The exit code is not read.
            p.WaitForExit();
            p.Close();
            
            if (logger.IsDebugEnabled)
            {
                logger.Debug(unregisterText + "successful.");
            }
        }
        #endregion

        #region Private fields / Constants
        private static string WIN_DIR = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + Path.DirectorySeparatorChar;
        private static readonly string EXEC_DIR_32 = WIN_DIR + "SysWOW64" + Path.DirectorySeparatorChar;
        private static readonly string EXEC_DIR_64 = WIN_DIR + "system32" + Path.DirectorySeparatorChar;
        
        private const string REGSRV_EXE = "regsvr32.exe";
        /// <summary>
        /// Type library key whose subkeys are the registered helper versions.
        /// </summary>
        private const string REGKEY_REDEMPTION_OLD = "{2D5E2D34-BED5-4B9F-9793-A31E26E6806E}";

        private static string regsrv_exec = EXEC_DIR_64;
        private static string osArch; //x86|x64
        #endregion

        public static string getDllPath(string pathToLibs, String version, bool otherArchRegistered)
        {
            return getDllPath(pathToLibs, version, otherArchRegistered, "");
        }
        public static string getDllPath(string pathToLibs, String version, bool otherArchRegistered, string officeArch)
        {
            // we're expecting an absolute or relative directory/path (can be null)
            String tmpDir = Path.GetFullPath(pathToLibs ?? Path.GetTempPath());
            String toBeCreatedDir = Path.IsPathRooted(tmpDir) ? tmpDir : Path.GetTempPath();

            // make sure there's a separator at the end
            toBeCreatedDir += toBeCreatedDir.EndsWith(Path.DirectorySeparatorChar + "") ? "" : Path.DirectorySeparatorChar + "";

            // create the dir if not exists
            DirectoryInfo di = new DirectoryInfo(toBeCreatedDir);
            if (!di.Exists)
            {
                // Also creates any missing parent directories.
                di.Create();
            }

            // now check if Outlook-Helper is already in there
            string fileName = getWorkingOutlookHelperName(officeArch, version);

            // if the other architecture is registered, use the file name of that architecture
            if (otherArchRegistered)
            {
                var x64NamePart = "-x64";
                if (X86.Equals(osArch))
                {
                    fileName = getWorkingOutlookHelperName(X64, version);
                } else
                {
                    fileName = fileName.Replace(x64NamePart, "");
                }
                
            }
            fileName += ".dll";
            
            // build the full path of the dll
            string fullPath = Path.Combine(toBeCreatedDir, fileName);

            if (!File.Exists(fullPath))
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Couldn'f find OutlookHelper-DLL in '" + toBeCreatedDir + "'.");
                    logger.Debug("Getting OutlookHelper-DLL from Manifest-File.");
                }

                // Extracts only when the file is missing, so an existing file with this name is
                // used as it is. The resource must carry the same file name under this namespace.
                GetResources.ExtractEmbeddedResource(toBeCreatedDir, "eu.valrelio.vxo.Config.Resources", new List<string> { fileName });
            }
            
            if (logger.IsDebugEnabled)
            {
                logger.Debug("File: " + fullPath);
            }

            return fullPath;
        }

        private static string getWorkingOutlookHelperName(string officeArch, string version)
        {
            // A null or blank version falls back to the configured one; for example 5.20 becomes
            // 520.
            String vNum = (!String.IsNullOrWhiteSpace(version) ? version : Consts.ConfiguredOutlookHelperVersion).Replace(".", "");
            return Consts.OutlookHelperName + (String.IsNullOrEmpty(officeArch) ? "" : "-" + officeArch) + "-" + vNum;
        }

        /**
         * Tries to test Outlook Helper.
         * @return true if working.
         * @throws ConfigException if the helper could not be created.
         */
        public static Boolean testOutlookHelper()
        {
            // Never returns false: every failure throws a ConfigException.
            bool retOk = false;

            String testText = "Testing OutlookHelper ";
            if (logger.IsDebugEnabled)
            {
                logger.Debug(testText + "...");
            }

            // CAUTION: Use of MAPIUtils to test, whether dll is signed and could be run.
            // CAUTION: Cause: When an unsigned outlookHelperDLL is referenced in code,
            //                 the test fails (contrary to the CreateObject), and
            //                 throws an exception.
            Object helper = null;
            try
            {
                helper = RedemptionLoader.new_MAPIUtils();
                retOk = true;

                if(logger.IsInfoEnabled)
                {
                    logger.Info(testText + "successful.");
                }
            }
            catch(Exception e)
            {
                logger.Error("Couldn't test OutlookHelper properly.", e);
                throw new ConfigException(Consts.MessageID.OURLOOK_HELPER_TEST_ERROR, e);
            }
            finally{
                if(helper != null) {
                    // Releases the COM object at once instead of waiting for garbage collection.
                    Marshal.ReleaseComObject(helper);
                }
            }
            
            return retOk;
        }
    }
}
