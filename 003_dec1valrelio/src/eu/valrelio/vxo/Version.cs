namespace eu.valrelio.vxo
{
	/// <summary>
	/// Both bounds are public and not readonly, so any code can change them at run time.
	/// </summary>
	public static class Version
	{
		public static string minVersion = "1.7.13";
		public static string maxVersion = "1.7.13";
	}
}
