/*
 * Drives a Kamcord screen-recording test screen. Start and stop buttons toggle recording while a
 * label shows the elapsed time, and stopping fills in share titles, descriptions and tweet text
 * before opening the share view. The four share targets begin as a fixed set and can be replaced
 * through KamcordTestPopup, which returns its choice through SetParameter. Kamcord event handlers
 * are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KamcordTest : MonoBehaviour {
	public GameObject RecStartButton;
	public GameObject RecStopButton;
	public GameObject Popup;
	public GameObject mEventSytem;

	public Text CountTxt;
	
	private float count;
	private float showNum;
	private bool isRec;
	private string BackSceneName = "SampleScene";
	/// <summary>
	/// This is a struct, so ShareSettingsAct hands the popup a copy. Only Start and SetParameter
	/// assign this field.
	/// </summary>
	private KamcordShareTargetParameter targetParameter;


	private void SetKamcordShareTargets(KamcordShareTargetParameter targets){
		// This reads exactly four slots, so targets.target must have at least four elements.
		Kamcord.SetShareTargets(targets.target[0], targets.target[1], targets.target[2], targets.target[3]);
	}
	

	void Start () {
		CheckEvenSystem();
		Popup.SetActive(false);

		targetParameter.target = new Kamcord.ShareTarget[4]{
			Kamcord.ShareTarget.ShareSheet ,
			Kamcord.ShareTarget.FaceBook ,
			Kamcord.ShareTarget.MessageBox ,
			Kamcord.ShareTarget.NicoNicoBox };
		
		Kamcord.SetLoggingEnabled (true);

		SetKamcordShareTargets(targetParameter);

		Kamcord.SetNicoNicoDeveloperCredentials("niconico key", "niconico secret");

		RecStartButton.SetActive(true);
		RecStopButton.SetActive(false);
		kamcordRegisterCallbacks ();

		isRec = false;
		count = 0f;
		showNum = 0f;
		CountTxt.text = "0";
	}
	

	void CheckEvenSystem()
	{
		EventSystem es = GameObject.FindObjectOfType(typeof(EventSystem)) as EventSystem;
		
		if(es == null){
			mEventSytem.SetActive(true);
		}else{
			mEventSytem.SetActive(false);
		}
	}
	

	void Update () {
	}

	void FixedUpdate () {
		// recording
		if (isRec) {
			count += Time.fixedDeltaTime;
			// The label updates only after the count has moved more than 0.1 s past the last shown
			// value. With a 0.02 s fixed step it changes roughly every fifth or sixth step and
			// shows one decimal.
			if( count - showNum > 0.1)
			{
				showNum = count;
				CountTxt.text = showNum.ToString("F1");
			}
		}
	}

	
	private void recStart () {
		Kamcord.StartRecording ();
		
		count = 0f;
		showNum = 0f;
		CountTxt.text = "0";
		isRec = true;
		RecStartButton.SetActive(false);
		RecStopButton.SetActive(true);
	}
	
	private void recStop () {
		// An empty text is passed here, so shareMovieSetting uses its default description, and the
		// share view opens right after recording stops.
		Stop(string.Empty);
		
		isRec = false;
		RecStartButton.SetActive(true);
		RecStopButton.SetActive(false);
	}
	
	public void pushRecStartButton () {
		recStart ();
	}
	
	public void pushRecStopButton () {
		recStop ();
	}
	
	
	public void pushKamcordViewButton () {
		Kamcord.ShowWatchView ();
	}
	
	
	public void pushUploadButton () {
		Kamcord.ShowView ();
	}
	
	
	private void kamcordRegisterCallbacks () 
	{
		// These handlers are added to static events, and removing them in OnDestroy keeps those
		// events from holding this destroyed component.
		Kamcord.kamcordViewDidNotAppear += gunmaKamcordViewDidNotAppear;
		Kamcord.isEnabledChanged += gunmaKamcordIsEnabledChanged;
	}
	
	
	public void gunmaKamcordViewDidNotAppear () 
	{
		Debug.Log ("Hello gunmaKamcordViewDidDisappear");
	}
	
	public void gunmaKamcordIsEnabledChanged (bool enabled)
	{
		Debug.Log ("Hello gunmaKamcordIsEnabledChanged");

	}
	
	
	private void OnDestroy ()
	{
		UnGunmaRegisterCallbacks();
	}
	

	private void UnGunmaRegisterCallbacks ()
	{
		Kamcord.kamcordViewDidNotAppear -= gunmaKamcordViewDidNotAppear;
		Kamcord.isEnabledChanged -= gunmaKamcordIsEnabledChanged;
	}
	
	public static void Stop (string defaultTxt) {
		Kamcord.StopRecording ();
		
		shareMovieSetting (defaultTxt);
	}
	
	
	public static void shareMovieSetting (string defaultTxt) {
		// Null or empty text is replaced with a default, so every description, tweet and tag field
		// below gets non-empty text.
		if (defaultTxt == null || defaultTxt == string.Empty) {
			defaultTxt = "テスト投稿";
		}
		
		Kamcord.SetVideoTitle ("テストタイトル");
		Kamcord.SetFacebookDescription (defaultTxt + string.Empty);
		Kamcord.SetYouTubeSettings (defaultTxt + " ", "テストタグ");
		Kamcord.SetYouTubeVideoCategory (Kamcord.YouTubeVideoCategory.Music);
		Kamcord.SetDefaultTweet (defaultTxt + " #テスト");
		Kamcord.SetDefaultNicoNicoDescription (defaultTxt + " ");
		
		
		movieUpload ();
	}
	
	
	private static void movieUpload () {
		Kamcord.ShowView ();
	}

	public void ShareSettingsAct(){
		Popup.SetActive(true);
		Popup.GetComponent<KamcordTestPopup>().Init(targetParameter , this);
	}


	public void SetParameter(KamcordShareTargetParameter p){
		targetParameter = p;
		SetKamcordShareTargets(targetParameter);
	}
	
	public void pushBackButton () 
	{
		// This destroys the Kamcord object and clears isRec, so FixedUpdate stops counting before
		// BackSceneName loads.
		Destroy(FindObjectOfType<Kamcord>().gameObject);
		Kamcord.StopRecording ();
		isRec = false;
		
		Application.LoadLevel(BackSceneName);
	}
}
