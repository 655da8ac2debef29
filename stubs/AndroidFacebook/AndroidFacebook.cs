// Stand-in for the project's AndroidFacebook share plug-in: no Facebook account on this phone, so nothing is shared.
using System;

public class AndroidFacebook
{
	static readonly AndroidFacebook instance = new AndroidFacebook();
	public static AndroidFacebook Instance { get { return instance; } }

	public void Share(string message, string url, string image, Action<bool> callback)
	{
		if (callback != null)
			callback(false);
	}
}
