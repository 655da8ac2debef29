// Stand-in for the phone's own controls (ringer switch, headset jack, native dialogs), handed to the phone stand-in.
static class Links
{
	internal static void Ringer(string mode) { UnityEngine.Phone.SetRinger(mode); }
	internal static void Headset(bool plugged) { UnityEngine.Phone.SetHeadset(plugged); }
	internal static void Dialog(bool ok) { UnityEngine.Phone.AnswerDialog(ok); }
}
