/*
 * Confirms a contact request. OK builds an inquiry URL tagged with the device's OS, model and app
 * version and opens it after a delay, and Cancel closes the dialog.
 */
using UnityEngine;

using SolsaVex;

namespace UI
{
	public class QuestionDialog : DialogBehaviour
	{
		private bool lockButton;


		public override void Show( OnEventCallback closed )
		{
			base.Show( closed );

			ActiveLayerManager.Instance.active = 2;


			
			GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
				Hide();
			});

			lockButton = false;
		}

		public void OnClick()
		{
			if( lockButton )
				return;

			switch (UIButton.current.name)
			{
				case "OkButton":
				SingletonBehaviour<BrateNor.SoundWrapper>.Instance.PlaySE("se01_2");

					string contact_url = ("https://" + "studio.example/sp/inquiry/game/form.php?game_id=garvevik040");

					// Each value is URL-escaped so that spaces and symbols in the OS or model
					// strings cannot break the query string.
					contact_url = contact_url + "&entry_os=" + WWW.EscapeURL(SystemInfo.operatingSystem)
						+ "&entry_model=" + WWW.EscapeURL(SystemInfo.deviceModel)
						+"&entry_appli=" + WWW.EscapeURL(Garvevik.Native.GetAppVersion());

					Debug.Log("url = " + contact_url);

					// The lock keeps repeated OK taps from scheduling several opens; Show also
					// clears it.
					lockButton = true;
					DelayAction( GameDefine.OpenURLDelay , delegate() {
						lockButton = false;
						Application.OpenURL( contact_url );
					});
					break;
				
				case "CancelButton":
					lockButton = false;
					SingletonBehaviour<BrateNor.SoundWrapper>.Instance.PlaySE("se02_2");
					Hide();
					break;
			}
		}
	}
}
