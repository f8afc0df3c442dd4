/*
 * Builds an identifier from user name, domain and machine name, joined by "[|]".
 */
using System;

namespace eu.valrelio.vxo.Common
{
    public class MachineIdentificator
    {
        public const String DELIMITER = "[|]";

        public static String MachineToken()
        {
            return  Environment.UserName + DELIMITER + Environment.UserDomainName + DELIMITER + Environment.MachineName;
        }
    }
}
