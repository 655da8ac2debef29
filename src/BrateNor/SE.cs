namespace BrateNor
{
	/// <summary>
	/// Sound-effect intervals: frames during which SoundWrapper.PlaySE does not play the same
	/// effect again.
	/// </summary>
	public static class SE
	{
		public const int BATTLE = 10;
	}
}
