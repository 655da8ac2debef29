/*
 * Forwards calls to static methods of one Java class in Unity's Android player, passing only
 * strings. Later results are not returned: the Java side gets a GameObject name and a method name
 * to answer through, so that object must keep its name.
 */
using UnityEngine;

namespace Garvevik
{
	/// <summary>
	/// Bridge to the native plug-in (the Java class jp.co.dortedor.chogeplugin.Bridge): dialogs,
	/// battery, tweet with a screenshot. Replies come back by GameObject name and method name,
	/// "1" for OK and "0" for cancel.
	/// </summary>
	public class Native : MonoBehaviour, IInitializable
	{
		public const string AppVersion = "1.0.0";
		const string BridgeClass = "jp.co.dortedor.chogeplugin.Bridge";

		public void Init()
		{
		}

		/// <summary>
		/// A new handle is made on each call; none is cached.
		/// </summary>
		static AndroidJavaClass Bridge()
		{
			return new AndroidJavaClass(BridgeClass);
		}

		public static string GetAppVersion()
		{
			// Returns the constant above rather than a version read from the installed package.
			return AppVersion;
		}

		public static void ShowDialog(string title, string message, GameObject callbackObject = null, string callbackMethod = null)
		{
			// A null callback object sends null as the object name.
			string objectName = callbackObject != null ? callbackObject.name : null;
			// Same Java method as the two-button form below, with "OK" as the OK label and null as
			// the cancel label.
			Bridge().CallStatic("showDialog", title, message, objectName, callbackMethod, "OK", null);
		}

		public static void ShowDialogWithOKCacel(string title, string message, GameObject callbackObject, string callbackMethod)
		{
			// Fixed English labels.
			ShowDialogWithOKCacelCustomButtonLabel(title, message, callbackObject, callbackMethod, "OK", "Cancel");
		}

		public static void ShowDialogWithOKCacelCustomButtonLabel(string title, string message, GameObject callbackObject, string callbackMethod, string okLabel, string cancelLabel)
		{
			string objectName = callbackObject != null ? callbackObject.name : null;
			Bridge().CallStatic("showDialog", title, message, objectName, callbackMethod, okLabel, cancelLabel);
		}

		public static void InitBatteryListener(string gameObjectName, string levelMethod, string stateMethod)
		{
			Bridge().CallStatic("initBatteryListener", gameObjectName, levelMethod, stateMethod);
		}

		public static string GetBatteryState()
		{
			return Bridge().CallStatic<string>("getBatteryState");
		}

		public static string GetBatteryLevel()
		{
			return Bridge().CallStatic<string>("getBatteryLevel");
		}

		public static void TweetScreenshotWithCallback(string text, string url, string gameObjectName, string callbackMethod)
		{
			Bridge().CallStatic("tweetScreenshot", text, url, gameObjectName, callbackMethod);
		}
	}
}
