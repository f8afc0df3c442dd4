using System;

namespace eu.valrelio.vxo.Common
{
    public class MachineIdentificator
    {
        public const String DELMITER = "[|]";

        public static String MachineToken()
        {
            // Example result: "user[|]DOMAIN[|]HOST".
            return  Environment.UserName + DELMITER + Environment.UserDomainName + DELMITER + Environment.MachineName;
        }
    }
}
