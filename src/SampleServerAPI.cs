/*
 * Test calls against a server API, each run as a coroutine on this component. Each call builds a
 * URL with Connector.GetApiURL, takes the common form from conn.GetCommonForm and passes both to
 * conn.request with success and error callbacks. OnComplete and OnError show the result through
 * Native.ShowDialog, while the error test logs the serialized response instead.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using Garvevik;
using SolsaVex;

public class SampleServerAPI : ServerAPI {
	/// <summary>
	/// シングルトン
	/// </summary>
	protected static SampleServerAPI instance;
	public static SampleServerAPI Instance {
		get {
			// FindObjectOfType runs only while nothing is cached; if the scene has no instance, an
			// error is logged and null is returned, so callers must handle null.
			if(instance == null){
				instance = (SampleServerAPI)FindObjectOfType(typeof(SampleServerAPI));
				if (instance == null)
				{
					UnityEngine.Debug.LogError(typeof(SampleServerAPI) + "error");
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// 接続テスト
	/// </summary>
	public void TestStatusCheck() {
		string url = Connector.GetApiURL("tool/status_check");
		WWWForm form = conn.GetCommonForm();
		StartCoroutine(conn.request(url, form, OnComplete, OnError));
	}
	
	/// <summary>
	/// 異常系テスト（私はJSONファイルで帰ってきました。とか）
	/// </summary>
	public void TestAPI_Error() {
		string url = Connector.GetApiURL("info/get_all2");
		WWWForm form = conn.GetCommonForm();
		
		StartCoroutine(conn.request(url, form, delegate(IDictionary jsonList) {
			
			Debug.Log("wwww.text " + Json.Serialize(jsonList)); 
			return ;
			
		}, OnError));
	}
	
	/// <summary>
	/// Success
	/// </summary>
	/// <param name="json">Json.</param>
	public void OnComplete(IDictionary json){

		//Dialogを使用した例
		Native.ShowDialog("Sucess JSON", Json.Serialize(json), null, string.Empty);
	}

	/// <summary>
	/// Error
	/// </summary>
	/// <param name="err">Error.</param>
	public void OnError(GarvevikWWWERROR err){
		
		//Dialogを使用した例
		Native.ShowDialog("Error", err.message, null, string.Empty);
		Debug.Log(err.message);
	}
}
