/*
 * Extends the server API base with a scene-located singleton, a support inquiry URL builder,
 * account transfer calls and test requests. Transfer save and load run as coroutines that hand
 * their results to a caller-supplied delegate, and the test requests send the base's common form
 * through conn and show the JSON or error in a native dialog.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Garvevik;


public class ClientServerAPI : Garvevik.ServerAPI
{
	protected static ClientServerAPI instance;
	public static ClientServerAPI Instance
	{
		get 
		{
			if( instance == null )
			{
				// Lazily finds an existing ClientServerAPI in the scene; if none exists it logs an
				// error and returns null, and searches again on the next access.
				instance = FindObjectOfType(typeof(ClientServerAPI)) as ClientServerAPI;
				if( instance == null )
				{
					Debug.LogError(typeof(ClientServerAPI) + "error");
				}
			}
			
			return instance;
		}
	}

	public string GetInquiryURL()
	{
		string ietf_inquiryurl = "https://support.example/sp/inquiry/game/form.php";


		string ietf_uno = WWW.EscapeURL(Garvevik.SaveDataManager.user_id);
		// Values are URL-escaped so spaces or symbols in the device model or OS string cannot
		// break the query.
		string ietf_model = WWW.EscapeURL(SystemInfo.deviceModel);
		string ietf_os = WWW.EscapeURL(SystemInfo.operatingSystem);
		string ietf_appli = WWW.EscapeURL(Garvevik.Native.GetAppVersion());
		
		
		// Produces the form address followed by ?gameid=…&entry_os=…&entry_model=…&entry_appli=…
		// in that order.
		ietf_inquiryurl = ietf_inquiryurl 
							+ "?"
							+ "gameid" + "=" + BrateNor.ClientGarvevikConfig.gameId + "&"
							+ "entry_os" + "=" + ietf_os + "&"
							+ "entry_model" + "=" + ietf_model + "&"
							+ "entry_appli" + "=" + ietf_appli;
		
		return ietf_inquiryurl;
	}

	public delegate void HikitsugiSaveDelegate(string error, string relationCode, string password);
	public delegate void HikitsugiLoadDelegate(string error);

	public void HikitsugiSave(HikitsugiSaveDelegate func)
	{
		// StartCoroutine runs up to the first yield at once, so func is called before
		// HikitsugiSave returns.
		StartCoroutine(_hikitsugiSave(func));
	}

	private IEnumerator _hikitsugiSave(HikitsugiSaveDelegate func)
	{
		func(string.Empty, "012345678", "abcd0123");
		yield return 0;
	}

	public void HikitsugiLoad(string relationCode, string password, HikitsugiLoadDelegate func)
	{
		// As with saving, func is called before HikitsugiLoad returns and gets one string built
		// from relationCode and password.
		StartCoroutine(_hikitsugiLoad(relationCode, password, func));
	}

	private IEnumerator _hikitsugiLoad(string relationCode, string password, HikitsugiLoadDelegate func)
	{
		func("relation:" + relationCode + "/password:" + password);
		yield return 0;
	}



	//ステータスチェック
	public void TestStatusCheck()
	{
		string url = Garvevik.Connector.GetApiURL("tool/status_check");
		UnityEngine.WWWForm form = conn.GetCommonForm();
		// Success goes to OnComplete and failure to OnError, each shown in a native dialog.
		StartCoroutine(conn.request(url, form, OnComplete, OnError));
	}

	//API エラー
	public void TestAPI_Error()
	{
		string url = Garvevik.Connector.GetApiURL("info/get_all2");
		UnityEngine.WWWForm form = conn.GetCommonForm();

		StartCoroutine(conn.request(url, form,
		                            delegate(IDictionary jsonList) {
			Debug.Log("wwww.text " + MiniJSON.Json.Serialize(jsonList));
		}
		,delegate(GarvevikWWWERROR err) {
			
		}
		)
		               );
	}
	
	public void OnComplete(IDictionary json)
	{
		Garvevik.Native.ShowDialog("Sucess JSON",MiniJSON.Json.Serialize(json),null,"");
	}
	
	public void OnError(GarvevikWWWERROR err)
	{
		Garvevik.Native.ShowDialog("Error",err.message,null,"");
		Debug.Log(err.message);
	}
}
