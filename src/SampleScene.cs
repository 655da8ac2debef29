/*
 * Drives an immediate-mode GUI test menu that exercises the framework's features from one scene.
 * Awake starts Init, which waits until GarvevikSystem reports ready. Init then sets the version
 * labels, the logging options, the touch effect, the mute listeners, the Android back-key action
 * and an FPS display, and it signs up when no user_id is saved. OnGUI draws the submenu for the
 * current MenuDepth on every pass; buttons either change menuDeep or call framework singletons.
 * Results come back through callbacks: server responses reach OnSignUp, OnComplete or the OnError
 * methods, and native dialog choices reach methods named by string, where only "1" triggers an
 * action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Garvevik;

public class SampleScene : MonoBehaviour
{
	public GUISkin Skin;

	public GUIText TimestampText;
	public GUIText GarvevikFWVerText;
	public GUIText AppVerText;
	public GUIText IDText;

	/// <summary>
	/// Comma-separated text; SetCFVersion shows its first two fields, so "1.2,build5" becomes "v1.2
	/// build5".
	/// </summary>
	public TextAsset VersionText;

	public GameObject CursorParticle;
	public GameObject CursorAnim;
	/// <summary>
	/// Starts false; the first ChangeTouchEffect call in Init flips it to true, so the particle
	/// cursor is the one shown first.
	/// </summary>
	private bool isCursorParticle;

	private Garvevik.GameCenterManager gameCenterMgr;
	/// <summary>
	/// Index into the two-entry achievement arrays built in the GameCenter menu; it advances after
	/// each report and stays at 1 once the last entry is reached.
	/// </summary>
	private int achievementsIdx = 0;
	/// <summary>
	/// Selects which submenu OnGUI draws; every submenu drawn in OnGUI has a Back button at row 1,
	/// column 1 that returns to Top.
	/// </summary>
	private enum MenuDepth {
		Top = 0,
		Splash,
		LogTest,
		Dialog,
		ChangeTouchEffect,
		Sound,
		SNSShare,
		GameCenter,
		ServerAPI,
		Battery,
		Kamcord,
	};
	private MenuDepth menuDeep;

	const string BackButtonLabel = "<Back";

	/// <summary>
	/// Holds the last StatusCheck error that offered a URL, so that CB_OnError_StatusCheck, which
	/// is called later from the native dialog, can open err.url.
	/// </summary>
	private Garvevik.GarvevikWWWERROR mGarvevikWWWError;

	void Awake(){
		menuDeep = MenuDepth.Top;		
		StartCoroutine( Init() );
	}

	private IEnumerator Init(){

		Debug.Log("SampleScene Init");
		// Yields one frame at a time until GarvevikSystem is ready; every framework call below
		// runs only after that.
		while(!GarvevikSystem.IsReady()) {
			yield return 0;
		}

		// Initialize for version
		SetAppVersion();
		SetCFVersion();

		// The screen log starts hidden, its capacity is set to 20 and its font alpha to 0.7; the
		// Log Test button turns it on.
		Garvevik.Debug.SetDebugLogOnScreen(false);
		Garvevik.Debug.SetLogOnScreenMaxCapacity(20);
		Garvevik.Debug.SetLogOnScreenFontAlpha(0.7f);

		// This first call flips isCursorParticle from false to true, which shows the particle
		// cursor and hides the animation.
		ChangeTouchEffect();

		// Register for mute mode listeners
		if( GarvevikConfig.UseSoundManager ) {
			// The listeners are registered only when the launcher enabled the sound manager in
			// GarvevikConfig.
			SingletonMonoBehaviour<Garvevik.MuteModeListener>.Instance.registerRingerModeChangeListener( Call_OnRingerModeChanged );
			SingletonMonoBehaviour<Garvevik.MuteModeListener>.Instance.registerHeadsetModeChangeListener( Call_OnHeadsetModeChanged );
		}

		// Reserve leave_app callback
		SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( BackKeyAction );

		gameObject.AddComponent( typeof( Garvevik.FPSDisplay ) );

		Garvevik.Debug.Log("SampleLocalData.user_id " + SaveDataManager.user_id );
		// With no saved user id, a sign-up request is sent and OnSignUp stores and shows the
		// returned id; otherwise the saved id is shown directly.
		if (string.IsNullOrEmpty(SaveDataManager.user_id)) {
			SampleServerAPI.Instance.SignUp(OnSignUp, null);
		} else {
			IDText.text = SaveDataManager.user_id;
		}
	}

	public void Call_OnRingerModeChanged(MuteModeListener.SoundMode mode) {
		Garvevik.Debug.Log("Call_OnRingerModeChanged mode is "+mode);
	}

	public void Call_OnHeadsetModeChanged(MuteModeListener.HeadsetMode mode) {
		
		Garvevik.Debug.Log("Call_OnHeadsetModeChanged mode is "+mode);
	} 

	void Update () {
	}
	


	void OnGUI () {
		// Applied at the start of every OnGUI pass, before any control is drawn, so all buttons
		// and labels use Skin.
		GUI.skin = Skin;

		// Only the controls for the current menuDeep are drawn; a click changes menuDeep, and the
		// new menu appears on the next OnGUI pass.
		switch (menuDeep) {
		case MenuDepth.Top:
			if ( GUI.Button(GetRect(2,1), "1 Splash") ) {
				menuDeep = MenuDepth.Splash;
			}
			if ( GUI.Button(GetRect(3,1), "2 DebugLog") ) {
				menuDeep = MenuDepth.LogTest;
			}
			if ( GUI.Button(GetRect(4,1), "3 Dialog") ) {
				menuDeep = MenuDepth.Dialog;
			}
			if ( GUI.Button(GetRect(5,1), "4 Change Effect") ) {
				menuDeep = MenuDepth.ChangeTouchEffect;
			}
			if ( GUI.Button(GetRect(6,1), "5 Sound") ) {
				menuDeep = MenuDepth.Sound;
			}
			if ( GUI.Button(GetRect(7,1), "6 SNSShare") ) {
				menuDeep = MenuDepth.SNSShare;
			}
			if ( GUI.Button(GetRect(8,1), "7 GameCenter") ) {
				menuDeep = MenuDepth.GameCenter;

				// gameCenterMgr is assigned only here, so the GameCenter case depends on having
				// been entered through this button.
				gameCenterMgr = SingletonMonoBehaviour<Garvevik.GameCenterManager>.Instance;
				KDebug.ASSERT (gameCenterMgr != null, string.Empty);
			}
			if ( GUI.Button(GetRect(9,1), "8 ServerAPI") ) {
				menuDeep = MenuDepth.ServerAPI;
			}
			if ( GUI.Button(GetRect(10,1), "9 Battery") ) {
				menuDeep = MenuDepth.Battery;
			}
			if ( GUI.Button(GetRect(11,1), "10 Kamcord") ) {
				menuDeep = MenuDepth.Kamcord;
				// Kamcord has no case in this switch; LoadLevel replaces this scene with
				// KamcordTest.
				Application.LoadLevel("KamcordTest");
			}
			break;
			
		case MenuDepth.LogTest:			
			if ( GUI.Button(GetRectSmall(1,1), BackButtonLabel) ) {
				menuDeep = MenuDepth.Top;
			}
			if ( GUI.Button(GetRect(2,1), "Log Test") ) {
				// Turns the on-screen log on first so that the three test messages are visible.
				Garvevik.Debug.SetDebugLogOnScreen(true);
				Garvevik.Debug.Log("Log Normal Test");
				Garvevik.Debug.LogWarning("Log Warning Test");
				Garvevik.Debug.LogError("Log Error Test");
			}
			if ( GUI.Button(GetRect(3,1), "Log Clear") ) {
				Garvevik.Debug.SetLogOnScreenClear();
			}
			// The label shows the current state and a click inverts it; while logging is on, the
			// button reads "Log On" and a click turns it off.
			bool isOn = Garvevik.Debug.GetDebugLogOnScreen();
			if ( GUI.Button(GetRect(4,1), "Log "+( isOn ? "On" : "Off")) ) {
				Garvevik.Debug.SetDebugLogOnScreen(!isOn);
			}
			break;
			
			
		case MenuDepth.Splash:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}
			
			if ( GUI.Button (GetRect (2,1), "Splash 1" ) ) {				
				// Loads a splash scene by name as a whole level, which leaves this menu.
				Application.LoadLevel( "Splash2_Black_v" );
			}
			if ( GUI.Button (GetRect (3,1), "Splash 2" ) ) {				
				Application.LoadLevel( "Splash4_White_v" );
			}
			
			break;
			
		case MenuDepth.Dialog:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}
			
			if ( GUI.Button (GetRect (2,1), "Dialog" ) ) {				
				Native.ShowDialog("Title", "Text Msg !", null, string.Empty);
			}
			if ( GUI.Button (GetRect (3,1), "Dialog 2" ) ) {				
				// Names CallbackNative on this gameObject as the method that receives the chosen
				// button.
				Native.ShowDialogWithOKCacel("Title", "Text Msg ! And callback.", gameObject, "CallbackNative");
			}
			
			break;

		case MenuDepth.ChangeTouchEffect:
			if ( GUI.Button(GetRectSmall(1,1), BackButtonLabel) ) {
				menuDeep = MenuDepth.Top;
			}
			
			// The label names the effect currently active, "Effect Particle" while
			// isCursorParticle is true, and a click switches to the other effect.
			string effectLavel = "Effect Particle";
			if ( !isCursorParticle ) {
				effectLavel = "Effect Animation";
			}
			if ( GUI.Button (GetRect (2,1), effectLavel ) ) {				
				ChangeTouchEffect();
			}
			break;
			
		case MenuDepth.Sound:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}
			
			if ( GUI.Button (GetRect (2,1), "BGM" ) ) {				
				// Sound IDs are SampleSoundID enum values cast to int: BGM_ID.TITLE is 1 and MAIN
				// is 2, and SE_ID.TOUCH is 1 and MEET is 2.
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.PlayBGM((int)SampleSoundID.BGM_ID.TITLE, true);
			}
			if ( GUI.Button (GetRect (2,2), "STOP BGM" ) ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.StopBGM();
			}
			if ( GUI.Button (GetRect (2,3), "FadeOut BGM" ) ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.FadeBGM((int)SampleSoundID.BGM_ID.TITLE, Garvevik.SoundManager.BgmFade.Out);
			}
			if ( GUI.Button (GetRect (2,4), "FadeIn BGM" ) ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.FadeBGM((int)SampleSoundID.BGM_ID.TITLE, Garvevik.SoundManager.BgmFade.In);
			}
			if ( GUI.Button (GetRect (3,1), "SE1" ) ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.PlaySE((int)SampleSoundID.SE_ID.TOUCH);
			}
			if ( GUI.Button (GetRect (3,2), "SE2" ) ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.PlaySE((int)SampleSoundID.SE_ID.MEET);
			}
			if ( GUI.Button (GetRect (3,3), "BGM2" ) ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.PlayBGM((int)SampleSoundID.BGM_ID.MAIN, true);
			}

			GUI.Label(GetRect(4,1), "CheckSilentMode() = "+Garvevik.MuteModeListener.CheckSilentMode() );

			GUI.Label(GetRect(5,1), "BGM = "+SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.volume.IsBGMOn);
			// The button text reflects the current volume flag and a click toggles it; the label
			// beside it shows the same value.
			if ( GUI.Button (GetRect (5,2), SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.volume.IsBGMOn ? "ON" : "OFF") ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.TurnBGMOnOff();
			}

			GUI.Label(GetRect(6,1), " SE = "+SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.volume.IsSEOn);
			if ( GUI.Button (GetRect (6,2), SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.volume.IsSEOn ? "ON" : "OFF") ) {				
				SingletonMonoBehaviour<Garvevik.SoundManager>.Instance.TurnSEOnOff();
			}
			
			break;
			
		case MenuDepth.GameCenter:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}
			
			if ( GUI.Button (GetRect (2,1), "LeadrBoard CB" ) ) {
				// When not logged in, Login runs first and the leaderboard opens from its callback
				// only on success; when already logged in, it opens at once.
				if (!gameCenterMgr.isLogin)
				{
					gameCenterMgr.Login( (bool isSuccessed) => {
							if(isSuccessed)
							{
								gameCenterMgr.ShowLeaderBoard();
							}
							else
							{
								Garvevik.Debug.Log("FAILED to login CANT show leaderboard !!!");
            				}
					});
				}
				else
				{
					gameCenterMgr.ShowLeaderBoard();
				}
			}
			if ( GUI.Button (GetRect (2,2), "LeadboardLoginCheck" ) ) {
				gameCenterMgr.ShowLeaderBoardWithLogin();
			}
			if ( GUI.Button (GetRect (2,3), "Achievements CB" ) ) {
				if (!gameCenterMgr.isLogin)
				{
					gameCenterMgr.Login( (bool isSuccessed) => {
						if(isSuccessed)
						{
							gameCenterMgr.ShowAchievements();
						}
						else
						{
							Garvevik.Debug.Log("FAILED to login CANT show leaderboard !!!");
						}
					});
				}
				else
				{
					gameCenterMgr.ShowAchievements();
				}
			}
			if ( GUI.Button (GetRect (2,4), "AchievLoginCheck" ) ) {
				gameCenterMgr.ShowAchievementsWithLogin();
			}
			
			if ( GUI.Button (GetRect (3,1), "Login" ) ) {
				// Login with no callback; the result can be seen only through the isLogin label at
				// row 6.
				gameCenterMgr.Login(null);
			}
			if ( GUI.Button (GetRect (3,2), "LogOut" ) ) {
				gameCenterMgr.LogOut();
			}
			
			if ( GUI.Button (GetRect (4,1), "Report Socre" ) ) {
				// Reports a score of 1 to leaderboard00 without a callback.
				gameCenterMgr.ReportScore(SampleGameCenterID.leaderboard00, 1, null);
			}
			if ( GUI.Button (GetRect (4,2), "Report Socre with CB" ) ) {				
				gameCenterMgr.ReportScore(SampleGameCenterID.leaderboard00, 1, (bool isSuccessed) => {
					if(isSuccessed) {
						Garvevik.Debug.Log("Score reported(This msg is from out side CB)");
					}
				});
			}
			if ( GUI.Button (GetRect (5,1), "Report Achievement" ) ) {
				string[] achievementId = 
				{
					SampleGameCenterID.achievement00,
					SampleGameCenterID.achievement01
				};

				// The first click reports 100 for achievement00 and later clicks report
				// achievement01. The increment then decrement keeps the index in range: 0 becomes
				// 1, then 1 becomes 2 and drops back to 1.
				gameCenterMgr.ReportProgress(achievementId[achievementsIdx], 100, null);
				if (++achievementsIdx >= achievementId.Length) {
					achievementsIdx--;
				}
			}
			if ( GUI.Button (GetRect (5,2), "Report Achiev with CB" ) ) {
				string[] achievementId = 
				{
					SampleGameCenterID.achievement00,
					SampleGameCenterID.achievement01
				};
				
				// Shares achievementsIdx with the button to its left, so both buttons walk through
				// the same two IDs.
				gameCenterMgr.ReportProgress(achievementId[achievementsIdx], 100, (bool isSuccessed) => {
					if(isSuccessed) {
						Garvevik.Debug.Log("Score reported(This msg is from out side CB)");
					}
				});
				if (++achievementsIdx >= achievementId.Length) {
					achievementsIdx--;
				}
			}
			
			GUI.Label(GetRect (6,1), "isLogin = "+gameCenterMgr.isLogin );
			if ( GUI.Button (GetRect (7,1), "Log" ) ) {
				Garvevik.Debug.SetDebugLogOnScreen(true);
				Garvevik.Debug.Log("isLogin = "+gameCenterMgr.isLogin );
			}
			break;

		case MenuDepth.SNSShare:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}

			if ( GUI.Button (GetRect (2,1), "Tweet" ) ) {
				SNSShare.GetInstance().TwitterShare("twitter", "http://twitter.com/",  "samplestudio,sample");
			}
			if ( GUI.Button (GetRect (2,2), "TwitterSS" ) ) {
				SNSShare.GetInstance().TwitterShareWithScreenshot("twitter", "http://twitter.com/", "samplestudio,sample");
			}
			if ( GUI.Button (GetRect (2,3), "TwitterImg" ) ) {
				// The last argument is the same name that LineImg and FBImg also pass to their
				// share calls.
				SNSShare.GetInstance().ShareResourcesImgToTwitter("twitter", "http://twitter.com/", "samplestudio,sample", "TestShareResourcesImgToTwitter");
			}

			if ( GUI.Button (GetRect (3,1), "LINE" ) ) {
				SNSShare.GetInstance().LineShare("LINE", "http://line.me/");
			}
			if ( GUI.Button (GetRect (3,2), "LINESS" ) ) {
				SNSShare.GetInstance().LineShareOnlyScreenshot();
			}
			if ( GUI.Button (GetRect (3,3), "LineImg" ) ) {
				SNSShare.GetInstance().ShareResourcesImgToLine("TestShareResourcesImgToTwitter");
			}

			if ( GUI.Button(GetRect(4,1), "Google") ) {
				SNSShare.GetInstance().GooglePlusShare("google", "http://www.google.co.jp/");
			}
			if ( GUI.Button(GetRect(4,2), "GoogleSS") ) {
				SNSShare.GetInstance().GooglePlusShareWithScreenshot("google", "http://www.google.co.jp/");
			}

			GUI.Label(GetRect(5,1), "Facebook SDK");
			if ( GUI.Button(GetRect(6,1), "FBLogout") ) {
				SNSShare.GetInstance().Logout();
			}
			if ( GUI.Button(GetRect(6,2), "FBFeed") ) {
				// Wraps CallbackNative as an OnFacebookFeed delegate so that the feed result is
				// logged.
				SNSShare.GetInstance().FacebookFeed("http://www.game-studio.example/product/sample/", "linkName", "linkCaption", "linkDesc", new OnFacebookFeed(CallbackNative) );
			}
			if ( GUI.Button(GetRect(6,4), "GetPermission") ) {
				SNSShare.GetInstance().GetPermission();
			}
			if ( GUI.Button(GetRect(7,1), "FBURLImg") ) {
				string pURLImage = "http://dev01.framework.example/fw/image/pickup/1.png";
				SNSShare.GetInstance().FacebookFeedURLImage("http://www.game-studio.example/product/sample/", "linkName2", "linkCaption2", "linkDesc2", pURLImage, null);
			}
			if ( GUI.Button(GetRect(7,2), "FBSS") ) {
				SNSShare.GetInstance().FacebookShareScreenShotByAPI("TestPostScreenShot by API me/photos", "http://www.game-studio.example/product/sample/");
			}
			if ( GUI.Button(GetRect(7,3), "FBImg") ) {
				var pImagePath = "TestShareResourcesImgToTwitter";
				SNSShare.GetInstance().FacebookShareImageByAPI("TestPostImage by API me/photos", "http://www.game-studio.example/product/sample/", pImagePath);
			}
			if ( GUI.Button(GetRect(7,4), "FBSS2") ) {
				// Capturing the screen needs WaitForEndOfFrame, so a coroutine is started rather
				// than reading pixels inside OnGUI.
				StartCoroutine(TakeScreenshot("testTexture"));
			}

			break;
		case MenuDepth.ServerAPI:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}
			
			if ( GUI.Button (GetRect (2,1), "Sign Up" ) ) {
				SampleServerAPI.Instance.SignUp(OnSignUp, null);
			}
			if ( GUI.Button (GetRect (2,2), "StatusCheck" ) ) {
				// Only StatusCheck uses OnError_StatusCheck, which can show a URL dialog instead
				// of a plain error dialog.
				SampleServerAPI.Instance.StatusCheck(OnComplete, OnError_StatusCheck);
			}
			if ( GUI.Button (GetRect (2,3), "GetAll" ) ) {
				SampleServerAPI.Instance.GetNewsData(OnComplete, OnError);
			}
			if ( GUI.Button (GetRect (2,4), "Pickup" ) ) {
				SampleServerAPI.Instance.GetPickup(OnComplete, OnError);
			}
			if ( GUI.Button (GetRect (3,1), "Twitter" ) ) {
				SampleServerAPI.Instance.TwitterCount(OnComplete, OnError);
			}
			if ( GUI.Button (GetRect (3,2), "Line" ) ) {
				SampleServerAPI.Instance.LineCount(OnComplete, OnError);
			}
			if ( GUI.Button (GetRect (3,3), "GetRelation" ) ) {
				// Four fixed key/value pairs are sent as post data; Dictionary.Add throws on a
				// duplicate key, so each key must stay distinct.
				Dictionary<string, string> postData = new Dictionary<string, string>();
				postData.Add("key1", "val1");
				postData.Add("key2", "val2");
				postData.Add("key3", "val3");
				postData.Add("key4", "val4");
				
				SampleServerAPI.Instance.GetRelationCodeAndPassword(postData, OnComplete, OnError);
			}
			if ( GUI.Button (GetRect (4,1), "TestAPI_Error" ) ) {
				SampleServerAPI.Instance.TestAPI_Error();
			}
			
			if ( GUI.Button (GetRect (6,1), "Hight Score++" ) ) {
				// The ObscuredInt is read through GetInt, incremented and written back through
				// SetInt under the high-score key.
				SampleLocalData.high_score++;
				Garvevik.Debug.Log( "Hight Score " + SampleLocalData.high_score );
			}
			if ( GUI.Button (GetRect (7,1), "Delete Highscore" ) ) {
				// Clears the high score, the UUID and the user id; IDText then shows whatever
				// user_id returns after the deletion.
				SampleLocalData.DeleteHighScore();
				SaveDataManager.DeleteUUID();
				SaveDataManager.DeleteUserId();

				IDText.text = SaveDataManager.user_id;
			}
			
			break;

		case MenuDepth.Battery:
			if ( GUI.Button (GetRectSmall(1,1), BackButtonLabel ) ) {
				menuDeep = MenuDepth.Top;
			}
			if ( GUI.Button (GetRect (2,1), "GetBattery" ) ) {
				Garvevik.Debug.Log( "GetBatteryState " + Native.GetBatteryState() + "  GetBatteryLevel " + Native.GetBatteryLevel());
			}
			
			break;

		}
	}
	
	public void OnSignUp(IDictionary jsonList) {
		
		Debug.Log ("OnSignUp ...");
		
		bool sucess;
		// A null response goes to the error branch. For example, a response of {result: 200,
		// usrId: 42} stringifies result to "200", which matches, and user_id becomes "42".
		sucess = (jsonList != null && jsonList[ "result" ].ToString().Equals("200"));
		if( sucess ) {
			SaveDataManager.user_id = jsonList["usrId"].ToString();
			IDText.text = SaveDataManager.user_id;
		}
		else {
			Debug.LogError( "error" );
		}
	}
	
	public void OnComplete(IDictionary json) {
		// Serializes the response back to JSON text with MiniJSON and shows it in a native dialog.
		Native.ShowDialog("Sucess JSON", Json.Serialize(json), null, string.Empty);
	}
	
	public void OnError(Garvevik.GarvevikWWWERROR err){
		Native.ShowDialog("Error", err.message, null, string.Empty);
		Debug.Log(err.message);
	}
	public void OnError_StatusCheck(Garvevik.GarvevikWWWERROR err){
		// When url_flg is set, a two-button dialog uses the server-supplied labels and the error
		// is kept for the callback; otherwise a plain error dialog is shown.
		if(err.url_flg){
			Native.ShowDialogWithOKCacelCustomButtonLabel(string.Empty, err.message, gameObject, "CB_OnError_StatusCheck", err.url_button, err.cancel_button);
			mGarvevikWWWError = err;
		} else {
			Native.ShowDialog("Error", err.message, null, string.Empty);
		}
		Debug.Log(err.message);
	}
	
	public void CB_OnError_StatusCheck(string param){
		// Only "1" opens the saved URL, and only when that URL is non-empty; any other value does
		// nothing.
		if ("1".Equals(param)) {
			if(!string.IsNullOrEmpty(mGarvevikWWWError.url)){
				Application.OpenURL(mGarvevikWWWError.url);
			}
		}
	}
	

	public void CallbackResetAchievements(string param) {
		// Resets all Game Center achievements only when the dialog returns "1" and logs whether
		// the reset succeeded.
		if ("1".Equals(param)) {
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements((bool resetResult) => 
			{
				Garvevik.Debug.Log(resetResult ? "Reset done." : "Reset failed.");
			});
		}
	}

	public void CallbackNative(string param) {
		Garvevik.Debug.Log ("CallbackNative param = " + param);
	}

	void ChangeTouchEffect() {
		
		// Flips the flag, then shows one of the two cursor objects: the particle when the flag is
		// true, the animation when it is false.
		isCursorParticle = !isCursorParticle;
		
		CursorParticle.SetActive( isCursorParticle );
		CursorAnim.SetActive( !isCursorParticle );
	}

	/// <summary>
	/// Maps a 1-based grid cell to a rectangle: a tenth of the screen wide (a fifth in Portrait)
	/// and a twentieth high, with a 10-pixel margin and 10-pixel gaps. On an 800x600 landscape
	/// screen, row 2, column 3 gives a width of 80, a height of 30, x = 10 + 90*2 = 190 and y = 10
	/// + 40*1 = 50.
	/// </summary>
	Rect GetRect(int row, int col) {
		int chipW = 10;  //チップの幅
		int chipH = 10;  //チップの高さ
		int btnW = Screen.width / 10;
		int btnH = Screen.height / 10 / 2;
		
		// Only Portrait doubles the width; every other orientation keeps a tenth of the screen
		// width.
		if ( Screen.orientation == ScreenOrientation.Portrait ) {
			btnW *= 2;
		}
		int spaceW  = 10; 
		int spaceH  = 10;
		
		return new Rect(chipW + (btnW + spaceW) * (col - 1), chipH + (btnH + spaceH) * (row - 1), btnW, btnH);
	}

	/// <summary>
	/// Uses the same grid as GetRect at half the width, which is how the Back button fills half a
	/// cell.
	/// </summary>
	Rect GetRectSmall(int row, int col) {
		int chipW = 10;  //チップの幅
		int chipH = 10;  //チップの高さ
		int btnW = Screen.width / 10;
		int btnH = Screen.height / 10 / 2;
		
		if ( Screen.orientation == ScreenOrientation.Portrait ) {
			btnW *= 2;
		}
		int spaceW  = 10; 
		int spaceH  = 10;
		
		return new Rect(chipW + (btnW + spaceW) * (col - 1), chipH + (btnH + spaceH) * (row - 1), btnW * 0.5f, btnH);
	}

	/// <summary>
	/// Registered in Init as the Android back-key action; it asks for confirmation, and
	/// CallbackBackKey quits only on "1".
	/// </summary>
	void BackKeyAction() {
		Native.ShowDialogWithOKCacel("Quit Game ?", string.Empty, gameObject, "CallbackBackKey");
	}

	public void CallbackBackKey(string param){
		if ("1".Equals(param)) {
			Application.Quit ();
		}
	}

	void SetAppVersion() {
		AppVerText.text = "Version:" + Native.GetAppVersion();
	}

	void SetCFVersion() {
		string[] textList = VersionText.text.Split(',');
		// With fewer than two comma-separated fields, the framework version label is left
		// unchanged.
		if (textList.Length >= 2) {
			GarvevikFWVerText.text = "v" + textList[0] + " " + textList[1];
		}
	}

	private string GetScreenshotImageName(string baseName, string extension){
		// Produces baseName_yyyyMMddHHmmss.extension from the local clock.
		string now = System.DateTime.Now.ToString("yyyyMMddHHmmss");
		return (baseName + "_" + now + "." + extension);
	}

	private IEnumerator TakeScreenshot(string message) {
		
		// Waits until rendering of the frame has finished so that ReadPixels copies the completed
		// frame.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		// Apply commits the read pixels to the texture before it is handed to the share call.
		tex.Apply();

		// The caller's string, "testTexture", is passed as the message; callback_TakeScreenshot
		// shows the string that the share call reports back.
		SNSShare.GetInstance().FacebookShareTextureByAPI(message, tex, callback_TakeScreenshot);
	}

	public void callback_TakeScreenshot(string message) {
		Native.ShowDialog("callback_TakeScreenshot", "param "+message, null, string.Empty);
	}
}
