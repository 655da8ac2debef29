// Stand-in for the Android phone behind the Java bridge: ringer, headset, battery, no other apps installed, intents, native dialogs.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public static class Phone
	{
		const string Bridge = "jp.co.dortedor.chogeplugin.Bridge";

		static readonly HashSet<string> classes = new HashSet<string> {
			Bridge, "jp.dortedor.GooglePlusExtension", "com.unity3d.player.UnityPlayer", "android.net.Uri", "android.content.Intent", "java.io.File" };

		// AudioManager.RINGER_MODE_*: 0 silent, 1 vibrate, 2 normal. Headset: 0 in, 1 out.
		static int ringer = 2;
		static int headset = 1;
		static string muteObject, ringerMethod, headsetMethod;
		static string batteryLevel = "80", batteryState = "NotCharging";
		static string batteryObject, levelMethod, stateMethod;

		class Dialog { public string obj, method; }
		static readonly List<Dialog> dialogs = new List<Dialog>();

		public static void Reset()
		{
			ringer = 2;
			headset = 1;
			muteObject = ringerMethod = headsetMethod = null;
			batteryLevel = "80";
			batteryState = "NotCharging";
			batteryObject = levelMethod = stateMethod = null;
			dialogs.Clear();
			Social.ResetActive();
		}

		public static void SetRinger(string mode)
		{
			switch (mode) {
			case "silent": ringer = 0; break;
			case "vibrate": ringer = 1; break;
			case "normal": ringer = 2; break;
			default: throw new ArgumentException("ringer mode is silent, vibrate or normal: " + mode);
			}
			if (muteObject != null)
				Host.SendMessage(muteObject, ringerMethod, ringer.ToString());
		}

		public static void SetHeadset(bool plugged)
		{
			headset = plugged ? 0 : 1;
			if (muteObject != null)
				Host.SendMessage(muteObject, headsetMethod, headset.ToString());
		}

		// Sends the registered battery listener what changed, as Android's battery broadcast does.
		public static void SetBattery(int level, bool charging)
		{
			string oldLevel = batteryLevel, oldState = batteryState;
			batteryLevel = level.ToString();
			batteryState = charging ? "Charging" : "NotCharging";
			if (batteryObject == null)
				return;
			if (batteryLevel != oldLevel)
				Host.SendMessage(batteryObject, levelMethod, batteryLevel);
			if (batteryState != oldState)
				Host.SendMessage(batteryObject, stateMethod, batteryState);
		}

		// Answers the native dialog on top; false when none is open.
		public static bool AnswerDialog(bool ok)
		{
			if (dialogs.Count == 0)
				return false;
			Dialog d = dialogs[dialogs.Count - 1];
			dialogs.RemoveAt(dialogs.Count - 1);
			if (!string.IsNullOrEmpty(d.obj) && !string.IsNullOrEmpty(d.method))
				Host.SendMessage(d.obj, d.method, ok ? "1" : "0");
			return true;
		}

		internal static bool FindClass(string name)
		{
			// Throws a plain Exception carrying the Java message, whereas Unity's bridge raises
			// AndroidJavaException when a class is not found.
			if (!classes.Contains(name))
				throw new Exception("java.lang.ClassNotFoundException: " + name);
			return true;
		}

		internal static void Construct(AndroidJavaObject o, object[] args)
		{
			FindClass(o.javaClass);
			if (o.javaClass == "java.io.File")
				o.fields["path"] = args[0];
			else if (o.javaClass == "android.content.Intent")
				o.fields["extras"] = new List<KeyValuePair<string, object>>();
		}

		internal static object GetField(AndroidJavaObject o, bool isStatic, string name)
		{
			if (o.javaClass == "com.unity3d.player.UnityPlayer" && name == "currentActivity")
				return new AndroidJavaObject("android.app.Activity", true);
			object v;
			if (o.fields.TryGetValue(name, out v))
				return v;
			throw new Exception("java.lang.NoSuchFieldError: " + o.javaClass + "." + name);
		}

		internal static object Invoke(AndroidJavaObject o, bool isStatic, string method, object[] args)
		{
			// isStatic is ignored, so a method answers Call and CallStatic alike; through Unity's
			// bridge, calling a static method as an instance method, or the reverse, fails with
			// NoSuchMethodError.
			switch (o.javaClass + "." + method) {
			case Bridge + ".Init":
				muteObject = (string)args[0];
				ringerMethod = (string)args[1];
				headsetMethod = (string)args[2];
				return null;
			case Bridge + ".GetRingerMode":
				return ringer;
			case Bridge + ".GetHeadsetMode":
				return headset;
			case Bridge + ".showDialog": {
				// title, message, objectName, method, okLabel, cancelLabel (null: one button)
				string buttons = args[5] == null ? (string)args[4] : args[4] + "/" + args[5];
				dialogs.Add(new Dialog { obj = (string)args[2], method = (string)args[3] });
				Host.Report("dialog: " + args[0] + " / " + args[1] + " [" + buttons + "]");
				return null;
			}
			case Bridge + ".initBatteryListener":
				batteryObject = (string)args[0];
				levelMethod = (string)args[1];
				stateMethod = (string)args[2];
				// As Android's sticky battery broadcast does, the receiver hears the current state at once.
				Host.SendMessage(batteryObject, levelMethod, batteryLevel);
				Host.SendMessage(batteryObject, stateMethod, batteryState);
				return null;
			case Bridge + ".getBatteryLevel":
				return batteryLevel;
			case Bridge + ".getBatteryState":
				return batteryState;
			case Bridge + ".tweetScreenshot":
				// No Twitter app on this phone: the browser opens the web intent, then the callback runs.
				Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(args[0] + " " + args[1]));
				if (!string.IsNullOrEmpty((string)args[2]) && !string.IsNullOrEmpty((string)args[3]))
					Host.SendMessage((string)args[2], (string)args[3], "1");
				return null;
			case "android.app.Activity.getPackageManager":
				return new AndroidJavaObject("android.content.pm.PackageManager", true);
			case "android.content.pm.PackageManager.getInstalledApplications":
				return new AndroidJavaObject("java.util.List", true);
			// Always 0, so no app looks installed; a real PackageManager lists at least the
			// phone's system apps.
			case "java.util.List.size":
				return 0;
			case "java.util.List.get":
				throw new Exception("java.lang.IndexOutOfBoundsException: " + args[0]);
			case "android.content.Intent.setAction":
			case "android.content.Intent.setPackage":
			case "android.content.Intent.setType":
				o.fields[method.Substring(3).ToLowerInvariant()] = args[0];
				return o;
			case "android.content.Intent.putExtra":
				((List<KeyValuePair<string, object>>)o.fields["extras"]).Add(new KeyValuePair<string, object>((string)args[0], args[1]));
				return o;
			case "android.content.Intent.createChooser": {
				// The title argument is ignored here; Android's createChooser also stores a
				// non-null title as an extra of the chooser intent.
				var chooser = new AndroidJavaObject("android.content.Intent");
				chooser.fields["action"] = "android.intent.action.CHOOSER";
				chooser.fields["target"] = args[0];
				return chooser;
			}
			case "android.net.Uri.fromFile": {
				var uri = new AndroidJavaObject("android.net.Uri", true);
				uri.fields["uri"] = "file://" + ((AndroidJavaObject)args[0]).fields["path"];
				return uri;
			}
			case "android.app.Activity.startActivity":
				Host.Report("intent: " + Describe((AndroidJavaObject)args[0]));
				return null;
			case "jp.dortedor.GooglePlusExtension.GooglePlusShare":
				// The app's own plug-in (activity, text, url[, image]) sends the share as a SEND intent.
				Host.Report("intent: android.intent.action.SEND type=" + (args.Length > 3 ? "image/png" : "text/plain")
					+ " TEXT=" + args[1] + " " + args[2] + (args.Length > 3 ? " STREAM=file://" + args[3] : ""));
				return null;
			}
			throw new Exception("java.lang.NoSuchMethodError: " + o.javaClass + "." + method);
		}

		static string Describe(AndroidJavaObject intent)
		{
			object target;
			if (intent.fields.TryGetValue("target", out target))
				return "chooser " + Describe((AndroidJavaObject)target);
			var sb = new StringBuilder();
			object v;
			sb.Append(intent.fields.TryGetValue("action", out v) ? v : "(no action)");
			if (intent.fields.TryGetValue("package", out v)) sb.Append(" package=").Append(v);
			if (intent.fields.TryGetValue("type", out v)) sb.Append(" type=").Append(v);
			foreach (var e in (List<KeyValuePair<string, object>>)intent.fields["extras"]) {
				object x = e.Value;
				if (x is AndroidJavaObject j && j.fields.ContainsKey("uri"))
					x = j.fields["uri"];
				sb.Append(' ').Append(e.Key.Replace("android.intent.extra.", "")).Append('=').Append(x);
			}
			return sb.ToString();
		}
	}
}

namespace UnityEngine
{
	// Stand-in for Unity's SystemInfo: the device this phone is.
	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings, unlike Unity's SystemInfo, which reports the model and operating system
		/// of the device the game runs on.
		/// </summary>
		public static string deviceModel { get { return "Generic Android Phone"; } }
		public static string operatingSystem { get { return "Android OS 5.0 / API-21"; } }
	}
}
