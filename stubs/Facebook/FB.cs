// Stand-in for the Facebook SDK for Unity (v6 static API: FB, FBResult, Facebook.HttpMethod, delegates): a phone with no Facebook account signed in.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();

public class FBResult
{
	public FBResult(string text, string error) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public sealed class FB
{
	const string NotLoggedIn = "not logged in";
	const string GraphError = "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";

	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }

	public static void Init(InitDelegate onInitComplete)
	{
		// Here the callback runs at once, inside Init. The SDK runs it only after its
		// initialisation finishes.
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		// There is no dialog here, only an immediate failure. The SDK shows its login screen.
		if (callback != null)
			callback(new FBResult("{\"is_logged_in\":false,\"user_id\":\"\",\"access_token\":\"\"}", NotLoggedIn));
	}

	public static void Logout() { }

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		if (callback != null)
			callback(new FBResult(GraphError, NotLoggedIn));
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
	{
		if (callback != null)
			callback(new FBResult(GraphError, NotLoggedIn));
	}
}
