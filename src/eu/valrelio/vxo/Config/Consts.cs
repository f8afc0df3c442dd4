/*
 * Fixed settings for the Outlook helper DLL: its name, the configured and minimum versions, a
 * deregistration policy, and message IDs that tag ConfigException instances.
 */
using eu.valrelio.vxo;

namespace eu.valrelio.vxo.Config
{
    public class Consts
    {
        #region  Constants / Static Variables
        
        #region Helper-Configuration
        public const string OutlookHelperName = "JxoOutlookHelper";
        /// <summary>
        /// Matched exactly against registry subkey names, and with dots removed it forms the DLL
        /// file name, so "5.20" gives "JxoOutlookHelper-520".
        /// </summary>
        public const string ConfiguredOutlookHelperVersion = "5.20";
        public const string ConfiguredMinimumDllVersion = "4.7";
        public const Consts.DeRegistrationType ConfiguredDeRegistrationType = Consts.DeRegistrationType.ALWAYS;
        public enum DeRegistrationType
        {
            ALWAYS, VERSION_DEPENDING, NEVER
        }
        #endregion

        #region Enviroment-Check references

        public enum MessageID {
            OURLOOK_HELPER_TEST_ERROR,OURLOOK_HELPER_REGISTRATION_ERROR,HELPER_ENV_CHECK_ERROR_NO_V14_BITNESS_FOUND
        }
        #endregion
        #endregion
    }
}
