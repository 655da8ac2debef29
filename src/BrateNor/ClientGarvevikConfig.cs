namespace BrateNor
{
	/// <summary>
	/// The game's own settings for the Garvevik framework: its game id and the two studio sites
	/// that the title scene's buttons open.
	/// </summary>
	public static class ClientGarvevikConfig
	{
		public static string gameId = "garvevik040";
		public static string GarvevikURL = "https://studio.example/";
		public static string DortedorURL = "http://www.game-studio.example/";
	}
}
