using System;

namespace eu.valrelio.vxo
{
    public static class Version
    {
        public static string minVersion = "1.7.13";
        public static string maxVersion = "1.7.13";
    }
}
