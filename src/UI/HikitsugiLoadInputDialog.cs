/*
 * Collects a relation code and password and sends them with ClientServerAPI.GetRelationData; on
 * success it writes the returned progress into SaveDataManager and UserData, then shows
 * HikitsugiLoadResultDialog. While a request is in flight, exec is true, both buttons are
 * disabled, the input objects are hidden and the Android back key is cleared. The failure and
 * error paths show messageDialog and restore all of these when it is closed.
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
	public class HikitsugiLoadInputDialog : DialogBehaviour
	{
		[SerializeField] HikitsugiLoadResultDialog hikitsugiLoadResultDialog;
		[SerializeField] OkDialog messageDialog;
		[SerializeField] UILabel relationCode;
		[SerializeField] UILabel password;
		[SerializeField] UIButton okButton;
		[SerializeField] UIButton cancelButton;
		[SerializeField] GameObject relationCodeObject;
		[SerializeField] GameObject passwordObject;
		
		/// <summary>
		/// True from sending the request until a failure or error reset clears it; Update keeps OK
		/// disabled meanwhile.
		/// </summary>
		private bool exec = false;

		public override void Show(OnEventCallback closed)
		{
			// Starts disabled; Update enables it on the next frame if both fields already hold
			// text.
			okButton.isEnabled = false;
			base.Show(closed);
		}

		public void Update()
		{
			if(relationCode.text != string.Empty && password.text != string.Empty && !exec)
			{
				okButton.isEnabled = true;
			}
			else
			{
				okButton.isEnabled = false;
			}
		}

		public void OnClick()
		{
			switch (UIButton.current.name)
			{
			case "ButtonHikitsugiLoadInputCancel":
				SoundWrapper.Instance.PlaySE( "se02_2" );
				Hide();
				break;

			case "ButtonHikitsugiLoadInputOK":
				if(relationCode.text != string.Empty && password.text != string.Empty)
				{
					exec = true;

					SoundWrapper.Instance.PlaySE( "se01_2" );

					Debug.Log( "relation:" + relationCode.text );

					// Back key cleared so the dialog cannot be closed mid-request.
					SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);

					okButton.isEnabled = false;
					cancelButton.isEnabled = false;
				
					relationCodeObject.SetActive(false);
					passwordObject.SetActive(false);

					ClientServerAPI.Instance.GetRelationData( 
						relationCode.text,
						password.text,
						delegate(IDictionary resultJson)
						{
							string result_code = resultJson["result_code"].ToString();
							// Either code counts as success; any other code goes to the message
							// path.
							if (result_code == "200" || result_code == "1")
							{
								exec = false;
								
								Debug.Log(resultJson);

								SaveDataManager.user_id = resultJson["user_id"].ToString();
							
								UserData.Instance.SetString( "sns_incentive_time", resultJson["sns_incentive"].ToString() );
																
								string key = resultJson["get_key"].ToString();
								UserData.Instance.SetInt( "key_count", int.Parse( key ) );
							
								string area = resultJson["area_release"].ToString();
								// Entries map from index 0, so "1,0,1" sets area_open0=1,
								// area_open1=0 and area_open2=1; each entry must parse as an
								// integer.
								string[] area_release = area.Split(',');
								for(int j = 0; j < area_release.Length; j++)
								{
									UserData.Instance.SetInt( "area_open" + j.ToString(), int.Parse( area_release[j] ) );
								}

								string stage = resultJson["stage_release"].ToString();
								string[] stage_release = stage.Split(',');
								// Keys are offset by one: "1,1" sets stage_clear1 and
								// stage_clear2, the order HikitsugiSaveDialog builds.
								for(int j = 0; j < stage_release.Length; j++)
								{
									UserData.Instance.SetInt( "stage_clear" + (j+1).ToString(), int.Parse( stage_release[j] ) );
								}

								// 引き継ぎ時は頭のステージから選択させる
								UserData.Instance.SetInt( "current_stage_index", 1 );
							
								SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);
								hikitsugiLoadResultDialog.Show(null);
							}
							else
							{
								string message = "データ引き継ぎに失敗しました。";
								
								// Server-supplied text replaces the default failure message when
								// present.
								if(resultJson.Contains("message"))
								{
									message = resultJson["message"].ToString();
								}

								// Closing the message re-enables input so the user can retry, and
								// the back key again closes this dialog.
								messageDialog.Show(message, delegate(int selected) 
								{
									SoundWrapper.Instance.PlaySE( "se01_2" );
									
									exec = false;
									
									okButton.isEnabled = true;
									cancelButton.isEnabled = true;
									
									relationCodeObject.SetActive(true);
									passwordObject.SetActive(true);

									SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( delegate() { 
										Hide();
									});
								});
							}
						},
						delegate(GarvevikWWWERROR error)
						{
							Debug.Log("error : " + error.message);
							
							// Transport errors get the same retry reset as a failed result code.
							messageDialog.Show(error.message, delegate(int selected) 
							{
								SoundWrapper.Instance.PlaySE( "se01_2" );
								
								exec = false;
								
								okButton.isEnabled = true;
								cancelButton.isEnabled = true;
								
								relationCodeObject.SetActive(true);
								passwordObject.SetActive(true);

								SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( delegate() { 
									Hide();
								});
							});
						}
					);
				}
				break;
			}
		}
	}
}
