/// <summary>
/// Assertion helper of the Garvevik framework; a failed check goes to the global Debug.Assert.
/// </summary>
public static class KDebug {

	public static void ASSERT(bool condition, string message)
	{
		Debug.Assert(condition, message);
	}
}
