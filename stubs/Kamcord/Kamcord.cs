// Stand-in for the Kamcord video-capture SDK: not available on this phone (IsEnabled false, everything else does nothing).
using UnityEngine;

public class Kamcord : MonoBehaviour
{
	public enum ShareTarget { ShareSheet, FaceBook, MessageBox, NicoNicoBox, TwitterBox, Email }
	public enum YouTubeVideoCategory { Music }

	public delegate void KamcordViewDidNotAppearCallback();
	public delegate void IsEnabledChangedCallback(bool isEnabled);

	public static event KamcordViewDidNotAppearCallback kamcordViewDidNotAppear;
	public static event IsEnabledChangedCallback isEnabledChanged;

	/// <summary>
	/// This is always false in this stub. In Kamcord it tells whether this device can record video.
	/// </summary>
	public static bool IsEnabled() { return false; }
	public static void Pause() { }
	public static void Resume() { }
	public static void StartRecording() { }
	public static void StopRecording() { }
	public static void ShowView() { }
	public static void ShowWatchView() { }
	public static void SetVideoTitle(string title) { }
	public static void SetLoggingEnabled(bool value) { }
	public static void SetShareTargets(ShareTarget t1, ShareTarget t2, ShareTarget t3, ShareTarget t4) { }
	public static void SetNicoNicoDeveloperCredentials(string key, string secret) { }
	public static void SetFacebookDescription(string description) { }
	public static void SetYouTubeSettings(string description, string tags) { }
	public static void SetYouTubeVideoCategory(YouTubeVideoCategory category) { }
	public static void SetDefaultTweet(string tweet) { }
	public static void SetDefaultNicoNicoDescription(string description) { }
}
