/*
 * Debug test screen wired to UI buttons. Start turns on the on-screen log and preloads two
 * result-effect prefabs. The click handlers reload scenes, toggle a dialog, or call
 * Garvevik.Native for sharing and native dialogs. CaptureAndShare saves a screenshot and stores
 * its path, which Update then logs once and clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BrateNor;
using Game;
using SolsaVex;
using Data;

public class TestScene : MonoBehaviour {

	public GameObject dialog;

	private bool success = false;
	string screenShotPath = string.Empty;

	void Start () {
		Garvevik.Debug.SetDebugLogOnScreen (true);

		Garvevik.Debug.Log ("Start TestScene");
		

		string[] do_load = {
			"Prefabs/NGUI/EffectResultS",
			"Prefabs/NGUI/EffectResultL",
		};
		SolsaVex.SingletonBehaviour<SolsaVex.ResourceManager>.Instance.LoadPrefabs( do_load );

	}

	void Update () {

		if( screenShotPath != string.Empty ) {
			Debug.Log( "ScreenShotPath:" + screenShotPath );
			screenShotPath = string.Empty;
		}
	}

	public void OnClickScreenShot()
	{
		StartCoroutine( CaptureAndShare( "screenshot.png" ) );
	}

	public IEnumerator CaptureAndShare( string fileName ) {
		// We should only read the screen after all rendering is complete
		yield return new WaitForEndOfFrame();
		
        Application.CaptureScreenshot( fileName );
        yield return new WaitForEndOfFrame();
		screenShotPath = Application.persistentDataPath + "/" + fileName;
		Debug.Log( "Path:" + screenShotPath );
	}
	
	IEnumerator UploadPNG() {
		// We should only read the screen after all rendering is complete
		yield return new WaitForEndOfFrame();
		
		// Create a texture the size of the screen, RGB24 format
		int width = Screen.width;
		int height = Screen.height;
		// RGB24 has no alpha channel, so the encoded PNG holds only colour.
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );

		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		// Encode texture into PNG
		byte[] bytes = tex.EncodeToPNG();
		// The texture is destroyed as soon as the PNG bytes exist, since only the bytes are sent.
		Destroy(tex);

		// Create a Web Form
		WWWForm form = new WWWForm();
		form.AddField("frameCount", Time.frameCount.ToString());
		form.AddBinaryData("fileUpload", bytes);
		
		// Upload to a cgi script
		WWW w = new WWW("http://localhost/cgi-bin/env.cgi?post",form);
		yield return w;
		if (w.error != null) {
			print(w.error);
		}
		else {
			print("Finished Uploading Screenshot");
		}
	}

	public void OnClickFaceBook()
	{
	}


	#region PrivateMethods

	public void OnClickReBoot() {
		SceneManager.Instance.Load ("BootScene", 0.5f);
	}

	public void OnClickTitle() {
		SceneManager.Instance.Load ("TitleScene", 0.5f);
	}


	public void OnClickTwiter() {

		Garvevik.Debug.Log( "OnClickTwiter  --------------" );

		string path = Application.persistentDataPath + "/screen_shot.png";
	}

	public void OpenDialog() {
		if (dialog.activeSelf) {
			dialog.SetActive (false);
		} else {
			// success flips each time the dialog is opened, not when it is closed.
			success = !success;
			dialog.SetActive (true);
		}
	}

	public void TwiterCallback() {
		Garvevik.Debug.Log( "TwiterCallback Called --------------" );
	}

	public void OnClickLine() {
	}

	public void OnClickKamcord() {

		Garvevik.Debug.Log( "OnClickTwiter  --------------" );

		// The object name and the method name TwiterCallback are passed as strings for the reply,
		// so the reply depends on both keeping those names.
		Garvevik.Native.TweetScreenshotWithCallback("Tweet Screenshot and url", "http://test.jp", gameObject.name, "TwiterCallback");
	}

	public void OnClickDialog() {
		// Callback is named the same way, as a string, for the dialog's reply.
		Garvevik.Native.ShowDialog( "Test Title", "Test Message", gameObject.transform.gameObject, "Callback" );
	}

	public void Callback() {
		Debug.Log( "CallBack =======================");
	}

	#endregion PrivateMethods
	

}
