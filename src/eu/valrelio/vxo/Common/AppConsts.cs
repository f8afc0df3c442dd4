/*
 * Holds the constant names of the add-in's ini file and of the sections and keys that CommonUtils
 * and IniFile use to find values in it.
 */
namespace eu.valrelio.vxo.Common
{
    public class AppConsts
    {
        /// <summary>
        /// With ApplicationDir these form the ini path
        /// CommonApplicationData\VALRELIO.EU\VENTA-AddIn\venta-addin.ini.
        /// </summary>
        public const string OrganisationName = "VALRELIO.EU";
        public const string ApplicationName = "VENTA-AddIn";
        public const string iniFileName = "venta-addin.ini";

        /// <summary>
        /// Section and key names are passed unchanged to the Windows profile API, which matches
        /// them without regard to case.
        /// </summary>
        public const string iniSectionNameLocalhost = "localhost";
        public const string iniParamNameInstallCertificate = "installCertificate";
        public const string iniParamNameCertFilename = "certFilename";
        public const string iniParamNameCertPass = "certPass";
        public const string iniParamNameCertThumbprint = "certThumbprint";

        /// <summary>
        /// CommonUtils reads these two keys once, in its static constructor, and a blank or missing
        /// value leaves the Version default in place.
        /// </summary>
        public const string iniSectionNameVersionInfo = "versionInfo";
        public const string iniParamNameMinVersion = "minVersion";
        public const string iniParamNameMaxVersion = "maxVersion";
    }
}
