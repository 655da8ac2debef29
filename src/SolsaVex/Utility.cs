namespace SolsaVex
{
	public static class Utility
	{
		/// <summary>
		/// Turns the two characters \n written in a data table into a line break.
		/// </summary>
		public static string ConvertString(string s)
		{
			return s.Replace("\\n", "\n");
		}

		/// <summary>
		/// True if any bit of the mask is set in flag.
		/// </summary>
		public static bool IsBit(int flag, int bit)
		{
			return (flag & bit) != 0;
		}
	}
}
