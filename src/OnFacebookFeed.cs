/// <summary>
/// Called with the result text when a Facebook feed post ends.
/// </summary>
public delegate void OnFacebookFeed(string result);
