namespace eu.valrelio.vxo
{
    public static class Version
    {
        /// <summary>
        /// Minimum and maximum are equal, so only this one version falls within the range.
        /// </summary>
        public static string minVersion = "1.7.13";
        public static string maxVersion = "1.7.13";
    }
}
