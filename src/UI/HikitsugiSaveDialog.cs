/*
 * Uploads local progress with ClientServerAPI.GetRelationCodeAndPassword and shows the returned
 * relation code and password in HikitsugiSaveResultDialog. During the request both buttons are
 * disabled and the Android back key is cleared; the failure and error paths show messageDialog and
 * re-enable them when it closes. The comma-separated area and stage lists it sends are the ones
 * HikitsugiLoadInputDialog parses back.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SolsaVex;
using Garvevik;
using BrateNor;
using Data;

namespace UI
{
	public class HikitsugiSaveDialog : DialogBehaviour
	{
		[SerializeField] HikitsugiSaveResultDialog hikitsugiSaveResultDialog;
		[SerializeField] OkDialog messageDialog;
		[SerializeField] UIButton cancelButton;
		[SerializeField] UIButton okButton;

		public override void Show(OnEventCallback closed)
		{
			// Re-enabled on each Show because the success path leaves them disabled.
			cancelButton.isEnabled = true;
			okButton.isEnabled = true;
			base.Show(closed);
		}

		public void OnClick()
		{
			switch (UIButton.current.name)
			{
			case "ButtonHikitsugiSaveCancel":
				SoundWrapper.Instance.PlaySE( "se02_2" );
				Hide();
				break;

			case "ButtonHikitsugiSaveOK":
				SoundWrapper.Instance.PlaySE( "se01_2" );
				
				SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);

				cancelButton.isEnabled = false;
				okButton.isEnabled = false;

				Dictionary<string, string> body = new Dictionary<string, string>();

				int level   = Mathf.Max(UserData.Instance.GetInt ("FrontStageIndex", 0), 1);
				body["api"]          = GarvevikConfig.serverAPIName;
				body["usrId"]        = SaveDataManager.user_id;
				body["UUID"]         = SaveDataManager.uuid;
				body["version"]      = Native.GetAppVersion();

				body["score"] = 0.ToString();
				body["get_key"] = UserData.Instance.GetInt("key_count", 0).ToString();
				
				// Eight entries: a fixed leading 1, then area_open1 to area_open7; on load the
				// leading 1 becomes area_open0.
				string area_release = "1";
				for (int i=1; i<8; i++)
				{
					area_release += ("," + UserData.Instance.GetInt("area_open"+i.ToString(), 0).ToString());
				}
				body["area_release"] = area_release;
				
				// Eighty entries, stage_clear1 through stage_clear80, with 0 for any stage never
				// stored.
				string stage_release = UserData.Instance.GetInt("stage_clear1", 0).ToString();
				for (int i=1; i<80; i++)
				{
					stage_release += ("," + UserData.Instance.GetInt("stage_clear"+(i+1).ToString(), 0).ToString());
				}
				body["stage_release"] = stage_release;
				
				// Sent as stored so the load side can write it back to sns_incentive_time.
				body["sns_incentive"] = UserData.Instance.GetString( "sns_incentive_time" );

				Debug.Log( "area_release:"+area_release );
				Debug.Log( "stage_release:"+stage_release );

				ClientServerAPI.Instance.GetRelationCodeAndPassword(
					body,
					delegate(IDictionary resultJson)
					{
						Debug.Log(resultJson);
						Show(false);
				
						string result_code = resultJson["result_code"].ToString();
						// Same success codes as the load side.
						if (result_code == "200" || result_code == "1")
						{
							// The back key goes to the result dialog while it is shown.
							SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( delegate() { 
								hikitsugiSaveResultDialog.Hide();
							});
							hikitsugiSaveResultDialog.Result( (string)resultJson["relation_code"], (string)resultJson["password"] );
							// When the result dialog closes, this dialog hides with the same
							// selected value.
							hikitsugiSaveResultDialog.Show(delegate(int selected)
							{
								Hide(selected);
							});
						}
						else
						{
							string message = "データ引き継ぎに失敗しました。";
						
							// Server text overrides the default message when present.
							if(resultJson.Contains("message"))
							{
								message = resultJson["message"].ToString();
							}
							
							messageDialog.Show(message, delegate(int selected) 
							{
								SoundWrapper.Instance.PlaySE( "se01_2" );
								
								cancelButton.isEnabled = true;
								okButton.isEnabled = true;
								
								SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( delegate() {
									Hide();
								});
							});
						}
					},
					delegate(GarvevikWWWERROR error)
					{
						Debug.Log("error : " + error.message);
						
						// Network errors reuse the failure reset: buttons are re-enabled and the
						// back key is rebound to Hide.
						messageDialog.Show(error.message, delegate(int selected) 
						{
							SoundWrapper.Instance.PlaySE( "se01_2" );
							
							cancelButton.isEnabled = true;
							okButton.isEnabled = true;
							
							SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( delegate() {
								Hide();
							});
						});
					}
				);

				break;
			}
		}
	}
}
